/*
 * Shows the level complete popup for the current pack and level. Load fills the titles; for the
 * newest level it shows the reward amounts and hides the already-done note and the levels button,
 * and a replayed level shows the reverse. OnClk_Continue hides it and hands isLatestLevel to
 * OverallScript.OnLevelCompleteExit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupLevelComplete : PopupBase {

    public Text txt_title_name; // "Morning Pack"
    public Text txt_title_level; // "Level 3"

    public Image img_complete;  // Congrats
    public Text txt_coin; public Text txt_xp;
    public Button btn_next; public Button btn_levels; public Text txt_already;
    public Transform reward_group;  //reward items group

    bool isLatestLevel;

    public void Load(int level_ind, bool isLatestLevel_)
    {
        SD_Pack sd_Pack = StaticData.self.TryGetPack(OverallScript.self.cur_picker, OverallScript.self.cur_pack);
        txt_title_name.text = sd_Pack.name + " "+ sd_Pack.pack_suffix;
        // level_ind is zero-based, so index 2 reads "Level 3".
        txt_title_level.text = "Level " + (level_ind + 1);

        isLatestLevel = isLatestLevel_;

        if (isLatestLevel) {
            int coin = ConstData.Get_Level_RewardCoin(level_ind);
            int xp = ConstData.Get_Level_RewardCoin(level_ind);
            txt_coin.text = "+" + coin + string.Empty;
            txt_xp.text = "+" + xp + string.Empty;

            reward_group.gameObject.SetActive(true);
            txt_already.gameObject.SetActive(false);
            btn_levels.gameObject.SetActive(false);
        } else {
            reward_group.gameObject.SetActive(false);
            txt_already.gameObject.SetActive(true);
            btn_levels.gameObject.SetActive(true);
        }

        OverallScript.self.uis.UpdateCoins();

        // The celebration particles play 0.7 s after loading unless Hide stops the coroutine
        // first.
        StartCoroutine(proc_LevelComplete());
    }

    public override void Hide(float delay=0f)
    {
        StopAllCoroutines();
        base.Hide(delay);
    }

    IEnumerator proc_LevelComplete()
    {
        yield return new WaitForSeconds(0.7f);
        OverallScript.self.ps_cele.Play();
    }

    public void OnClk_Continue()
    {
        Hide();
        OverallScript.self.OnLevelCompleteExit(isLatestLevel);
    }
}
