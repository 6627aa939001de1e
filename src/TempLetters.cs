/*
 * Shows the letters being swiped in a panel whose width follows the text. UpdateLetters shows the
 * panel at once with a small shake. Each result method colours the panel from
 * OverallScript.self.letter_colors and fades it out over 0.5 s after a 0.3 s delay. Index 0 marks
 * a new word, 1 a repeated one, 2 a wrong one, 3 a hidden word and 4 a plain fade.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TempLetters : MonoBehaviour {
    public CanvasGroup canvasGroup;
    public RectTransform tempLetterContainer;
    public Text tempLettertxt;
    public Image img_panel;

    float margin_x = 60f;
    // Use this for initialization
    public void Start()
    {
        // The panel starts hidden until the first UpdateLetters or DoHint.
        canvasGroup.alpha = 0;
    }

    void SetText(string str, char letter)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < str.Length; i++)
        {
            // With the default '&' nothing is coloured unless the string holds that character.
            if (str[i] != letter)
                sb.Append(str[i]);
            else
                // 为能拼出正确单词的字符添加颜色
                sb.Append(string.Format("<color=#00D5FFFF>{0}</color>", letter));
        }

        tempLettertxt.text = sb.ToString();
        // Width is the rich text's preferred width plus a margin on each side: 200 becomes 320.
        Vector2 newSize = new Vector2(LayoutUtility.GetPreferredWidth(tempLettertxt.GetComponent<RectTransform>()), tempLetterContainer.sizeDelta.y);
        newSize.x += 2 * margin_x;
        tempLetterContainer.sizeDelta = newSize;
    }

    public void UpdateLetters(string str, char letter='&')
    {
        // An empty string leaves the panel exactly as it was.
        if (str == string.Empty)
            return;
        
        img_panel.color = Color.black;
        SetText(str, letter);
        // Running scale tweens are killed so the shake starts from scale 1.
        transform.DOKill(false);
        transform.localScale = Vector3.one;
        transform.DOShakeScale(0.1f, 0.3f, 10);
        // Killing the pending fade-out keeps an earlier result's fade from hiding the new letters.
        canvasGroup.DOKill(false);
        canvasGroup.DOFade(1, 0);
    }

    // 通知玩家胡乱点击，将不会起作用
    public void DoWrong()
    {
        transform.DOKill(false);
        transform.localScale = Vector3.one;
        img_panel.color = OverallScript.self.letter_colors[2];
        canvasGroup.DOFade(0, 0.5f).SetDelay(0.3f);
    }

    public void DoJustFade()
    {
        transform.DOKill(false);
        transform.localScale = Vector3.one;
        img_panel.color = OverallScript.self.letter_colors[4];
        canvasGroup.DOFade(0, 0.5f).SetDelay(0.3f);
    }

    // 通知玩家输入了已完成的Word，不计分
    public void DoCorrectSame()
    {
        transform.DOKill(false);
        transform.localScale = Vector3.one;
        img_panel.color = OverallScript.self.letter_colors[1];
        canvasGroup.DOFade(0, 0.5f).SetDelay(0.3f);
    }

    // 通知玩家输入了新完成的Word
    public void DoCorrectNew()
    {
        transform.DOKill(false);
        transform.localScale = Vector3.one;
        img_panel.color = OverallScript.self.letter_colors[0];
        canvasGroup.DOFade(0, 0.5f).SetDelay(0.3f);
    }

    // 通知玩家输入了新完成的Hidden Word
    public void DoCorrectNew_Hidden()
    {
        transform.DOKill(false);
        transform.localScale = Vector3.one;
        img_panel.color = OverallScript.self.letter_colors[3];
        canvasGroup.DOFade(0, 0.5f).SetDelay(0.3f);
    }

    // Hint
    public void DoHint()
    {
        // The text holds no '&', so no letter is coloured.
        SetText("SWIPE LETTERS", '&');
        img_panel.color = Color.black;
        canvasGroup.DOKill(false);
        canvasGroup.DOFade(1, 0);
        // Stays visible for 2.5 s, then fades out over 2.5 s.
        canvasGroup.DOFade(0, 2.5f).SetDelay(2.5f);
    }
}
