/*
 * Drives one day cell of the daily calendar. SetUp writes "Today" or "Day n", the coin amount and
 * a banner sprite chosen by the state, and shows the cross only for missed days. ShowAni_Get turns
 * the cross on by itself and pops it in with a bounce.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class DailyItem : MonoBehaviour
{
    public Text txt_days;
    public MulSp msp_bann;
    public Text txt_coins;

    public Image img_cross;
    public Image img_coin;

    //state: -1 Failed, 0 not complete, 1 completed.
    public void SetUp(int days, int coins, int state, bool isToday)
    {
        if (isToday) {
            txt_days.text = "Today";
        } else {
            txt_days.text = "Day " + days;
        }

        // Only -1, 0 and 1 change anything here; any other state leaves banner, cross and coin as
        // they were, though the day label above is still set.
        switch (state)
        {
            case -1:        // Missed
                txt_coins.text = string.Empty + coins;
                // Sprite indices run completed 0, pending 1, missed 2; the missed case leaves
                // img_coin's active state untouched.
                msp_bann.setSprite(2);
                img_cross.enabled = true;
                break;
            case 0:        // To be Complete
                txt_coins.text = string.Empty + coins;
                msp_bann.setSprite(1);
                img_cross.enabled = false;
                img_coin.gameObject.SetActive(true);
                break;
            case 1:        // Compelted
                txt_coins.text = string.Empty + coins;
                msp_bann.setSprite(0);
                img_cross.enabled = false;
                img_coin.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    public void ShowAni_Get()
    {
        img_cross.enabled = true;
        // The cross starts transparent at half scale, grows to 2x with a bounce over 0.8 s,
        // settles back to 1x after a 1 s delay, and fades in over 0.3 s.
        img_cross.DOFade(0f, 0);
        img_cross.transform.DOScale(0.5f, 0f);
        img_cross.transform.DOScale(2f, 0.8f).SetEase(Ease.OutBounce);
        img_cross.transform.DOScale(1f, 0.3f).SetDelay(1f);
        img_cross.DOFade(1f, 0.3f);
    }
}
