/*
 * Rating prompt: every button hides it; Like and No mark rating done and save, and Like also opens
 * the link from ConstData.GetUrlLink.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupRate : PopupBase {

    public void OnBtn_Like()
    {
        Hide();
        OverallScript.self.profile.rate_done = true;
        OverallScript.self.profile.hide_rate = false;
        OverallScript.self.profile.SaveGame();
        Application.OpenURL(ConstData.GetUrlLink());
    }

    public void OnBtn_Think()
    {
        Hide();
    }

    public void OnBtn_No()
    {
        Hide();
        OverallScript.self.profile.rate_done = true;
        // hide_rate makes PopupSetting.RateUs stop opening the link.
        OverallScript.self.profile.hide_rate = true;
        OverallScript.self.profile.SaveGame();
    }
}
