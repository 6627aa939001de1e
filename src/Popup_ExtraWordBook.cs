/*
 * Browses the hidden-word list by first letter in a two-page book. GenMenu creates one menu item
 * per letter A-Z once, at Init. Show refreshes each letter's found and total counts from
 * StaticData.self.extra_wordByIndex and the profile's found words, then puts the book on the
 * letter page at once. Opening a letter slides the book left and rebuilds the word page: the
 * previous lines are destroyed, words are packed into line items, and unfound words appear as
 * question-mark masks of matching length.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Popup_ExtraWordBook : PopupBase
{
    public GameObject book;
    public Text txt_overallProgress;
    public GameObject btnClose;
    public CanvasGroup cg_left;
    public ScrollRect scroll_left;
    public GameObject tp_menuItem;
    public GameObject menuContainer;
    List<ExtraBook_MenuItem> menuItems;

    public Text txt_right_title;
    public Text right_overallProgress;
    public RectTransform right_bar;
    public GameObject tp_wordItem;
    public GameObject wordContainer;
    /// <summary>
    /// Line objects spawned by GenWords for the letter now shown. They are destroyed on the next
    /// GenWords call.
    /// </summary>
    List<GameObject> lines;

    /// <summary>
    /// Masks for unfound words, indexed by word length minus one. Words longer than eight letters
    /// also get the eight-mark mask.
    /// </summary>
    string[] qs = { "?", "??", "???", "????", "?????", "??????", "???????", "????????" };

    public override void Init()
    {
        GenMenu();
    }

    public void GenMenu()
    {
        menuItems = new List<ExtraBook_MenuItem>();
        lines = new List<GameObject>();
        tp_menuItem.SetActive(false);
        // Items are created once in A-Z order, which lets UpdateMenu's counter itemInd map back to
        // the letter.
        for (var c = 'A'; c <= 'Z'; c++)
        {
            var go = Instantiate(tp_menuItem, menuContainer.transform);
            go.SetActive(true);
            var item = go.GetComponent<ExtraBook_MenuItem>();
            item.book = this;
            item.letter = c;
            menuItems.Add(item);
        }
    }

    public void UpdateMenu()
    {
        int totalCount = 0;
        int foundCount = 0;
        int itemInd = 0;
        for (var c = 'A'; c <= 'Z'; c++)
        {
            int _total = 0;
            int _completed = 0;
            // A letter with no entry gets a zero total and its menu item is hidden.
            if (StaticData.self.extra_wordByIndex.ContainsKey(c))
            {
                _total = StaticData.self.extra_wordByIndex[c].Count;
                foreach (var xw in StaticData.self.extra_wordByIndex[c])
                {
                    // Each word listed under the letter is checked against the profile's found
                    // set, so completed counts only words of this letter.
                    if (OverallScript.self.profile.extra_words.Contains(xw))
                    {
                        _completed++;
                    }
                }

            }
            else
            {
                _total = 0;
                menuItems[itemInd].gameObject.SetActive(false);
            }
            totalCount += _total;
            foundCount += _completed;
            menuItems[itemInd].letter = c;
            menuItems[itemInd].total = _total;
            menuItems[itemInd].completed = _completed;
            // UpdateData renders the letter, total and completed values set on the item just
            // above.
            menuItems[itemInd].UpdateData();
            itemInd++;
        }
        txt_overallProgress.text = foundCount + "/" + totalCount;
    }

    public void GenWords(char c)
    {
        tp_wordItem.SetActive(false);
        // The old letter's lines are removed so pages don't pile up. lineItem starts null, so the
        // first word creates a line.
        foreach (var o in lines)
        {
            Destroy(o);
        }
        lines.Clear();
        if (!StaticData.self.extra_wordByIndex.ContainsKey(c))
        {
            return;
        }
        List<string> words = StaticData.self.extra_wordByIndex[c];
        //1. prepare lines for words
        int foundCount = 0;
        int wordInd = 0;
        ExtraBook_LineItem lineItem = null;
        // wordInd advances only when the word fits. A refused word is retried on a new line.
        while (wordInd<words.Count)
        {
            if (lineItem==null)
            {
                GameObject go = Instantiate(tp_wordItem, wordContainer.transform);
                lines.Add(go);
                go.SetActive(true);
                lineItem = go.GetComponent<ExtraBook_LineItem>();
                lineItem.Init();
            }

            //2. add words to line until line can't add any more
            //if failed, go to next line
            var found = false;
            var w = words[wordInd];
            if (OverallScript.self.profile.extra_words.Contains( w))
            {
                found = true;
            }
            else
            {
                // Example: an unfound five-letter word gives maskInd 4 and shows as ?????.
                var maskInd = w.Length - 1;
                maskInd = Mathf.Clamp(maskInd, 0, 7);
                w = qs[maskInd];
            }
            if (!lineItem.AddWord(w, found))
            {
                lineItem = null;
            }
            else
            {
                if (found) foundCount++;
                wordInd++;
            }
        }

        //3. adjust content size
        LayoutRebuilder.ForceRebuildLayoutImmediate(wordContainer.GetComponent<RectTransform>());
        // foundCount counts only words that were placed, and every word is placed before the loop
        // ends, so it matches the letter's found words.
        right_overallProgress.text = foundCount + "/" + words.Count;
        float p = (float)foundCount / words.Count;
        // Any nonzero progress below 10% is raised to 10% so a small fill stays visible. Example:
        // 1 of 30 found gives about 0.033, drawn as 0.1 of the 410-wide bar.
        if (p<.1f && p>0f)
        {
            p = .1f;
        }
        right_bar.sizeDelta = new Vector2(p * 410, 52);
        // Adding string.Empty turns the char into the title string.
        txt_right_title.text = c + string.Empty;
    }

    public override void Show(bool useAni = true)
    {
        base.Show(useAni);
        UpdateMenu();
        // MoveBack(true) passes a zero tween duration, so the book opens on the letter page
        // without sliding.
        MoveBack(true);
    }


    public void OpenLetters(char c)
    {
        print("OpenLetters" + c);
        MoveToRight();
        GenWords(c);
    }

    public void MoveToRight()
    {
        cg_left.interactable = false;
        // The word page is shown at local x -500 and the letter page at 500. While the word page
        // is shown, the left side takes no input, its scroll is off, and the close button is
        // hidden.
        book.transform.DOLocalMoveX(-500, .5f);
        scroll_left.enabled = false;
        btnClose.gameObject.SetActive(false);
    }
    public void MoveBack(bool instant=false)
    {
        cg_left.interactable = true;
        scroll_left.enabled = true;
        book.transform.DOLocalMoveX(500, instant?0:.5f);
        btnClose.gameObject.SetActive(true);
    }
    
}
