/*
 * Popup whose button closes the application via Application.Quit.
 */
using UnityEngine;

public class PopupQuit : PopupBase {

	

    public void Btn_QUIT()
    {
        Application.Quit();
    }
}
