using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelMain : PanelBase {

    public Image img_tile;  // Title
    public Text txt_userTitle;  // current User Title
    public Image img_donut;     // Progress pins
    public Image img_pan;       // Bakery Type

    public void PlayTitleAnimation()
    {
        // Animation to show the title of game (at main page)
        img_pan.transform.DOScale(0,0);
        img_pan.transform.DOScale(1.1f, 0.5f);
        // The delays chain the steps. The pan overshoots to 1.1 and settles at 0.5 s, then the
        // title pops to 1.2 at 0.5 s and settles at 0.8 s.
        img_pan.transform.DOScale(1f, 0.3f).SetDelay(0.5f);

        img_tile.transform.DOScale(0, 0);
        img_tile.transform.DOScale(1.2f, 0.3f).SetDelay(0.5f);
        img_tile.transform.DOScale(1f, 0.2f).SetDelay(0.8f);
    }

    public override void Show()
    {
        base.Show();
        PlayTitleAnimation();

        int tp, tk, tl;
        Profile prof = OverallScript.self.profile;
        MainGame.GetNextLevel(prof.comp_picker, prof.comp_pack, prof.comp_level, out tp, out tk, out tl);
        
        // tp is used even when GetNextLevel returns false. The null check covers an index with no
        // picker.
        SD_Picker sd_userpicker = StaticData.self.TryGetPicker(tp);     // Picker that User currently on.
        if (sd_userpicker != null) {
            txt_userTitle.text = sd_userpicker.name;
        }
    }
}
