/*
 * Fills one line of the extra-word book with up to four words, each in its own preset Text, and
 * tints words not yet found with missingColor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExtraBook_LineItem: MonoBehaviour {

    public List<Text> items;

    int ind = 0;    //Track how many words are added into this Line item
    int letterCount = 0;
    const int MAX = 24;
    public Color missingColor;


    public void Init()
    {
        foreach (Text text in items) {
            text.gameObject.SetActive(false);
        }
    }

    // Return false if can't accept word
    public bool AddWord(string str, bool got)
    {
        if (ind == 0) {
            items[ind].text = str;
            items[ind].gameObject.SetActive(true);
            letterCount += str.Length + 2;
            if (!got) {
                items[ind].color = missingColor;
            }
            ind ++;
            return true;
        }

        if (ind >= 4) {
            return false;
        }
        // Each accepted word adds its length plus 2. Example: CAT, HOUSE, BREAD give letterCount
        // 5, 12, 19; a fourth five-letter word checks 19+5=24, not over MAX, so it fits. The first
        // word skips this check, so a line never stays empty.
        if (letterCount + str.Length > MAX) {
            return false;
        }
        items[ind].gameObject.SetActive(true);
        items[ind].text = str; letterCount += str.Length + 2;
        if (!got) {
            items[ind].color = missingColor;
        }
        ind ++;
        return true;
    }


}
