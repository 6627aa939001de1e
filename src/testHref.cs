/*
 * Logs the name of each link clicked in the TextPic on the same object. Awake fetches the
 * component. The listener is added on enable and removed on disable, so it is registered once
 * while the object is active.
 */
using UnityEngine;

public class testHref : MonoBehaviour
{
    public UnityEngine.UI.Extensions.TextPic textPic;
    // Use this for initialization
    void Awake()
    {
        textPic = GetComponent<UnityEngine.UI.Extensions.TextPic>();
    }

    void OnEnable()
    {
        textPic.onHrefClick.AddListener(OnHrefClick);
    }

    void OnDisable()
    {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }

    void OnHrefClick(string hrefName)
    {
        Debug.Log("Click on the " + hrefName);
    }
}
