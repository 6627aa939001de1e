/*
 * Shows one letter's row in the extra-word book menu: the letter, completed/total and a
 * proportional bar, and passes clicks on to book.OpenLetters.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtraBook_MenuItem : MonoBehaviour {

    [HideInInspector]
    public Popup_ExtraWordBook book;

    public Text txt_left;
    public Text txt_num;
    public RectTransform tf_bar;

    [HideInInspector]
    public char letter;
    [HideInInspector]
    public int total;
    [HideInInspector]
    public int completed;


    public void UpdateData()
    {
        txt_left.text = letter + string.Empty;
        txt_num.text = completed + "/" + total;

        float bar_len;
        if (total > 0) {
            bar_len = (float)completed / total;
        } else {
            bar_len = 0;
        }
        // Example: 3 of 50 gives 0.06, raised to 0.1 so a started letter still shows a 41-unit
        // bar; zero stays empty, and total 0 skips the division.
        if (bar_len < 0.1f && bar_len > 0f) {
            bar_len = 0.1f; // Minimal proportion
        }

        tf_bar.sizeDelta = new Vector2(bar_len * 410f, 52f);
    }

    public void OnBtnClick()
    {                                 
        print("OnBtnClick"+letter);
        book.OpenLetters(letter);
    }

}
