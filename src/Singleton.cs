using UnityEngine;

/// <summary>
/// The one instance of T, set when it wakes.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T self;

    protected virtual void Awake()
    {
        self = this as T;
    }
}
