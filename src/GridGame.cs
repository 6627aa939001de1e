/*
 * Runs one daily word-swipe puzzle: it lays the level's letters out in a square grid and builds a
 * word as the pointer drags across neighbouring letters. On release it checks that word against
 * the level's answers and marks the matching answer row. Once every answer is found it saves
 * progress and opens the daily-complete popup. Init must run once to create the collections, then
 * PrepareForDailyLevel sets up each level. The pointer handlers, the line drawing, CheckCorrect
 * and the AfterLineUP_* animations all share drag_session_inds, which holds the letter indices
 * picked in the current drag, in order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GridGame : PanelBase, IPointerDownHandler,IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// Duration in seconds of the grow and shrink tweens on a letter when it is picked or released.
    /// </summary>
    public const float LETTER_SCALE_TM = 0.1f;
    /// <summary>
    /// Touch radius before scaling; the handlers square it and multiply by letterScale squared, so
    /// the radius grows with the letters.
    /// </summary>
    public const float LETTER_TOUCH_DIS = 40;
 
     public TempLetters tempLetters;
    public Text txt_level;
   
    public LineDrawer lineDrawer;
    public Text txt_hint;


    SD_DailyLevel sd_dailylevel;
    /// <summary>
    /// Passed on to the daily-complete popup together with the level.
    /// </summary>
    int indayInd;

    /// <summary>
    /// Maps each answer string to its index in the level's answers list; the same index is used in
    /// ans_correctness and answer_rows.
    /// </summary>
    private Dictionary<string, int> dic_ans_ind;
    private int letter_count;
    private int answer_count;

    [HideInInspector]
    public AnswerGroup answerGroup;
    private List<AnswerRow> answer_rows;

    public Letter tp_letter;
    private List<Letter> letters;
    public RectTransform letter_container;

    private float letterScale = 1;
    private float cell;


    /// <summary>
    /// False until a level is prepared and again once it is completed; while false, all pointer
    /// handlers return at once.
    /// </summary>
    bool user_control = false;
    bool level_completed = false;
    /// <summary>
    /// While true, pointer input is ignored; in this class it is only ever set to false.
    /// </summary>
    bool shuffling = false;
    bool swiping = false;
    /// <summary>
    /// One flag per answer, set when that answer is found; corrected_count counts the flags that
    /// are set.
    /// </summary>
    private List<bool> ans_correctness;
    private int corrected_count = 0;
    private bool isLatestLevel = false;

    /// <summary>
    /// Distinct answer lengths of the current level, rebuilt on every PrepareForDailyLevel.
    /// </summary>
    private List<int> availableLength;

 
    public void Init()
    {
        dic_ans_ind = new Dictionary<string, int>();
        letters = new List<Letter>();
        answer_rows = new List<AnswerRow>();
        drag_session_inds = new List<int>();
         ans_correctness = new List<bool>();

        gameObject.SetActive(false);

        availableLength = new List<int>();


    }

     /// <summary>
     /// Resets all per-level state, so it must run before any input for a new level.
     /// </summary>
     public void PrepareForDailyLevel(SD_DailyLevel dc_level, int indayInd_)
    {
        sd_dailylevel = dc_level;
        indayInd = indayInd_;
        letter_count = sd_dailylevel.letters.Length;
        txt_hint.text = dc_level.hint;
        
        gameObject.SetActive(true);

        shuffling = false;
        swiping = false;

         dic_ans_ind.Clear();
        ans_correctness.Clear();
        availableLength.Clear();

      

        // Removes duplicate answers from the level's own list in place; i-- re-checks the element
        // that moved into slot i. Example: [CAT, DOG, CAT] loses index 2, so answer_count becomes
        // 2.
        for (int i = 0; i < sd_dailylevel.answers.Count;i++)
        {
            if(dic_ans_ind.ContainsKey(sd_dailylevel.answers[i]))
            {
                print("WARNING: Removed dulplcated answer: " + sd_dailylevel.answers[i]);
                sd_dailylevel.answers.RemoveAt(i);
                i--;
                continue;
            }

            int current_length = sd_dailylevel.answers[i].Length;
            if (!availableLength.Contains(current_length))
            {
                availableLength.Add(current_length);
            }
            
            dic_ans_ind.Add(sd_dailylevel.answers[i], i);
            ans_correctness.Add(false);
        }

      

        answer_count = sd_dailylevel.answers.Count;

        GenerateLetters();

        // The answer group receives the list after duplicates have been removed.
        answerGroup.GenerateAnswers(sd_dailylevel);
        answer_rows = answerGroup.answer_rows;

        level_completed = false;
        user_control = true;

        // Drops any selection left over from a drag in the previous level.
        drag_session_inds.Clear();
         corrected_count = 0; 
    }

    public void Update()
    {
        // Holding LeftShift and pressing Space sets corrected_count above any answer count, which
        // makes the completion check pass.
        if(Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Space))
        {
            corrected_count = 1000;
            CheckLevelComplete();
        }
    }

    /// <summary>
    /// Rebuilds one Letter per character and places each on a matrix-by-matrix grid centred on the
    /// container.
    /// </summary>
    private void GenerateLetters()
    {
        int matrix = sd_dailylevel.matrix;

        //destroy all old letters
        foreach (var item in letters)
        {
            Destroy(item.gameObject);
        }
        letters.Clear();

       
        // These defaults apply to any matrix size other than 2, 3 or 4.
        letterScale = 1.1f;
        cell =130;
        if (matrix == 4) {letterScale = 1.2f; cell =150;}
        else if (matrix == 3) {letterScale = 1.5f; cell = 170;}
        else if (matrix == 2) {letterScale = 1.8f; cell = 260;}

        
        for (int i = 0; i < letter_count;i++)
        {
            GameObject item = Instantiate(tp_letter.gameObject, letter_container, false);
            item.SetActive(true);
            Letter lt = item.GetComponent<Letter>();
            lt.letter = sd_dailylevel.letters[i];
            letters.Add(lt);



            Text txt = lt.text;
            txt.text = sd_dailylevel.letters[i].ToString();

            //hide some empty letter
            if (sd_dailylevel.letters[i] == '0')
            {
                item.SetActive(false);
            }

            //set posistion
            int colInd = i % matrix ;
            // Example: matrix 3, i = 5 gives column 2, row 1, centre 1, so the local position is
            // (1, 0) × 170 = (170, 0). A higher row index gives a higher y.
            int rowInd = i / matrix;
            float center = (matrix-1) * 0.5f; 
            Vector2 letterMatrixPos = new Vector2(colInd - center, rowInd - center);
            item.transform.localPosition = letterMatrixPos * cell;

            //set scale
           
            item.transform.localScale = new Vector3(letterScale, letterScale, letterScale);               
        }
        
       
    }

    //touch level
    List<int> drag_session_inds;
    bool in_drag_session = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (user_control == false) return;
        if (shuffling) return;

        // Squared threshold, e.g. scale 1.5 gives 1600 × 2.25 = 3600, i.e. a radius of 60.
        float letter_TouchDis = LETTER_TOUCH_DIS * LETTER_TOUCH_DIS * letterScale * letterScale;
        for (int i = 0; i < letters.Count; i++)
        {
            if ( letters[i].gameObject.activeSelf == false) continue; 
            Vector2 tmpPos = Vector2.zero;
           
            RectTransformUtility.ScreenPointToLocalPointInRectangle(letters[i].GetComponent<RectTransform>(), eventData.position, Camera.main,out tmpPos);
           
           
            if (tmpPos.sqrMagnitude < letter_TouchDis)
            {
                // Only the first letter within range starts the selection.
                drag_session_inds.Add(i);
                letters[i].transform.DOScale(letterScale * 1.2f, LETTER_SCALE_TM);

                Singleton<SFXManager>.self.PlaySFX(SFXManager.SID4_click_word);
                break;
            }
        }

        // The line is redrawn even when no letter was hit; it then runs only to the pointer.
        DrawLine(Camera.main.ScreenToWorldPoint(eventData.position));


        tempLetters.UpdateLetters(getCurrentString(), '&');

        swiping = true;

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (user_control == false) return;
        if (shuffling) return;

        float letter_TouchDis = LETTER_TOUCH_DIS * LETTER_TOUCH_DIS * letterScale * letterScale;
        
        int lastChosenInd = -1;
        if (drag_session_inds.Count > 0)
        {
            lastChosenInd = drag_session_inds[drag_session_inds.Count - 1];
        }

        for (int i = 0; i < letters.Count; i++)
        {

            if (letters[i].gameObject.activeSelf == false) continue;

            Vector2 tmpPos = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(letters[i].GetComponent<RectTransform>(), eventData.position, Camera.main, out tmpPos);
          
            if(tmpPos.sqrMagnitude < letter_TouchDis)
            {
                // Dragging back onto the second-to-last letter removes the last one from the
                // selection. Touching any other letter that is already picked does nothing.
                if (drag_session_inds.Contains(i))
                {
                    if (drag_session_inds.Count > 1 && i==drag_session_inds[drag_session_inds.Count-2])
                    {
                        int retractInd = drag_session_inds[drag_session_inds.Count - 1];

                        letters[retractInd].transform.DOScale(letterScale, LETTER_SCALE_TM);
                        drag_session_inds.RemoveAt(drag_session_inds.Count - 1);

                        tempLetters.UpdateLetters(getCurrentString(), '&');

                        break;
                    }
                }
                else
                {
                    // Accepts only grid neighbours: horizontal, vertical or diagonal. Example with
                    // matrix 4: going from 7 to 11 gives ind_diff 4 and col_diff 0, so it is
                    // accepted. When no letter is picked yet, lastChosenInd is -1 and ind_diff is
                    // i+1, so only indices 0, matrix-2, matrix-1 and matrix can be picked first.
                    int ind_diff = Mathf.Abs(lastChosenInd - i);
                    // A neighbour is at most one column away, so a row's last letter does not reach
                    // the next row's first.
                    int col_diff = lastChosenInd < 0 ? 0 : Mathf.Abs(lastChosenInd % sd_dailylevel.matrix - i % sd_dailylevel.matrix);
                    if (col_diff <= 1 && (ind_diff == 1 || ind_diff == sd_dailylevel.matrix || ind_diff == sd_dailylevel.matrix+1 || ind_diff == sd_dailylevel.matrix-1))
                    {
                        
                        drag_session_inds.Add(i);
                        letters[i].transform.DOScale(letterScale * 1.2f, LETTER_SCALE_TM);

                        tempLetters.UpdateLetters(getCurrentString(), '&');

                        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID4_click_word);
                    }
                    // Stops at the first unpicked letter in range, whether or not it was accepted.
                    break;
                }
            }
        }

        DrawLine(Camera.main.ScreenToWorldPoint(eventData.position));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (user_control == false) return;
        if (shuffling) return;

        // CheckCorrect and the AfterLineUP_* methods read drag_session_inds, so it may only be
        // cleared after them.
        if (drag_session_inds.Count > 0)
        {
            CheckCorrect();
            drag_session_inds.Clear();
        }

        swiping = false;
    }

    /// <summary>
    /// Passes the world positions of the picked letters in pick order, and the pointer position as
    /// the loose end of the line.
    /// </summary>
    private void DrawLine(Vector3 PointerPosition)
    {
        Vector3[] ps = new Vector3[drag_session_inds.Count];
        for(int i = 0; i < drag_session_inds.Count;i++)
        {
            ps[i] = letters[drag_session_inds[i]].transform.position;
        }
        lineDrawer.DrawLine(ref ps, PointerPosition);
    }

    public void AfterLineUP_Correct()
    {
        // Each letter pulses twice: it shrinks by 0.2s, grows from 0.2 to 0.3s, shrinks by 0.5s,
        // grows from 0.5 to 0.6s, then settles from 0.9 to 1.3s.
        for(int i = 0;i < drag_session_inds.Count; i++)
        {
            letters[drag_session_inds[i]].transform.DOScale(letterScale, 0.2f);
            letters[drag_session_inds[i]].transform.DOScale(letterScale*1.2f, LETTER_SCALE_TM).SetDelay(0.2f);

            letters[drag_session_inds[i]].transform.DOScale(letterScale, 0.2f).SetDelay(0.3f);
            letters[drag_session_inds[i]].transform.DOScale(letterScale*1.2f, LETTER_SCALE_TM).SetDelay(0.5f);
            letters[drag_session_inds[i]].transform.DOScale(letterScale, 0.4f).SetDelay(0.9f);
        }
    }

    public void AfterLineUP_Same()
    {
        for (int i = 0; i < drag_session_inds.Count; i++)
        {
            letters[drag_session_inds[i]].transform.DOScale(letterScale, LETTER_SCALE_TM);
        }
    }

    public void AfterLineUP_Wrong()
    {
        for (int i = 0; i < drag_session_inds.Count; i++)
        {
            letters[drag_session_inds[i]].transform.DOScale(letterScale, LETTER_SCALE_TM);

            // Four moves of 35 units, left, right, left, right, 0.07s each, cancel out over 0.28s.
            // The blendable moves add to the current position rather than replacing it.
            float shakeDur = 0.07f;
            letters[drag_session_inds[i]].transform.DOBlendableLocalMoveBy(new Vector2(-35, 0), shakeDur);
            letters[drag_session_inds[i]].transform.DOBlendableLocalMoveBy(new Vector2(35, 0), shakeDur).SetDelay(shakeDur);
            letters[drag_session_inds[i]].transform.DOBlendableLocalMoveBy(new Vector2(-35, 0), shakeDur).SetDelay(shakeDur*2);
            letters[drag_session_inds[i]].transform.DOBlendableLocalMoveBy(new Vector2(35, 0), shakeDur).SetDelay(shakeDur*3);
        }
    }

    public void CheckCorrect()
    {
        string currentString = getCurrentString();

        // Selections of zero or one letter count as neither right nor wrong; they only fade out.
        if(currentString.Length <=1)
        {
             tempLetters.DoJustFade();
             lineDrawer.FadeLine(Color.white);
            AfterLineUP_Same();

            return;
        }

        if (dic_ans_ind.ContainsKey(currentString)) //correct
        {
            
            int answerInd = dic_ans_ind[currentString];
            if (ans_correctness.Count <= answerInd) return;

            // The word was already found: the row shakes and nothing is counted a second time.
            if (ans_correctness[answerInd])
            {
                //Correct but we already have this answer
                answer_rows[answerInd].ShakeAsAlreadyComplete();
                
                tempLetters.DoCorrectSame();

                lineDrawer.FadeLine(Color.yellow);
                AfterLineUP_Same();

                Singleton<SFXManager>.self.PlaySFX(SFXManager.SID7_repeated_word);



            }
            else
            {
               
                //Complete the answer row
                answer_rows[answerInd].SetComplete(true);
                ans_correctness[answerInd] = true;
                corrected_count++;

                // Only starts a coroutine, so the hiding and feedback below still run in this
                // call, even when the level has just been completed.
                CheckLevelComplete();

                //hide letter
                foreach(int ind in drag_session_inds)
                {              
                    // Letters used by a found word are hidden and can no longer be picked until
                    // Reset turns them back on.
                    letters[ind].gameObject.SetActive(false);
                }

                tempLetters.DoCorrectNew();

                lineDrawer.FadeLine(Color.green);
                AfterLineUP_Correct();

                // Picks the sound by word length: 6 or more gives c, 4–5 gives b, and shorter
                // gives a.
                if (currentString.Length >=6)
                {
                    Singleton<SFXManager>.self.PlaySFX(SFXManager.SID5_right_word_c);
                }
                else if (currentString.Length >=4)
                {
                    Singleton<SFXManager>.self.PlaySFX(SFXManager.SID5_right_word_b);
                }
                else
                {
                    Singleton<SFXManager>.self.PlaySFX(SFXManager.SID5_right_word_a);
                }

            }
        }
        else //wrong
        {
            tempLetters.DoWrong();
            lineDrawer.FadeLine(OverallScript.self.line_colors[2]);

            AfterLineUP_Wrong();

            Singleton<SFXManager>.self.PlaySFX(SFXManager.SID6_wrong_word);


        }

        
    }


    public bool CheckLevelComplete()
    {
        // Completion fires once per level; PrepareForDailyLevel clears level_completed again.
        if (level_completed) return false;

        // Uses >= so that the forced value of 1000 from Update also passes.
        if (corrected_count >= ans_correctness.Count) // all ans corrected
        {
            level_completed = true;
            user_control = false;

             // add to done list
            OverallScript.self.profile.dc_days.Add(System.DateTime.Today);
            // The profile is updated and saved before the popup appears, so progress counts even
            // if the coroutine never finishes.
            OverallScript.self.profile.inday_progess++;
            // save
            OverallScript.self.profile.SaveGame();

            StartCoroutine(Proc_LevelComplete());


            return true;
        }


        return false;
    }

    /// <summary>
    /// Waits 0.6s, plays the win sound, waits 1.2s more, then opens the popup and loads it with
    /// this level.
    /// </summary>
    IEnumerator Proc_LevelComplete()
    {
        yield return new WaitForSeconds(0.6f);

        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID11_levelWin);

        yield return new WaitForSeconds(1.2f);

        OverallScript.self.uis.ShowPopup(UIPopup.DAILY_COMPLETE);
        PopupDailyComplete uiDC = (OverallScript.self.uis.popups[(int)UIPopup.DAILY_COMPLETE] as PopupDailyComplete);
        uiDC.Load(sd_dailylevel, indayInd);
    }


    /// <summary>
    /// Turns every non-empty letter back on and clears all found answers. Each row is reset and
    /// then has its earned hints reapplied. level_completed and user_control are left unchanged.
    /// </summary>
    public void Reset()
    {

        for (int i = 0; i < letter_count; i++)
        {
            if (sd_dailylevel.letters[i] == '0') continue;

            letters[i].gameObject.SetActive(true);
        }

        foreach(AnswerRow ar in answer_rows)
        {
            ar.Reset();
            ar.SetHint(ar.hint_num);
        }

        for(int i = 0;i < ans_correctness.Count;i++)
        {
            ans_correctness[i] = false;
        }
        corrected_count = 0;
    }

    public void Hint()
    {

        // If coins are short, no hint is given; the starter-kit offer is shown when it can
        // trigger, otherwise the shop.
        if (OverallScript.self.profile.coins < ConstData.Hint_Cost)
        {
            bool canStarterKit = ShopItemStarterKit.TryToTriggerStarterKit();

            if (canStarterKit)
            {
                OverallScript.self.uis.ShowPopup(UIPopup.STARTER_KIT);
            }
            else
            {
                OverallScript.self.uis.ShowPopup(UIPopup.SHOP);
            }
            return;
        }


            NormalHint();
    }


    /// <summary>
    /// Does not check the coin balance itself; Hint does that before calling it.
    /// </summary>
    public void NormalHint()
    {
        AnswerRow row = null;
        int minHintLevel = 1000;
        // Picks the unfinished, not fully hinted row with the lowest hint_num; on a tie the
        // earlier row wins, and 0 ends the search early.
        for (int i = 0; i < answer_rows.Count; i++)
        {
            if (answer_rows[i].completed)
            {
                //already completed
                continue;
            }
            if (answer_rows[i].isAllHintted())
            {
                //already hinted
                continue;
            }
            if (answer_rows[i].hint_num < minHintLevel)
            {
                row = answer_rows[i];
                minHintLevel = answer_rows[i].hint_num;
                if (minHintLevel == 0)
                {
                    break;
                }
            }

        }

        //cost and give hintlevel
        if (row != null)
        {
            row.DoHint();


            // Coins are only charged when a row was actually hinted.
            OverallScript.self.CostCoin(ConstData.Hint_Cost);
            Singleton<SFXManager>.self.PlaySFX(SFXManager.SID9_hint);
        }
    }

    /// <summary>
    /// Joins the picked letters' characters in pick order.
    /// </summary>
    string getCurrentString()
    {
        StringBuilder sb = new StringBuilder(drag_session_inds.Count);
        for (int i = 0; i < drag_session_inds.Count; i++)
        {
            sb.Append(letters[drag_session_inds[i]].GetComponent<Letter>().letter);
        }

        return sb.ToString();
    }
}
