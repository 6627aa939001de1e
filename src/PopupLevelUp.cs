/*
 * Promotion popup: ShowLevelUp plays the upgrade sound, finds the picker of the profile's next
 * level and names it in the message before opening.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupLevelUp : PopupBase {

    public Image img_badge;
    public Text txt_content;
    public delegate void CLoseAction();
    public CLoseAction close_action;

    const string contentFormat = "Congratulations! You are Promoted to {0} Baker. A Brand New Bakery is Now Awaiting You!";

    public void ShowLevelUp(int completedPickerInd)
    {
        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID14_upgrade); //SFX:Laud
        int tp, tk, tl;
        Profile prof = OverallScript.self.profile;
        MainGame.GetNextLevel(prof.comp_picker, prof.comp_pack, prof.comp_level, out tp, out tk, out tl);
        SD_Picker sd_userpicker = StaticData.self.TryGetPicker(tp);

        txt_content.text = string.Format(contentFormat, sd_userpicker.name);

        base.Show();
    }

    public void OnBtnClose()
    {
        // The button does nothing by itself; closing is up to close_action, and with none set the
        // click is ignored.
        if (close_action != null) {
            close_action.Invoke();
        }
    }
	
}
