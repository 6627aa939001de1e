/*
 * Shows the daily challenge page: today's date, today's in-day progress and a bar toward the next
 * ten-day reward. Show works out today's state from the profile, saving it when it changes, and
 * then redraws through SetDate, SetInDayProgress and SetOverallProgress. The reset and reward
 * buttons change the profile and call Show again to redraw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class Panel_Daily : PanelBase
{
    public Text txt_book_Month;
    public Text txt_book_Day;
    public Text txt_book_WorkDay;

    public Text txt_bar_left;   // Day#
    public Text txt_bar_right;  // Day#

    public Image img_badge;
    public MulSp msp_inday;
    public GameObject btn_reset;
    public RectTransform tf_bar;

    public GameObject btn_reset_replace;

    bool inHistory;
    bool leftover;
    DateTime today;



    bool canGetReward;

    public override void Show()
    {
        base.Show();

        today = DateTime.Today;
        // DateTime.MinValue marks a profile with no first day yet, so the first visit sets and
        // saves it.
        if (OverallScript.self.profile.dc_firstDay == DateTime.MinValue) {
            OverallScript.self.profile.dc_firstDay = today;
            OverallScript.self.profile.SaveGame();
        }
        // Dates before the first day, or already recorded in dc_days, count as history.
        if (today < OverallScript.self.profile.dc_firstDay || OverallScript.self.profile.dc_days.Contains(today)) {
            inHistory = true;
        } else {
            inHistory = false;


            // Start new day
            if (OverallScript.self.profile.inday_date != today) {
                int progress = OverallScript.self.profile.inday_progess;
                // Progress 0 or 3 means nothing or everything was done, so a new day starts
                // cleanly; 1 or 2 from another date is kept as leftover and offered for reset.
                if (progress == 0 || progress == 3) {
                    OverallScript.self.profile.inday_date = today;
                    OverallScript.self.profile.inday_progess = 0;
                    OverallScript.self.profile.SaveGame();
                    leftover = false;
                }
                else {
                    leftover = true;
                }

            }
        }

        SetDate();
        SetInDayProgress();
        SetOverallProgress();
    }

    public void SetDate()
    {
        int d = today.Day;
        // "MMMM" gives the full month name and "ddd" the short weekday name in the current
        // culture.
        string m = today.ToString("MMMM");
        string w = today.ToString("ddd");

        txt_book_Month.text = m.ToUpperInvariant();
        txt_book_Day.text = d + string.Empty;
        txt_book_WorkDay.text = w + string.Empty;
    }

    public void SetInDayProgress()
    {
        if (OverallScript.self.profile.inday_progess <= 0) {
            msp_inday.gameObject.SetActive(false);
        } else {
            msp_inday.gameObject.SetActive(true);
            // Progress 1 to 3 maps to sprites 0 to 2; 0 hides the marker.
            msp_inday.setSprite(OverallScript.self.profile.inday_progess-1);
        }

        if (leftover) {
            btn_reset.SetActive(true);
            btn_reset_replace.SetActive(false);
        } else {
            btn_reset.SetActive(false);
            btn_reset_replace.SetActive(true);
        }

        if (OverallScript.self.profile.inday_progess >= 3) {
            img_badge.gameObject.SetActive(true);
        } else {
            img_badge.gameObject.SetActive(false);
        }
    }

    public void SetOverallProgress()
    {
        int fromDays = OverallScript.self.profile.dc_rewardGetTimes*10;
        int toDays = fromDays + 10;

        int dayCount = OverallScript.self.profile.dc_days.Count;

        txt_bar_left.text = fromDays + " Days";
        txt_bar_right.text = toDays + " Days";

        // Example: dc_rewardGetTimes 1 spans 10 to 20 days; 14 recorded days gives 0.4, a 256-unit
        // bar. The reward unlocks only above toDays, for instance at 21.
        float prog = (dayCount - fromDays) / 10f;
        prog = Mathf.Clamp01(prog);

        tf_bar.sizeDelta = new Vector2(prog*640, 63);

        if (dayCount > toDays) {
            canGetReward = true;
        } else {
            canGetReward = false;
        }
    }

    public void OnBtn_Play()
    {
        OverallScript.self.ContinueDailyLevel();
    }

    public void OnBtn_Reset()
    {
        // Drops leftover progress and restarts the day on today's date, so the following Show
        // skips the new-day branch.
        OverallScript.self.profile.inday_date = today;
        OverallScript.self.profile.inday_progess = 0;
        OverallScript.self.profile.SaveGame();
        leftover = false;
        Show();
    }

    public void OnBtn_GetReward()
    {
        if (canGetReward == false) return;
        // Moves the bar's window up ten days on the next Show.
        OverallScript.self.profile.dc_rewardGetTimes++;
        OverallScript.self.profile.SaveGame();

        Show();
    }

}
