/*
 * Settings popup: toggles the sound and music mutes through OverallScript and redraws their icons,
 * hides btn_recover2 on every show, and opens the rating link.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupSetting : PopupBase {

    public MulSp msp_btn_sound;
	public MulSp msp_btn_music;

    public GameObject btn_recover2; // Should be gone for iap

    public override void Show(bool ani = true)
    {
        base.Show(ani);
        UpdateIcon();

        if (btn_recover2 != null) {
            btn_recover2.SetActive(false);
        }
    }

    public void UpdateIcon()
    {
        // Sprite 1 shows muted, sprite 0 unmuted.
        msp_btn_sound.setSprite(OverallScript.self.mute_sound ? 1 : 0);
        msp_btn_music.setSprite(OverallScript.self.mute_music ? 1 : 0);
    }

    public void FlipMusic()
    {
        OverallScript.self.SetMuteMusic(!OverallScript.self.mute_music);
        UpdateIcon();
    }

    public void FlipSound()
    {
        OverallScript.self.SetMuteSound(!OverallScript.self.mute_sound);
        UpdateIcon();
    }

    public void RateUs()
    {
        // After the player chose No in PopupRate, the link stays closed.
        if (OverallScript.self.profile.hide_rate)
            return;
        Application.OpenURL(ConstData.GetUrlLink());
    }
}
