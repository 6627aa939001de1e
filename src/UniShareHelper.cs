/*
 * Holds one share message per store platform, each with a download link, entered as inspector
 * fields.
 */
using UnityEngine;

public class UniShareHelper : MonoBehaviour {
    public string IOS = "Download game from Apple Store: https://share.example/ios";
    public string Android = "Download game from Google Play: https://share.example/android";
    public string AMAZON = "Download game from Amazon: https://share.example/amazon";
}
