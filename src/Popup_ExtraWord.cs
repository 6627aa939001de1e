/*
 * Shows progress toward the hidden-word reward and pays it out. The profile's extra_sessionCount
 * counts found words toward the next payout, ten per payout. The bar fills by session/10, and the
 * label shows the total found over the total needed for the next reward. OnBtn_Main subtracts ten
 * and grants ConstData.HiddenWordReward coins once the count reaches ten; otherwise it only
 * closes. OnBtn_Book opens the word book popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_ExtraWord : PopupBase
{
    public RectTransform tf_bar;
    public Text txt_progress_onBar;
    public Text txt_des2;
    public Text btnText;
    public RectTransform moneyFlyStart;
    public override void Init()
    {
    }


    public override void Show(bool useAni = true)
    {
        base.Show(useAni);

        var session = OverallScript.self.profile.extra_sessionCount;
        var founded = OverallScript.self.profile.extra_words.Count;
        // goal adds ten to the words already paid for. Example: 23 found with a session of 3 gives
        // collected 20, goal 30, and the label 23/30.
        var collected = founded - session;
        var goal = collected + 10;
        float p = session / 10f;
        p = Mathf.Clamp01(p);
        // 638 by 63 is the full bar size. A session of 12 clamps to a full bar.
        tf_bar.sizeDelta = new Vector2(p * 638f, 63);
        txt_progress_onBar.text = founded + "/" + goal;
        txt_des2.text = string.Format("You have found {0} hidden words!", founded);
        if (session >= 10)
        {
            btnText.text = "Collect";
        }
        else
        {
            btnText.text = "OK";
        }
    }

    public void OnBtn_Main()
    {
        var session = OverallScript.self.profile.extra_sessionCount;
        if (session >= 10)
        {
            // Subtracting instead of zeroing keeps any words beyond ten for the next reward.
            OverallScript.self.profile.extra_sessionCount -= 10;
            OverallScript.self.DoCoinFX(moneyFlyStart.position, ConstData.HiddenWordReward);
            OverallScript.self.AddCoin(ConstData.HiddenWordReward);
            AnalyticManager.self.RecordHiddenWordsEvent();
            Hide(.5f);
        }
        else
        {
            Hide();
        }
    }

    public void OnBtn_Book()
    {
        OverallScript.self.uis.ShowPopup(UIPopup.ExtraWordBook);
    }

}
