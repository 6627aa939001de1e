/*
 * Popup that sets its message text, then opens with the standard animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupInfo: PopupBase {

    public Text txt;
	
    public void Show(string text)
    {
        txt.text = text;
        base.Show();
    }
}
