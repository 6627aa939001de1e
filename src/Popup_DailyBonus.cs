/*
 * Shows a seven-day login reward track and pays today's coins at most once per calendar day. Init
 * clones the day template six times and appends the fixed seventh item, so the days list is
 * complete before RenderUI indexes it. RenderUI finds the current slot from the claimed count
 * modulo 7 and sets gotToday by comparing today with the profile's last claimed day. OnBtn_Get
 * grants the coins, records the day and count, and saves; if today is already claimed it only
 * closes. The back button goes through the same path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Popup_DailyBonus : PopupBase
{
    public DailyItem tp_days;
    public RectTransform container;
    public DailyItem day7;

    public Button btn_get;
    public Text text_btn;

    List<DailyItem> days;

    int today;
    bool gotToday = false;
    int ind_today = -1; 
    public override void Init()
    {
        tp_days.gameObject.SetActive(false);
        days = new List<DailyItem>();
        for (int i = 0; i < 6; i++)
        {
            var go = Instantiate(tp_days.gameObject, container);
            go.gameObject.SetActive(true);
            var di = go.GetComponent<DailyItem>();
            days.Add(di);
        }
        days.Add(day7);
        RenderUI();
        // The popup opens on its own only when today's reward is still unclaimed.
        if (!gotToday)
        {
            Show();
        }
    }

    void RenderUI()
    {
        today = Profile.GetDay(DateTime.Now);
        // The slot wraps every seven claims. After 9 claims todayCount is 2, so days 1 and 2 show
        // as done and index 2 is today's slot.
        var todayCount = OverallScript.self.profile.dailyBonus_gotCount % 7;
        if (OverallScript.self.debug.dailyBonus_ignoreDayInterval)
        {
        }
        else
        {
            // If today is the same as or earlier than the last claimed day, today's reward is
            // already taken. The debug flag skips this check, so claims can repeat within one day.
            if (today <= OverallScript.self.profile.dailyBonus_lastDay)
            {
                gotToday = true;
            }
        }

        //render completed ones
        for (int i = 0; i < 7; i++)
        {
            if (i < todayCount)
            {
                days[i].SetUp(i + 1, ConstData.DailyBonus_Coins[i], -1, false);
            }
            else
            {
                days[i].SetUp(i + 1, ConstData.DailyBonus_Coins[i], 1, false);
            }
        }

        //render this day
        if (gotToday)
        {
            // When today is already claimed, its slot is the one just taken. After 7 claims
            // todayCount is 0, so ind_today is first -1 and is then moved to 6, the seventh day.
            ind_today = todayCount - 1;
            if (ind_today < 0)
            {
                ind_today = 6;
            }
            days[ind_today].SetUp(ind_today + 1, ConstData.DailyBonus_Coins[ind_today], -1, true);
        }
        else
        {
            ind_today = todayCount;
            days[ind_today].SetUp(ind_today + 1, ConstData.DailyBonus_Coins[ind_today], 0, true);
        }

    }

    public override void Show(bool ani = true)
    {
        base.Show(ani);
        if (gotToday)
        {
            text_btn.text = "OK";
        }
    }

    public void OnBtn_Get()
    {
        if (gotToday)
        {
            Hide();
            return;
        }
        // -1 means RenderUI has not picked a slot yet.
        if (ind_today == -1) { return; }
        var coin = ConstData.DailyBonus_Coins[ind_today];
        OverallScript.self.AddCoin(coin);
        AnalyticManager.self.RecordLoginReward(coin);
        days[ind_today].ShowAni_Get();
        OverallScript.self.DoCoinFX(days[ind_today].transform.position, ConstData.DailyBonus_Coins[ind_today]);
        // The last day and the count are saved together before the popup hides, so reopening it
        // shows the claim as done.
        OverallScript.self.profile.dailyBonus_lastDay = today;
        OverallScript.self.profile.dailyBonus_gotCount++;
        OverallScript.self.profile.SaveGame();
        gotToday = true;
        text_btn.text = "OK";
        Hide(.5f);
    }

    public override void OnBackBtn()
    {
        OnBtn_Get();
    }
}
