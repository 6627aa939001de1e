// Stand-in for the UniShare sharing plug-in: Share prints "share: TEXT" and raises callback.
using System;
using UnityEngine;

public class UniShare : MonoBehaviour
{
    public Action callback;

    public void Share(string text)
    {
        Debug.output("share: " + text);
        if (callback != null) callback();
    }
}
