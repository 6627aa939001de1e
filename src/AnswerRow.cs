/*
 * Shows one answer word as a row of tiles. InitAnswer must run first: it makes one tile from
 * tp_tile per character and fills five parallel lists, so txts[i], imgs[i], donuts[i], breads[i]
 * and gos[i] all belong to letter i. Letters start invisible. A hint fades a letter to half alpha
 * with MulSp sprite 2, completion gives full alpha with sprite 1, and Reset returns it to sprite
 * 0. hint_num counts the leading letters revealed in order. The donut and bread overlays mark
 * special words and are hidden as letters are hinted or the word completes.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnswerRow : MonoBehaviour
{
    public GameObject tp_tile;
    public GameObject tp_donut;
    // stuff init in InitAnswer
    [HideInInspector]
    public List<Text> txts;
    [HideInInspector]
    public List<MulSp> imgs;
    [HideInInspector]
    public List<Image> donuts;
    [HideInInspector]
    public List<Image> breads;
    [HideInInspector]
    public List<GameObject> gos;


    public Color dark_color;
    public Sprite sp_coin;

    [HideInInspector]
    public bool completed;

    [HideInInspector]
    public int hint_num;

    [HideInInspector]
    public bool isDonutWord;

    [HideInInspector]
    public bool isFlyDonutWord;

    /// <summary>
    /// time1 is the shrink time and time2 the regrow time of each stamp in Proc_SetComplete.
    /// </summary>
    float time1 = .3f;
    float time2 = .3f;

    public Font specialFont;

    /// <summary>
    /// cellsize becomes the font size by truncation, so 60.5 gives 60.
    /// </summary>
    public void InitAnswer(string content, float cellsize = 60f)
    {
        int amount = content.Length;

        txts = new List<Text>();
        imgs = new List<MulSp>();
        gos = new List<GameObject>();
        donuts = new List<Image>();
        breads = new List<Image>();

        for (int i = 0; i < amount; i++)
        {
            GameObject go = Instantiate(tp_tile, transform);
            go.SetActive(true);
            gos.Add(go);

            Text txt = go.GetComponentInChildren<Text>();
            txt.text = content[i].ToString();
            // 当SpecialLetter开启，并且是SpecialLetter，换字体
            if (OverallScript.self.mainGame.gameObject.activeSelf &&
                OverallScript.self.mainGame.specialLetterEnabled &&
                content[i] == OverallScript.self.mainGame.specialLetter)
            {
                txt.font = specialFont;
            }
            // A zero-length fade applies at once, hiding the letter until it is hinted or
            // completed.
            txt.DOFade(0, 0);
            // 布局
            txt.fontSize = (int)cellsize;
            txts.Add(txt);

            MulSp im = go.GetComponentInChildren<MulSp>();
            imgs.Add(im);

            // Relies on the tile prefab's child order: child 1 is the donut overlay, child 2 the
            // bread overlay.
            GameObject go_donut = go.transform.GetChild(1).gameObject;
            donuts.Add(go_donut.GetComponent<Image>());
            donuts[i].transform.position = txts[i].transform.position;

            GameObject go_bread = go.transform.GetChild(2).gameObject;
            breads.Add(go_bread.GetComponent<Image>());
            breads[i].transform.position = txts[i].transform.position;
        }
    }

    // 完成时显示ANSWER
    public void SetComplete(bool use_ani)
    {
        // Set before the animation starts, so SetAsDonutWord or SetAsFlyDonut called meanwhile
        // won't show overlays on this row.
        completed = true;
        if(use_ani)
            StartCoroutine(Proc_SetComplete());
        else
        {
            // 直接显示答案
            for (int i = 0; i < txts.Count; i++)
            {
                txts[i].transform.parent.DOScale(1, 0);
                txts[i].DOFade(1, 0);
                imgs[i].setSprite(1);
                donuts[i].gameObject.SetActive(false);
                breads[i].gameObject.SetActive(false);
            }
        }
    }

    // 直接进入下一关时会reset回来
    public void Reset()
    {
        completed = false;
        for (int i = 0; i < txts.Count; i++)
        {
            txts[i].transform.parent.DOScale(1, 0);
            txts[i].DOFade(0, 0);
            imgs[i].setSprite(0);
            donuts[i].gameObject.SetActive(false);
            breads[i].gameObject.SetActive(false);
        }
    }

    // 直接进入关卡，显示Hint
    public void SetHint(int hintCount)
    {
        // Reveals the first hintCount letters at once; hintCount must not exceed the letter count
        // or the list index is out of range.
        for (int i = 0; i < hintCount; i++)
        {
            txts[i].DOFade(0.5f, 0);
            imgs[i].setSprite(2);
            donuts[i].gameObject.SetActive(false);
            breads[i].gameObject.SetActive(false);
        }
        // Assigned rather than added, so DoHint continues right after these letters.
        hint_num = hintCount;
    }

    // 完成印章的动画
    IEnumerator Proc_SetComplete()
    {
        // Letters are stamped 0.1 s apart, so the fifth letter starts 0.4 s after the first.
        for (int i = 0; i < txts.Count; i++)
        {
            // Shrinks to 0.3 over time1, then regrows to 1 after that delay while the text
            // appears.
            imgs[i].transform.DOScale(0.3f, time1);

            txts[i].DOFade(1, 0).SetDelay(time1);
            imgs[i].transform.DOScale(1, time2).SetDelay(time1);
            imgs[i].setSprite(1);

            // 粒子
            OverallScript.self.ps_answer.transform.position = txts[i].transform.position;
            // One shared particle system is moved onto each letter in turn and replayed.
            OverallScript.self.ps_answer.Play();

            
            if(isDonutWord)
            {
                donuts[i].transform.DOLocalMoveY(100, 0.5f, false);
                donuts[i].DOFade(0, 1);
            }

            if(isFlyDonutWord)
            {
                breads[i].DOFade(0, 1);
                // Coin effects appear only for letters past gingerInWordStep, which matches the
                // breads left visible by SetAsFlyDonut.
                if(i > OverallScript.self.mainGame.gingerInWordStep)
                    OverallScript.self.DoCoinFX(breads[i].transform.position, 0);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    // 完成答案晃动
    public void ShakeAsAlreadyComplete()
    {
        for(int i = 0; i < txts.Count;i++)
        {
            txts[i].gameObject.SetActive(true);
            // Snaps to 0.9 and grows back to 1 over 0.2 s, a short pulse.
            txts[i].transform.parent.DOScale(0.9f, 0);
            txts[i].transform.parent.DOScale(1f, 0.2f);
        }
    }
    
    public bool isAllHintted()
    {
        // True once every letter is hinted; a row with no letters counts as fully hinted.
        return hint_num >= txts.Count;
    }

    // 显示下一个字母信息
    public void DoHint()
    {
        // hint_num is used as the index, so callers must check isAllHintted first or the index
        // runs past the row.
        txts[hint_num].DOFade(0.5f, 0.5f);

        imgs[hint_num].transform.DOShakeScale(0.4f, 0.3f, 10);
        imgs[hint_num].setSprite(2);

        if(isDonutWord)
            donuts[hint_num].gameObject.SetActive(false);

        if (isFlyDonutWord)
            breads[hint_num].gameObject.SetActive(false);

        hint_num++;
    }

    // 特定位置的hint
    public void DoTargetedHint(int ind, float delay)
    {
        StartCoroutine(proc_DoTargetedHint(ind, delay));
    }
    IEnumerator proc_DoTargetedHint(int ind, float delay)
    {
        // The delay lets several targeted hints run staggered.
        yield return new WaitForSeconds(delay);

        // hint_num is not advanced, so a later DoHint may reveal this same index again.
        txts[ind].DOFade(0.5f, 0.5f);
        imgs[ind].transform.DOShakeScale(0.4f, 0.3f, 10);
        imgs[ind].setSprite(2);

        if (isDonutWord)
            donuts[ind].gameObject.SetActive(false);

        if (isFlyDonutWord)
            breads[ind].gameObject.SetActive(false);
    }

    // 设置为甜甜圈单词
    public void SetAsDonutWord()
    {
        isDonutWord = true;
        // Overlays appear only on letters not yet hinted; a completed row just keeps the flag.
        if (!completed)
        {
            for (int i = 0; i < txts.Count; i++)
            {
                if (i >= hint_num)
                    donuts[i].gameObject.SetActive(true);
            }
        }
    }

    // 设置为飞行甜甜圈，curStep为当前已经抓取的Ginger Man数量
    public void SetAsFlyDonut(int curStep = 0)
    {
        isFlyDonutWord = true;

        if (!completed)
        {
            // 未完成时显示出来
            StartCoroutine(proc_SetAsFlyDonut(curStep));
        }
    }
    IEnumerator proc_SetAsFlyDonut(int curStep)
    {
        for (int i = 0; i < this.txts.Count; i++)
        {
            // Bread goes only on unhinted letters after curStep: with 5 letters, hint_num 1 and
            // curStep 2, letters 3 and 4 get bread. With curStep 0 the first letter never does.
            if (i >= hint_num && i > curStep)
            {
                breads[i].gameObject.SetActive(true);
                breads[i].transform.DOScale(0, 0);
                // Pops to 0.9 and settles at 0.7, with a 0.5 s wait after each shown bread only.
                breads[i].transform.DOScale(0.9f, 0.3f);
                breads[i].transform.DOScale(0.7f, 0.1f).SetDelay(0.3f);

                yield return new WaitForSeconds(0.5f);
            }
        }
    }
    public void SetOffFlyingDonut()
    {
        // Hides every bread, hinted or not.
        isFlyDonutWord = false;
        for (int i = 0; i < this.txts.Count; i++)
        {
            breads[i].gameObject.SetActive(false);
        }
    }
}
