/*
 * After a daily level, waits 0.7 s, plays a celebration, waits 2 s more and hides; after the third
 * level of the day (inday_ind 2) it returns to the daily panel, otherwise it continues to the next
 * daily level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupDailyComplete : PopupBase {

    public Text txt_title_level; // "Level 3"

    SD_DailyLevel sd_DailyLevel;
    int inday_ind;

    public void Load(SD_DailyLevel sd_DailyLevel_, int inday_ind_)
    {
        sd_DailyLevel = sd_DailyLevel_;
        inday_ind = inday_ind_;

        StartCoroutine(proc_LevelComplete());
    }

    IEnumerator proc_LevelComplete()
    {
        yield return new WaitForSeconds(0.7f);
        OverallScript.self.ps_cele2.Play();
        yield return new WaitForSeconds(2.0f);

        Hide();

        if (inday_ind == 2) {
            OverallScript.self.uis.SwitchPanel(OverallScript.self.uis.panelDaily);
        } else {
            OverallScript.self.ContinueDailyLevel();
        }

    }



    public override void Hide(float delay=0f)
    {
        // Stopping before base.Hide means Proc_Hide, started afterward, is not cancelled.
        StopAllCoroutines();
        base.Hide(delay);
    }
}
