/*
 * Holds one app token per store platform, entered as inspector fields for that platform's build.
 */
using UnityEngine;

public class AdjustHelper : MonoBehaviour
{
    public string Android = "YOUR_ADJUST_ANDROID_APP_TOKEN";
    public string IOS = "YOUR_ADJUST_IOS_APP_TOKEN";
    public string AMAZON = "YOUR_ADJUST_AMAZON_APP_TOKEN";
}
