/*
 * Runs one word-swipe puzzle level. PrepareForLevel resets the session, lays the letters out on a
 * circle, builds the answer rows and may restore saved progress. The pointer handlers collect the
 * swiped letter indices, and on release CheckCorrect turns them into a string and checks it
 * against the answers and then against the hidden-word list. The donut, gingerman and butterfly
 * extras share the answer rows and the correctness list, and SaveIngameProgress writes them all to
 * the profile after each solved word or hint. Letter order can change by shuffling, so
 * drag_session_inds always index the current letters list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using System.Text;

public class MainGame : PanelBase, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// Duration in seconds of the short letter scale tweens.
    /// </summary>
    public const float LETTER_SCALE_TM = 0.1f;
    /// <summary>
    /// Touch radius around a letter, in its local units before letterScale is applied.
    /// </summary>
    public const float LETTER_TOUCH_DIS = 40;

    public TempLetters tempLetters;
    public Text txt_level;
    public LineDrawer lineDrawer;
    public ExtraWordButtonScript extraWordButton;
    public GameObject btn_help;
    public MulSp msp_encourage;
    public Image img_encourage;

    public CanvasGroup ingamePopup;
    public Text ingamePopup_text;
    public CanvasGroup ingameBubble;
    public Text ingameBubble_text;

    public Animator gingerAni;
    public Image gingerPad;
    public GameObject butterfly;

    // data during session
    int cur_picker;
    /// <summary>
    /// Picker, pack and level indices of the running level, as passed to PrepareForLevel. They are
    /// zero-based, so the title shows level_ + 1.
    /// </summary>
    int cur_pack;
    int cur_level;
    /// <summary>
    /// Level data from StaticData. Its answers list loses any duplicate words in PrepareForLevel.
    /// </summary>
    SD_Level sd_level;
    /// <summary>
    /// Maps each answer word to its index in sd_level.answers. It is rebuilt per level after
    /// duplicates are removed, so indices line up with answer_rows and ans_correctness.
    /// </summary>
    Dictionary<string, int> dic_ans_ind;
    /// <summary>
    /// Number of letters on the wheel, which is also the length of the longest possible word.
    /// </summary>
    int letter_count;
    int answer_count;

    public AnswerGroup answerGroup;
    /// <summary>
    /// Rows of the answer grid, indexed the same way as sd_level.answers.
    /// </summary>
    List<AnswerRow> answer_rows;
    public Text tp_letter;
    /// <summary>
    /// Letter Text objects on the wheel. Shuffle reorders this list, so an index names a wheel slot
    /// and not a fixed letter.
    /// </summary>
    List<Text> letters;
    public RectTransform letter_container;

    /// <summary>
    /// Input is ignored while user_control is false, which is set once the level is complete.
    /// </summary>
    bool user_control = false;
    bool level_completed = false;
    /// <summary>
    /// True for 0.8 seconds after a shuffle, so the moving letters can't be touched.
    /// </summary>
    bool shuffling = false;
    /// <summary>
    /// True from pointer down to pointer up. Shuffle refuses to run while it is set.
    /// </summary>
    bool swiping = false;
    /// <summary>
    /// One flag per answer, set when that word is solved.
    /// </summary>
    List<bool> ans_correctness;
    /// <summary>
    /// Counts solved answers, including those restored from the save. The level completes when it
    /// reaches ans_correctness.Count.
    /// </summary>
    int corrected_count;

    /// <summary>
    /// True only for the newest level the player has reached. Saving, analytics, donuts and the
    /// gingerman all depend on it.
    /// </summary>
    bool isLatestLevel;

    /// <summary>
    /// Counts releases in a row that selected at most one letter. A popup appears at five.
    /// </summary>
    int cluelessCount = 0;
    /// <summary>
    /// Counts wrong words since the last correct one.
    /// </summary>
    int failedCount = 0;
    /// <summary>
    /// Counts correct words in a row with no wrong word between them.
    /// </summary>
    int perfectSuccessCount = 0;
    bool completedAnyLongestLetter;

    /// <summary>
    /// Each encouragement has a number of shows left in the level and a cooldown counted in solved
    /// words.
    /// </summary>
    int geniusLeft = 0;
    int geniusCoolDown = 0;
    int sweetLeft = 0;
    int sweetCoolDown = 0;
    int deliciousLeft = 0;
    int deliciousCoolDown = 0;

    /// <summary>
    /// Distinct lengths of this level's answers. ExtraCheck accepts hidden words only of these
    /// lengths.
    /// </summary>
    List<int> availableLength;

    /// <summary>
    /// Counted only on wrong words that lack the special letter.
    /// </summary>
    int specialLetterFailCount = 0;

    bool in_drag_session;
    /// <summary>
    /// Wheel indices of the letters selected in the current swipe, in order. It is cleared on
    /// pointer up, after CheckCorrect has read it.
    /// </summary>
    List<int> drag_session_inds;

    /// <summary>
    /// Wheel letter scale chosen in GenerateLetters. The touch radius and every scale tween are
    /// multiplied by it.
    /// </summary>
    float letterScale = 1;

    // donut
    bool donutEnabled = false;
    /// <summary>
    /// Donut rows are answer indices whose rows pay coins equal to the word length when solved.
    /// </summary>
    int donutWordCount = 0;
    List<int> donut_index;

    // gingerman
    bool gingerEnabled = false;
    /// <summary>
    /// Gingerman scale, derived from the answer cell size.
    /// </summary>
    public float gingerAniSize = 1;
    [HideInInspector]
    public int gingerInWordStep = 0;
    /// <summary>
    /// Answer row the gingerman stands on, or -1 once it has no row left.
    /// </summary>
    int gingerWordInd = 0;

    // butterfly
    bool butterflyEnabled = false;
    /// <summary>
    /// Answer index the butterfly is hinting, or -1 when it has no word. It has the value -1 before
    /// any word is found or loaded.
    /// </summary>
    int butterflyWord = 0;
    /// <summary>
    /// Letter position in the butterfly word where the butterfly sits.
    /// </summary>
    int butterflyStep = 0;
    /// <summary>
    /// Positions of the butterfly word that the butterfly can still reveal.
    /// </summary>
    List<int> butterfly_availableIndex;

    public MulSp msp_btn_hint;

    public ParticleSystem ps_butterFly;

    // multi-letter level keys
    public bool specialLetterEnabled;
    /// <summary>
    /// Character that must appear in every hidden word when specialLetterEnabled is set. It is
    /// shown as a special letter on the wheel.
    /// </summary>
    public char specialLetter;

    /// <summary>
    /// Allocates the session collections once and hides the panel. It must run before
    /// PrepareForLevel, which only clears these lists.
    /// </summary>
    public void Init()
    {
        dic_ans_ind = new Dictionary<string, int>();
        letters = new List<Text>();
        answer_rows = new List<AnswerRow>();
        drag_session_inds = new List<int>();
        ans_correctness = new List<bool>();
        this.gameObject.SetActive(false);

        donut_index = new List<int>();

        availableLength = new List<int>();

        butterfly_availableIndex = new List<int>();
    }
    /// <summary>
    /// Sets up a level in a fixed order. It loads the level data and deduplicates its answers, then
    /// builds the letters and rows. It resets the counters and chooses the extras. Restoring a save
    /// comes next, and that needs the rows, the correctness list and the enabled flags to exist
    /// already. The butterfly is placed last, since its word may come from the save.
    /// </summary>
    public void PrepareForLevel(int picker_, int pack_, int level_)
    {
        this.gameObject.SetActive(true);
        OverallScript.self.ads.HideBanner();

        cur_picker = picker_;
        cur_pack = pack_;
        cur_level = level_;

        shuffling = false;
        swiping = false;

        // compare level id using global id
        int latestGlobalId = -1;
        if (OverallScript.self.comp_sdLevel != null)
        {
            // With no stored level, latestGlobalId stays -1, so any level counts as the latest.
            latestGlobalId = OverallScript.self.comp_sdLevel.globalInd;
        }
        this.sd_level = StaticData.self.TryGetLevel(cur_picker, cur_pack, cur_level);
        // An unknown level leaves the panel active and the previous session data in place.
        if (sd_level == null) return;
        this.letter_count = sd_level.all_letters.Length;
        if (sd_level.globalInd > latestGlobalId) isLatestLevel = true;
        else isLatestLevel = false;

        // multi-letter
        if (sd_level.common_letter != null && sd_level.common_letter != string.Empty)
        {
            specialLetterEnabled = true;
            // Only the first character of common_letter is used. With no common letter the '&'
            // never matches a wheel letter, because specialLetterEnabled is false.
            specialLetter = sd_level.common_letter[0];
        }
        else
        {
            specialLetterEnabled = false;
            specialLetter = '&';
        }

        dic_ans_ind.Clear();
        ans_correctness.Clear();
        availableLength.Clear();

        // Removing a duplicate in place and stepping iii back rechecks the element that shifted
        // into this slot. For example, with answers [TEA, EAT, TEA], the second TEA is removed and
        // the loop ends with two answers at indices 0 and 1.
        for (int iii = 0; iii < sd_level.answers.Count; iii++)
        {
            // repeated answers(duplicated answers)
            if (dic_ans_ind.ContainsKey(sd_level.answers[iii]))
            {
                print("WARNING: Removed dulplcated answer: " + sd_level.answers[iii]);
                sd_level.answers.RemoveAt(iii);
                iii--;
                continue;
            }
            int ansLen = sd_level.answers[iii].Length;
            if (!availableLength.Contains(ansLen))
            {
                availableLength.Add(ansLen);
            }
            dic_ans_ind.Add(sd_level.answers[iii], iii);
            ans_correctness.Add(false);
        }
        // Taken after deduplication, so it matches the dictionary and the rows.
        this.answer_count = sd_level.answers.Count;

        GenerateLetters();
        answerGroup.GenerateAnswers(sd_level);
        this.answer_rows = answerGroup.answer_rows;


        SD_Pack sdp = StaticData.self.TryGetPack(picker_, pack_);
        // The title is the pack name, its suffix and the one-based level number.
        this.txt_level.text = sdp.name + " " + sdp.pack_suffix + " " + (level_ + 1);

        level_completed = false;
        user_control = true;

        this.drag_session_inds.Clear();

        this.corrected_count = 0;

        cluelessCount = 0;
        failedCount = 0;
        perfectSuccessCount = 0;
        completedAnyLongestLetter = false;
        // At most two shows of each encouragement per level.
        geniusLeft = 2;
        geniusCoolDown = 0;
        sweetLeft = 2;
        sweetCoolDown = 0;
        deliciousLeft = 2;
        deliciousCoolDown = 0;
        specialLetterFailCount = 0;

        ingameBubble.gameObject.SetActive(false);
        gingerAni.gameObject.SetActive(false);

        btn_help.SetActive(false);

        // ginger
        gingerEnabled = false;

        // donut
        donutEnabled = false;
        // These are overwritten by TryToLoadInGameProgress when a save exists.
        gingerWordInd = 0;
        gingerInWordStep = 0;

        // butterfly
        butterflyEnabled = ConstData.GetIsButterflyLevel(sd_level, cur_level);
        if (OverallScript.self.debug.AlwaysButterfly) butterflyEnabled = true;
        // Sprite 1 on the hint button marks a butterfly level, and sprite 0 a normal one.
        msp_btn_hint.setSprite(butterflyEnabled ? 1 : 0);
        butterfly.SetActive(butterflyEnabled);
        if (butterflyEnabled)
        {
            // The butterfly starts on the hint button and flies to its first letter from there.
            butterfly.transform.position = msp_btn_hint.transform.position;
            if (OverallScript.self.profile.butterfly_firstTime)
            {
                OverallScript.self.uis.ShowPopup(UIPopup.ButterflyHelp);
                OverallScript.self.profile.butterfly_firstTime = false;
            }
        }
        // A value of -1 means no word yet. A successful load replaces it, which is how the later
        // butterfly block tells a restored state from a new one.
        butterflyWord = -1;





        // Analytics, gingerman, donuts and saved progress apply only to the newest level reached.
        // Replaying an older level skips all of them.
        if (isLatestLevel)
        {
            AnalyticManager.self.SetLevelStart(
                    (cur_picker + 1) + "-" + (cur_pack + 1),
                    (cur_picker + 1) + "-" + (cur_pack + 1) + "- " + (cur_level + 1),
                    (sd_level.globalInd + 1)
                );

            gingerEnabled = ConstData.GetIsGingerLevel(cur_level);
            donutEnabled = ConstData.GetIsDonutLevel(cur_level, sd_level.globalInd);

            // The load runs after gingerEnabled and donutEnabled are set, because it only restores
            // the parts of the save whose extra is enabled.
            bool savedLevel = TryToLoadInGameProgress();
            if (gingerEnabled)
            {
                if (!savedLevel)
                {
                    // A fresh gingerman starts on a random answer row.
                    gingerWordInd = UnityEngine.Random.Range(0, sd_level.answers.Count);
                    // On the level with global index 4, the gingerman always starts on row 2, and
                    // a bubble explains it over that row.
                    if (sd_level.globalInd == 4)
                    {
                        gingerWordInd = 2;
                        ShowIngameBubble("Save the bread before Gingerman eats them!", answer_rows[gingerWordInd].gos[0].transform);
                    }
                    gingerInWordStep = 0;
                }
                else // boughtComplete wrod can be saved even if hint 0 word completed.
                {
                    // A restored gingerman is moved when its row index is out of range or its word
                    // is already solved.
                    bool isProc = true;
                    if (gingerWordInd < 0 || gingerWordInd > answer_count - 1) isProc = false;
                    if (ans_correctness[gingerWordInd]) isProc = false;

                    if (!isProc)
                    {
                        // since only one bread is left. the ginger will exit. jump will be in another page.
                        if (answer_count - corrected_count > 1)
                        {
                            GingerJump(false);
                        }
                        else
                        {
                            gingerEnabled = false;
                        }
                    }
                }

                if (gingerEnabled)
                {
                    // The scale comes from the cell size, for example 1 for a 190-unit cell or 0.5
                    // for a 95-unit cell.
                    gingerAniSize = answerGroup.cellSize / 190;

                    gingerAni.gameObject.SetActive(true);
                    gingerAni.transform.localScale = new Vector2(gingerAniSize, gingerAniSize);
                    // The row is marked from the current step, which is 0 when new or the saved
                    // step when restored.
                    answer_rows[gingerWordInd].SetAsFlyDonut(gingerInWordStep);
                    UpdateGingerMan();
                    Singleton<SFXManager>.self.PlaySFX(SFXManager.SID23_appear);
                }
            }



            if (donutEnabled)
            {
                if (!savedLevel)
                {
                    // The level with global index 2 gets exactly one donut, on the last row, with
                    // an explanatory bubble.
                    if (sd_level.globalInd == 2)
                    {
                        // very first
                        donutWordCount = 1;
                        donut_index.Clear();
                        donut_index.Add(answer_rows.Count - 1);

                        ShowIngameBubble("Collect me to get more coins!", answer_rows[donut_index[0]].gos[0].transform);
                    }
                    else if (sd_level.globalInd > 2)
                    {
                        donut_index.Clear();
                        donutWordCount = ConstData.GetDonutWordCount(answer_count, sd_level.globalInd);
                        int[] randoms;
                        // maxValue answer_count - 1 keeps every donut index within the rows. For
                        // example, 6 answers and 2 donuts give two distinct indices from 0 to 5.
                        GetRandomElements(answer_count - 1, donutWordCount, out randoms);
                        for (int iii = 0; iii < randoms.Length; iii++)
                        {
                            donut_index.Add(randoms[iii]);
                        }
                    }
                }
                // Loaded donut indices come from word lookups. The bound check stops at the first
                // index beyond the rows.
                for (int iii = 0; iii < donut_index.Count; iii++)
                {
                    if (donut_index[iii] > answer_rows.Count - 1) break;
                    answer_rows[donut_index[iii]].SetAsDonutWord();
                }
            }
        }


        // butterfly logic
        if (butterflyEnabled)
        {
            if (butterflyWord == -1)
            {
                print("BTF: new or loaded failed");
                // A new or unrestored butterfly picks a word and gives a first hint for free.
                bool found_word = BTF_FindWord();
                if (found_word)
                {
                    print("BTF: find word success");
                    BTF_DoHint(false);
                }
                else
                {
                    print("BTF: find word failed shut");
                    butterfly.SetActive(false);
                }
            }
            else
            {
                print("BTF: loaded, update");
                print(butterflyWord);
                print(butterflyStep);
                // A restored butterfly flies to its saved position. Every letter of its word that
                // is no longer in the available list is revealed again with no delay.
                BTF_Update();
                for (int iii = 0; iii < answer_rows[butterflyWord].txts.Count; iii++)
                {
                    if (butterfly_availableIndex.Contains(iii)) continue;
                    answer_rows[butterflyWord].DoTargetedHint(iii, 0);
                }
            }
        }

        // Makes the encouragement image fully transparent at once, so nothing from a previous
        // level shows.
        HideEncourage();
    }

    /// <summary>
    /// Holding Left Shift and pressing Space forces the level to end. Setting corrected_count to
    /// 1000 passes the completion test for any answer count.
    /// </summary>
    public void Update()
    {
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Space))
        {
            corrected_count = 1000;
            CheckLevelComplete();
        }
    }
    /// <summary>
    /// Destroys the previous letters and instantiates one copy of tp_letter per level letter,
    /// placed evenly on a circle. The circle radius is half the container's smaller side, and the
    /// starting angle is random.
    /// </summary>
    void GenerateLetters()
    {
        foreach (var letter in letters)
        {
            Destroy(letter.gameObject);
        }
        letters.Clear();

        float radius = Mathf.Min(letter_container.rect.width / 2, letter_container.rect.height / 2);
        Vector2[] positions = CalculateCirclePositions(letter_count, radius, UnityEngine.Random.Range(0f, 180f));

        // The scale grows as letters get fewer: 1.2 for more than 6, 1.5 for 5 or 6, and 1.8 for 4
        // or fewer.
        letterScale = 1.2f;
        if (letter_count <= 6) letterScale = 1.5f;
        if (letter_count <= 4) letterScale = 1.8f;

        for (int iii = 0; iii < letter_count; iii++)
        {
            GameObject go = GameObject.Instantiate(tp_letter.gameObject, letter_container, false);
            go.SetActive(true);
            Text letterText = go.GetComponent<Text>();
            letterText.text = sd_level.all_letters[iii] + string.Empty;
            go.transform.localPosition = positions[iii];
            // A slight random tilt of up to 5 degrees either way.
            go.transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(-5f, 5f), Vector3.forward);
            letters.Add(letterText);
            Letter lt = go.GetComponent<Letter>();
            // The Letter component holds the character that getCurrentString reads, so the word
            // does not depend on the displayed text.
            lt.letter = sd_level.all_letters[iii];

            if (specialLetterEnabled && sd_level.all_letters[iii] == specialLetter)
            {
                lt.SetAsSpecial(true);
            }

            go.transform.localScale = new Vector3(letterScale, letterScale, letterScale);
        }
    }
    /// <summary>
    /// Spaces LetterCount points evenly by 2π/LetterCount radians, starting at initOffset, which is
    /// added to the angle as radians. Coordinates are rounded to whole units. For example, 4
    /// letters, radius 100 and offset 0 give (100,0), (0,100), (-100,0) and (0,-100).
    /// </summary>
    public static Vector2[] CalculateCirclePositions(int LetterCount, float Radius, float initOffset)
    {
        Vector2[] points = new Vector2[LetterCount];
        float circleArc = 2 * Mathf.PI * (360f / LetterCount) / 360; // in radians
        for (int i = 0; i < LetterCount; i++)
        {
            float thisArc = circleArc * i + initOffset;
            Vector2 p;
            p.y = (int)System.Math.Round(Radius * Mathf.Sin(thisArc));
            p.x = (int)System.Math.Round(Radius * Mathf.Cos(thisArc));
            points[i] = p;
        }
        return points; 
    }


    /// <summary>
    /// Starts a swipe at the first letter within the touch radius of the pointer. A touch that
    /// misses every letter still starts the line and sets swiping.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (user_control == false) return;
        if (shuffling == true) return;

        // The radius is compared squared to avoid a square root. At scale 1.5 the radius is 60
        // units, so the limit is 3600.
        float sqrDis = LETTER_TOUCH_DIS * LETTER_TOUCH_DIS * letterScale * letterScale;
        for (int iii = 0; iii < letters.Count; iii++)
        {
            Vector2 localPosFromEvent = Vector2.zero;
            // The pointer is converted into each letter's local space, so the distance is measured
            // from that letter's center.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(letters[iii].rectTransform, eventData.position, Camera.main, out localPosFromEvent);

            if (localPosFromEvent.sqrMagnitude < sqrDis)
            {
                drag_session_inds.Add(iii);
                letters[iii].transform.DOScale(letterScale * 1.2f, LETTER_SCALE_TM);
                Singleton<SFXManager>.self.PlaySFX(SFXManager.SID4_click_word);
                break;
            }
        }

        DrawLine(Camera.main.ScreenToWorldPoint(eventData.position));
        tempLetters.UpdateLetters(getCurrentString(), specialLetter);
        swiping = true;
    }

    /// <summary>
    /// Extends or shortens the swipe as the pointer passes over letters. Moving onto a letter not
    /// yet selected appends it. Moving back onto the second-to-last selected letter removes the
    /// last one. Other selected letters are ignored, so a letter is never used twice.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (user_control == false) return;
        if (shuffling == true) return;

        float sqrDis = LETTER_TOUCH_DIS * LETTER_TOUCH_DIS * letterScale * letterScale;
        for (int iii = 0; iii < letters.Count; iii++)
        {
            Vector2 localPosFromEvent = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(letters[iii].rectTransform, eventData.position, Camera.main, out localPosFromEvent);

            if (localPosFromEvent.sqrMagnitude < sqrDis)
            {
                if (drag_session_inds.Contains(iii))
                {
                    // For example, with [2,5,1] selected, returning to letter 5 shrinks letter 1
                    // and leaves [2,5].
                    if (drag_session_inds.Count > 1 && iii == drag_session_inds[drag_session_inds.Count - 2])
                    {
                        int removedInd = drag_session_inds[drag_session_inds.Count - 1];
                        letters[removedInd].transform.DOScale(letterScale, LETTER_SCALE_TM);
                        drag_session_inds.RemoveAt(drag_session_inds.Count - 1);
                        tempLetters.UpdateLetters(getCurrentString(), specialLetter);
                        break;
                    }
                }
                else
                {
                    drag_session_inds.Add(iii);
                    letters[iii].transform.DOScale(letterScale * 1.2f, LETTER_SCALE_TM);
                    tempLetters.UpdateLetters(getCurrentString(), specialLetter);
                    Singleton<SFXManager>.self.PlaySFX(SFXManager.SID4_click_word);
                    break;
                }
            }
        }

        DrawLine(Camera.main.ScreenToWorldPoint(eventData.position));
    }

    /// <summary>
    /// A release with no letters selected only ends swiping. Otherwise the word is judged before
    /// the selection is cleared, because CheckCorrect and the animations it calls read
    /// drag_session_inds.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (user_control == false) return;
        if (shuffling == true) return;

        // Check if the selected word is valid
        if (drag_session_inds.Count > 0)
        {
            CheckCorrect();
            drag_session_inds.Clear();
        }

        swiping = false;
    }

    /// <summary>
    /// Sends the world positions of the selected letters in order, plus the pointer position, to
    /// the line drawer.
    /// </summary>
    void DrawLine(Vector3 PointerPosition)
    {
        Vector3[] posis = new Vector3[drag_session_inds.Count];
        for (int iii = 0; iii < drag_session_inds.Count; iii++)
        {
            posis[iii] = letters[drag_session_inds[iii]].transform.position;
        }
        lineDrawer.DrawLine(ref posis, PointerPosition);
    }

    // animation @ calling
    public void AfterLineUP_Correct()
    {
        // Pulses each selected letter twice. It returns to normal size over 0.2 seconds, grows to
        // 1.2 times at 0.2 and 0.5 seconds, and settles over 0.4 seconds from 0.9 seconds.
        for (int iii = 0; iii < drag_session_inds.Count; iii++)
        {
            letters[drag_session_inds[iii]].transform.DOScale(letterScale, 0.2f);
            letters[drag_session_inds[iii]].transform.DOScale(letterScale * 1.2f, LETTER_SCALE_TM).SetDelay(0.2f);
            letters[drag_session_inds[iii]].transform.DOScale(letterScale, 0.2f).SetDelay(0.3f);
            letters[drag_session_inds[iii]].transform.DOScale(letterScale * 1.2f, LETTER_SCALE_TM).SetDelay(0.5f);
            letters[drag_session_inds[iii]].transform.DOScale(letterScale, 0.4f).SetDelay(0.9f);
        }
    }
    /// <summary>
    /// Returns the selected letters to normal size without any other effect.
    /// </summary>
    public void AfterLineUP_Same()
    {
        for (int iii = 0; iii < drag_session_inds.Count; iii++)
        {
            letters[drag_session_inds[iii]].transform.DOScale(letterScale, LETTER_SCALE_TM);
        }
    }
    /// <summary>
    /// Shakes each selected letter with four blendable moves of 35 units, left, right, left and
    /// right, each 0.07 seconds. They sum to zero, so the letter ends where it started.
    /// </summary>
    public void AfterLineUP_Wrong()
    {
        for (int iii = 0; iii < drag_session_inds.Count; iii++)
        {
            letters[drag_session_inds[iii]].transform.DOScale(letterScale, LETTER_SCALE_TM);

            float shakeDur = 0.07f;

            letters[drag_session_inds[iii]].transform.DOBlendableLocalMoveBy(new Vector2(-35, 0), shakeDur);
            letters[drag_session_inds[iii]].transform.DOBlendableLocalMoveBy(new Vector2(35, 0), shakeDur).SetDelay(shakeDur);
            letters[drag_session_inds[iii]].transform.DOBlendableLocalMoveBy(new Vector2(-35, 0), shakeDur).SetDelay(shakeDur * 2);
            letters[drag_session_inds[iii]].transform.DOBlendableLocalMoveBy(new Vector2(35, 0), shakeDur).SetDelay(shakeDur * 3);
        }
    }

    /// <summary>
    /// Judges the swiped string. At most one letter counts as a clueless swipe. A known answer is
    /// handled as either a repeat or a new solve. Any other string goes to ExtraCheck, and is
    /// treated as wrong unless it is a hidden word. Each branch picks its own fade color from
    /// line_colors, with index 4 for clueless, 1 for repeated, 0 for new, 2 for wrong and 3 for
    /// hidden.
    /// </summary>
    public void CheckCorrect()
    {
        string currentString = getCurrentString();
        if (currentString.Length <= 1)
        {
            tempLetters.DoJustFade();
            lineDrawer.FadeLine(OverallScript.self.line_colors[4]);
            AfterLineUP_Same();

            cluelessCount++;
            if (cluelessCount >= 5)
            {
                ShowIngamePopup("Swipe the Letters!");
                cluelessCount = 0;
            }
            return;
        }
        // Any swipe of two or more letters breaks the clueless streak.
        cluelessCount = 0;

        if (dic_ans_ind.ContainsKey(currentString))
        {
            int answerInd = dic_ans_ind[currentString];
            if (ans_correctness.Count <= answerInd) return;
            if (ans_correctness[answerInd] == true)
            {
                // repeated
                answer_rows[answerInd].ShakeAsAlreadyComplete();
                tempLetters.DoCorrectSame();
                lineDrawer.FadeLine(OverallScript.self.line_colors[1]);
                AfterLineUP_Same();


                Singleton<SFXManager>.self.PlaySFX(SFXManager.SID7_repeated_word);
            }
            // new answer
            else
            {
                answer_rows[answerInd].SetComplete(true);
                // The word is marked solved before BTF_FindWord runs, so the butterfly cannot pick
                // the word it was just hinting.
                ans_correctness[answerInd] = true;

                if (butterflyEnabled && butterflyWord == answerInd)
                {
                    bool hasMore = BTF_FindWord();
                    if (hasMore)
                    {
                        BTF_DoHint(false);
                    }
                }

                int wordLen = sd_level.answers[answerInd].Length;
                // donut
                if (donutEnabled && answer_rows[answerInd].isDonutWord)
                {
                    // A donut row pays one coin per letter, so a 5-letter donut word gives 5
                    // coins, shown flying from the row's last cell.
                    int coin = wordLen;
                    OverallScript.self.DoCoinFX(answer_rows[answerInd].txts[wordLen - 1].transform.position, coin);
                    OverallScript.self.AddCoin(coin, false);
                    AnalyticManager.self.level_coin_get += coin;
                }
                if (gingerEnabled)
                {
                    // Solving any other word moves the gingerman one bread forward. Solving its
                    // own row catches it.
                    if (answerInd != gingerWordInd)
                    {
                        StepGingerMan();
                        UpdateGingerMan();
                    }
                    else
                    {
                        // got ginger man with boost

                        // reward coins
                        int coin = ConstData.GingerManCoinPerBread * (wordLen - gingerInWordStep - 1);
                        // The reward counts the breads left after the current step. For example, a
                        // 5-letter word at step 1 pays GingerManCoinPerBread times 3. The clamp
                        // keeps it from going negative once the step passes the word's end.
                        if (coin < 0) coin = 0;
                        OverallScript.self.AddCoin(coin, false);
                        AnalyticManager.self.level_coin_get += coin;
                        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID26_gingerCatch);

                        GingerJump(true);
                        UpdateGingerMan();
                    }
                }

                // The count rises before the completion check. Progress is saved only while the
                // level is still running, because the completed level is handed to CompleteLevel
                // instead.
                corrected_count++;
                CheckLevelComplete();
                if (level_completed == false)
                {
                    SaveIngameProgress();
                }

                tempLetters.DoCorrectNew();
                lineDrawer.FadeLine(OverallScript.self.line_colors[0]);
                AfterLineUP_Correct();

                // perfectSuccessCount rises before the encouragement check, and failedCount resets
                // after it, so the check sees the failure streak that this word ends.
                if (failedCount == 0) perfectSuccessCount++;

                CheckAndShowEncourageText();
                failedCount = 0;

                // The sound depends on length: 6 or more letters, 4 or 5 letters, or fewer than 4.
                if (currentString.Length >= 6)
                {
                    Singleton<SFXManager>.self.PlaySFX(SFXManager.SID5_right_word_c);
                }
                else if (currentString.Length >= 4)
                {
                    Singleton<SFXManager>.self.PlaySFX(SFXManager.SID5_right_word_b);
                }
                else
                {
                    Singleton<SFXManager>.self.PlaySFX(SFXManager.SID5_right_word_a);
                }
            }
        }
        // not in answer list
        else
        {
            // extra check to use classic dictionary
            if (ExtraCheck() == false)
            {
                tempLetters.DoWrong();
                lineDrawer.FadeLine(OverallScript.self.line_colors[2]);
                AfterLineUP_Wrong();

                failedCount++;
                perfectSuccessCount = 0;

                Singleton<SFXManager>.self.PlaySFX(SFXManager.SID6_wrong_word);

                // On a level with a special letter, a wrong word without it triggers the reminder
                // popup and pulses each wheel letter holding that character, with the same timing
                // as a correct swipe.
                if (specialLetterEnabled)
                {
                    if (!currentString.Contains(specialLetter + string.Empty))
                    {
                        specialLetterFailCount++;
                        if (specialLetterFailCount > 0)
                        {
                            ShowIngamePopup("Blue letter is required!");
                            specialLetterFailCount = 0;
                        }

                        foreach (var letter in letters)
                        {
                            Letter iter = letter.GetComponent<Letter>();
                            if (iter.letter == specialLetter)
                            {
                                letter.transform.DOScale(letterScale, 0.2f);
                                letter.transform.DOScale(letterScale * 1.2f, LETTER_SCALE_TM).SetDelay(0.2f);
                                letter.transform.DOScale(letterScale, 0.2f).SetDelay(0.3f);
                                letter.transform.DOScale(letterScale * 1.2f, LETTER_SCALE_TM).SetDelay(0.5f);
                                letter.transform.DOScale(letterScale, 0.4f).SetDelay(0.9f);
                            }
                        }
                    }
                }
            }

            // The help button appears once wrong words in a row reach the threshold, popping from
            // zero to 1.2 times size and settling at 1.
            if (failedCount >= ConstData.SHOW_HELP_BUTTON_NUM && btn_help.activeSelf == false)
            {
                btn_help.SetActive(true);
                btn_help.transform.DOScale(0, 0);
                btn_help.transform.DOScale(1.2f, 0.3f).SetDelay(0.05f);
                btn_help.transform.DOScale(1f, LETTER_SCALE_TM).SetDelay(0.3f);
            }
        }
    }

    /// <summary>
    /// Returns true only on the call that first completes the level. Later calls return false at
    /// once, so CompleteLevel and the completion coroutine run once per level.
    /// </summary>
    public bool CheckLevelComplete()
    {
        if (level_completed == true) return false;

        // The test uses >=, so the forced value set in Update also completes the level.
        if (corrected_count >= ans_correctness.Count)
        {
            level_completed = true;
            user_control = false;
            bool isNew = OverallScript.self.CompleteLevel();
            StartCoroutine(Proc_LevelComplete(isNew));

            if (isLatestLevel)
            {
                AnalyticManager.self.SetLevelComplete();
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Waits 0.6 seconds before the win sound and 1.2 more before opening the level-complete popup,
    /// then loads it with the level index and the flag returned by CompleteLevel.
    /// </summary>
    IEnumerator Proc_LevelComplete(bool isNew)
    {
        yield return new WaitForSeconds(0.6f);
        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID11_levelWin);
        yield return new WaitForSeconds(1.2f);
        OverallScript.self.uis.ShowPopup(UIPopup.LEVEL_COMPLETE);

        // This expects the LEVEL_COMPLETE entry to be the level-complete popup.
        PopupLevelComplete lc = OverallScript.self.uis.popups[(int)UIPopup.LEVEL_COMPLETE] as PopupLevelComplete;
        lc.Load(cur_level, isNew);
    }

    /// <summary>
    /// Ignored during a swipe, so the selected indices stay valid. The letters Text list is
    /// permuted by random swaps, then each letter tweens to a new circle slot with a 0.07-second
    /// stagger per letter.
    /// </summary>
    public void Shuffle()
    {
        if (swiping) return;

        // Random swap some pair
        {
            // The swap count is random and grows with the number of letters. Each swap exchanges
            // slot iii with a later slot.
            int iterations = UnityEngine.Random.Range(1, letters.Count - 1);
            for (int iii = 0; iii < iterations; iii++)
            {
                int ind1 = iii;
                int ind2 = UnityEngine.Random.Range(iii + 1, letters.Count - 1);

                Text temp = letters[ind1];
                letters[ind1] = letters[ind2];
                letters[ind2] = temp;
                print("swapped " + ind1 + "<=>" + ind2);
            }
        }

        float radius = Mathf.Min(letter_container.rect.width / 2, letter_container.rect.height / 2);
        // The positions are recalculated with a new random starting angle, so the circle also
        // rotates.
        Vector2[] positions = CalculateCirclePositions(letter_count, radius, UnityEngine.Random.Range(0f, 90f));

        for (int iii = 0; iii < positions.Length; iii++)
        {
            // Running tweens on the letter are stopped first, so an unfinished scale or move does
            // not fight the new move.
            letters[iii].transform.DOKill();
            letters[iii].transform.DOLocalMove(positions[iii], 0.5f).SetDelay(0.07f * iii);
            letters[iii].transform.DOLocalRotate(new Vector3(0, 0, UnityEngine.Random.Range(-7f, 7f)), 0.5f, RotateMode.Fast).SetDelay(0.07f * iii);
        }

        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID8_12_shuffle);

        shuffling = true;
        // The coroutine is started by name so StopCoroutine can cancel the previous timer.
        // Shuffling again restarts the 0.8-second lock.
        StopCoroutine("shutShuffle");
        StartCoroutine("shutShuffle");
    }

    IEnumerator shutShuffle()
    {
        yield return new WaitForSeconds(0.8f);
        shuffling = false;
    }

    /// <summary>
    /// Only checks that the player can afford a hint. The coin cost is taken inside NormalHint or
    /// BTF_DoHint. Without enough coins, the starter kit popup opens if it can be triggered, and
    /// the shop otherwise.
    /// </summary>
    public void Hint()
    {
        if (OverallScript.self.profile.coins >= ConstData.Hint_Cost)
        {
            AnalyticManager.self.RecordHintEvent();
            AnalyticManager.self.level_hint_count++;

            if (butterflyEnabled)
            {
                BTF_DoHint(true);
            }
            else
            {
                NormalHint();
            }
        }
        else
        {
            bool availableStarterKit = ShopItemStarterKit.TryToTriggerStarterKit();
            if (availableStarterKit)
            {
                OverallScript.self.uis.ShowPopup(UIPopup.STARTER_KIT);
            }
            else
            {
                OverallScript.self.uis.ShowPopup(UIPopup.SHOP);
            }
        }
    }

    /// <summary>
    /// Hints the unsolved, not fully hinted row with the fewest hints. Ties go to the first such
    /// row, and a row with no hints ends the search at once. If every row is solved or fully
    /// hinted, nothing happens and no coins are spent.
    /// </summary>
    public void NormalHint()
    {
        AnswerRow hint_ar = null;
        int less_hint = 1000;
        for (int iii = 0; iii < answer_rows.Count; iii++)
        {
            if (answer_rows[iii].completed == true) continue;
            if (answer_rows[iii].isAllHintted()) continue;

            if (answer_rows[iii].hint_num < less_hint)
            {
                hint_ar = answer_rows[iii];
                less_hint = answer_rows[iii].hint_num;

                if (less_hint == 0) break;
            }
        }

        if (hint_ar != null)
        {
            hint_ar.DoHint();
            // A hint on the gingerman's row can change where it should stand, because it jumps
            // over hinted cells.
            if (hint_ar.isFlyDonutWord)
            {
                UpdateGingerMan();
            }
            OverallScript.self.CostCoin(ConstData.Hint_Cost);
            Singleton<SFXManager>.self.PlaySFX(SFXManager.SID9_hint);

            SaveIngameProgress();
        }
    }

    /// <summary>
    /// Called after each new correct word, while the swipe is still selected. The checks go in
    /// priority order and show at most one image. First comes the first full-length word (0), then
    /// the second-to-last answer (1). Genius (4) needs three perfect words in a row. Delicious (2)
    /// needs 6 failures and sweet (3) needs 3.
    /// </summary>
    void CheckAndShowEncourageText()
    {
        // Levels with 3 or fewer answers, and the word that completes the level, get no
        // encouragement.
        if (answer_count <= 3) return;
        if (corrected_count == answer_count) return;

        // Cooldowns count down once per solved word, so genius waits 4 words and the others 2
        // before they can show again.
        geniusCoolDown--;
        sweetCoolDown--;
        deliciousCoolDown--;

        string currentString = getCurrentString();

        if (completedAnyLongestLetter == false)
        {
            if (currentString.Length == letter_count)
            {
                ShowEncourage(0);
                completedAnyLongestLetter = true;
                return;
            }
        }

        if (corrected_count == answer_count - 1)
        {
            ShowEncourage(1);
            return;
        }

        if (perfectSuccessCount >= 3 && geniusCoolDown <= 0 && geniusLeft > 0)
        {
            geniusLeft--;
            ShowEncourage(4);
            geniusCoolDown = 4;
            return;
        }

        if (failedCount >= 6 && deliciousCoolDown <= 0 && deliciousLeft > 0)
        {
            deliciousLeft--;
            ShowEncourage(2);
            deliciousCoolDown = 2;
            return;
        }

        if (failedCount >= 3 && sweetCoolDown <= 0 && sweetLeft > 0)
        {
            sweetLeft--;
            ShowEncourage(3);
            sweetCoolDown = 2;
            return;
        }
    }

    /// <summary>
    /// Starts the show coroutine. It doesn't stop an earlier one that is still running.
    /// </summary>
    void ShowEncourage(int ind)
    {
        this.img_encourage.gameObject.SetActive(true);


        StartCoroutine(proc_ShowEncourage(ind));
    }
    void HideEncourage()
    {
        img_encourage.DOFade(0, 0);
    }

    /// <summary>
    /// Sets the sprite and its native size, then shrinks the image to zero. After 0.4 seconds it
    /// plays the sound and makes the image opaque while it scales to 1.5. After one second it fades
    /// out over 0.7 seconds.
    /// </summary>
    IEnumerator proc_ShowEncourage(int ind)
    {
        msp_encourage.setSprite(ind);
        img_encourage.SetNativeSize();


        img_encourage.transform.DOScale(0, 0);
        yield return new WaitForSeconds(0.4f);
        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID10_encourage);

        img_encourage.DOKill(false);
        msp_encourage.DOKill(false);
        img_encourage.transform.DOScale(1.5f, 0.5f).SetEase(Ease.OutBack);
        img_encourage.DOFade(1, 0f);
        yield return new WaitForSeconds(1);

        img_encourage.DOFade(0, 0.7f);
        yield return new WaitForSeconds(1);
        img_encourage.gameObject.SetActive(true);
    }



    /// <summary>
    /// The popup coroutine is started by name, so a new message cancels a pending or showing one
    /// and restarts its timing.
    /// </summary>
    public void ShowIngamePopup(string text)
    {
        StopCoroutine("proc_IngamePopup");
        StartCoroutine("proc_IngamePopup", text);
    }

    /// <summary>
    /// Waits 1 second, pops the panel in over 0.2 seconds, holds it for 1.3 seconds, then fades it
    /// over 1 second and hides it.
    /// </summary>
    IEnumerator proc_IngamePopup(string text)
    {
        yield return new WaitForSeconds(1);
        ingamePopup.DOKill(false);
        ingamePopup.gameObject.SetActive(true);
        ingamePopup.DOFade(1, 0);
        ingamePopup.transform.DOScale(0, 0);
        ingamePopup.transform.DOScale(1, 0.2f);
        ingamePopup_text.text = text;

        yield return new WaitForSeconds(1.3f);
        ingamePopup.DOFade(0, 1);

        yield return new WaitForSeconds(1);
        ingamePopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// The bubble shows 1 second after the call and stays 5 seconds. Calls are not cancelled by
    /// later ones.
    /// </summary>
    public void ShowIngameBubble(string text, Transform tf)
    {
        StartCoroutine(proc_IngameBubble(text, tf));
    }

    IEnumerator proc_IngameBubble(string text, Transform tf)
    {
        yield return new WaitForSeconds(1);
        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID8_12_shuffle);
        ingameBubble.DOKill(false);
        ingameBubble.gameObject.SetActive(true);
        ingameBubble.DOFade(1, 0);
        // The bubble is placed on the target in world space, then raised 100 local units so it
        // sits above the cell.
        ingameBubble.transform.position = tf.position;
        ingameBubble.transform.localPosition += new Vector3(0, 100);
        ingameBubble.transform.DOScale(0, 0);
        ingameBubble.transform.DOScale(1, 0.5f);
        ingameBubble_text.text = text;

        yield return new WaitForSeconds(5);
        ingameBubble.DOFade(0, 1);

        yield return new WaitForSeconds(1);
        ingameBubble.gameObject.SetActive(false);
    }

    /// <summary>
    /// Writes this level's progress to the profile and saves it. It does nothing unless this is the
    /// latest level. Solved words, hints, donuts, gingerman and butterfly state are stored as
    /// words, not indices, so loading matches them by text.
    /// </summary>
    public void SaveIngameProgress()
    {
        if (isLatestLevel == false) return;

        OverallScript.self.profile.suspen_words.Clear();
        for (int iii = 0; iii < ans_correctness.Count; iii++)
        {
            if (ans_correctness[iii] == true)
            {
                string word = sd_level.answers[iii];
                OverallScript.self.profile.suspen_words.Add(word);
            }
        }

        OverallScript.self.profile.suspen_hints.Clear();
        for (int answerInd = 0; answerInd < answer_count; answerInd++)
        {
            int hintValue = answer_rows[answerInd].hint_num;

            if (ans_correctness[answerInd] == true) continue; // word complete
            if (hintValue == 0) continue; // has no hint

            // yes completed nont, yes has hint
            string ansWord = sd_level.answers[answerInd];
            // Each entry is the word, '&' and its hint count, for example "CAT&2" for a word with
            // two hinted letters.
            OverallScript.self.profile.suspen_hints.Add(ansWord + "&" + hintValue);
        }

        OverallScript.self.profile.suspen_globalId = sd_level.globalInd;






        // donut
        OverallScript.self.profile.donut_words.Clear();
        if (donutEnabled)
        {
            for (int iii = 0; iii < donut_index.Count; iii++)
            {
                string word = sd_level.answers[donut_index[iii]];
                OverallScript.self.profile.donut_words.Add(word);
            }
        }

        // ginger
        if (gingerEnabled)
        {
            // An out-of-range gingerman index, such as -1 after it runs out of rows, is saved as
            // an empty word.
            if (gingerWordInd < 0 || gingerWordInd > sd_level.answers.Count - 1)
            {
                OverallScript.self.profile.gingerWord = string.Empty;
            }
            else
            {
                OverallScript.self.profile.gingerWord = sd_level.answers[gingerWordInd];
            }
            OverallScript.self.profile.gingerStep = gingerInWordStep;
        }

        // butterfly
        if (butterflyEnabled)
        {

            if (butterflyWord < 0 || butterflyWord >= sd_level.answers.Count)
            {
                OverallScript.self.profile.butterfly_word = string.Empty;
            }
            else
            {
                OverallScript.self.profile.butterfly_word = sd_level.answers[butterflyWord];

                // The status is the word with '?' at each position the butterfly can still reveal.
                // For example, "BREAD" with positions 1 and 3 open becomes "B?E?D".
                StringBuilder sb = new StringBuilder();
                sb.Append( OverallScript.self.profile.butterfly_word);

                for (int iii = 0; iii < OverallScript.self.profile.butterfly_word.Length; iii++)
                {
                    if (butterfly_availableIndex.Contains(iii))
                    {
                        sb[iii] = '?';
                    }
                }
                OverallScript.self.profile.butterfly_status = sb.ToString();
                OverallScript.self.profile.butterfly_step = butterflyStep;
            }
        }



        OverallScript.self.profile.SaveGame();
    }

    /// <summary>
    /// Restores saved progress only when the saved global id matches this level. Words not in this
    /// level's answers are skipped. It needs dic_ans_ind, answer_rows and ans_correctness already
    /// built, and only restores the extras whose flags are set. It returns true when a save was
    /// applied.
    /// </summary>
    public bool TryToLoadInGameProgress()
    {
        if (OverallScript.self.profile.suspen_globalId != sd_level.globalInd)
        {
            return false;
        }

        List<string> prev_complete = OverallScript.self.profile.suspen_words;
        for (int iii = 0; iii < prev_complete.Count; iii++)
        {
            if (dic_ans_ind.ContainsKey(prev_complete[iii]))
            {
                int answer_ind = dic_ans_ind[prev_complete[iii]];
                ans_correctness[answer_ind] = true;
                this.corrected_count++;

                // Restored words are marked complete with false, where CheckCorrect passes true.
                answer_rows[answer_ind].SetComplete(false);
            }
        }

        List<string> prev_hints = OverallScript.self.profile.suspen_hints;
        for (int iii = 0; iii < prev_hints.Count; iii++)
        {
            string[] parsed = prev_hints[iii].Split('&');
            if (parsed.Length < 2) continue;
            string word = parsed[0];
            int count = 0;
            // A hint count that fails to parse stays 0.
            int.TryParse(parsed[1], out count);
            if (dic_ans_ind.ContainsKey(word))
            {
                int ind = dic_ans_ind[word];

                answer_rows[ind].SetHint(count);
            }
        }




        // donut
        if (donutEnabled)
        {
            donut_index.Clear();
            List<string> loadedWords = OverallScript.self.profile.donut_words;
            for (int iii = 0; iii < loadedWords.Count; iii++)
            {
                string word = loadedWords[iii];
                if (dic_ans_ind.ContainsKey(word))
                {
                    donut_index.Add(dic_ans_ind[word]);
                }
            }
            donutWordCount = donut_index.Count;
        }

        // ginger man
        if (gingerEnabled)
        {
            string word = OverallScript.self.profile.gingerWord;
            if (dic_ans_ind.ContainsKey(word))
            {
                gingerWordInd = dic_ans_ind[word];
            }
            // If the saved word is not found, the index keeps its value from before the load,
            // while the step is still taken from the save.
            gingerInWordStep = OverallScript.self.profile.gingerStep;
        }


        // butterfly
        if (butterflyEnabled)
        {
            string word = OverallScript.self.profile.butterfly_word;
            if (dic_ans_ind.ContainsKey(word))
            {
                butterflyWord = dic_ans_ind[word];
            }
            else
            {
                // An unknown butterfly word resets to -1, which makes PrepareForLevel choose a new
                // word.
                butterflyWord = -1;
            }

            butterfly_availableIndex.Clear();
            string status = OverallScript.self.profile.butterfly_status;
            for (int iii = 0; iii < status.Length; iii++)
            {
                // Each '?' in the saved status becomes an open position again.
                if (status[iii] == '?') butterfly_availableIndex.Add(iii);
            }

            butterflyStep = OverallScript.self.profile.butterfly_step;





        }



        // A save that already holds every answer completes the level right away.
        CheckLevelComplete();
        return true;
    }

    /// <summary>
    /// Starts from the indices 0 to elementsCount-1. It then draws maxValue random values from 0 to
    /// maxValue inclusive and writes each value not already present over a random slot, so the
    /// result holds elementsCount distinct values.
    /// </summary>
    void GetRandomElements(int maxValue, int elementsCount, out int[] result)
    {
        List<int> temp = new List<int>();
        for (int i = 0; i < elementsCount; i++) temp.Add(i);
        for (int i = 0; i < maxValue; i++)
        {
            int value = UnityEngine.Random.Range(0, maxValue + 1);
            if (temp.Contains(value)) continue;
            int ind2 = UnityEngine.Random.Range(0, temp.Count);
            temp[ind2] = value;
        }
        result = temp.ToArray();
    }



    /// <summary>
    /// Moves the gingerman to a random unsolved row other than its current one, starting at step 0.
    /// When it is not caught, its current row first loses the flying mark. With no other unsolved
    /// row, it is hidden and disabled, with index -1.
    /// </summary>
    void GingerJump(bool asOfCompleted)
    {
        if (asOfCompleted == false && answer_rows.Count > gingerWordInd)
        {
            answer_rows[gingerWordInd].SetOffFlyingDonut();
        }

        List<int> candids = new List<int>();
        for (int iii = 0; iii < answer_rows.Count; iii++)
        {
            if (iii == gingerWordInd) continue;
            if (ans_correctness[iii] == false)
            {
                candids.Add(iii);
            }
        }

        if (candids.Count == 0)
        {
            gingerWordInd = -1;
            gingerAni.gameObject.SetActive(false);
            gingerEnabled = false;
        }
        else
        {
            gingerWordInd = candids[UnityEngine.Random.Range(0, candids.Count)];
            gingerInWordStep = 0;
            answer_rows[gingerWordInd].SetAsFlyDonut(0);
        }

    }

    /// <summary>
    /// The move runs in a coroutine after a delay. An index of -1 means there is no row to move to.
    /// </summary>
    void UpdateGingerMan()
    {
        if (gingerWordInd == -1) return;

        StartCoroutine(Proc_UpdateGingerMan());

    }

    /// <summary>
    /// After 0.5 seconds, a cell at or before the row's hint count, which is already hinted, is
    /// jumped onto at half size with the pad shown, offset toward the cell's top-left corner by 0.4
    /// cell sizes. Otherwise the gingerman returns to full size and moves onto the cell.
    /// </summary>
    IEnumerator Proc_UpdateGingerMan()
    {
        yield return new WaitForSeconds(0.5f);

        if (gingerWordInd >= 0 && gingerWordInd < answer_rows.Count)
        {
            AnswerRow wordToEat = answer_rows[gingerWordInd];
            if (wordToEat != null)
            {
                bool isJump = gingerInWordStep < wordToEat.hint_num;

                Vector3 destiPos = wordToEat.gos[gingerInWordStep].transform.position;

                if (isJump)
                {
                    Vector3 targetLocal = transform.InverseTransformPoint(destiPos);

                    gingerPad.gameObject.SetActive(true);
                    gingerAni.SetTrigger("jump");
                    gingerAni.transform.DOScale(gingerAniSize * 0.5f, 0.4f);
                    float gap = answerGroup.cellSize * 0.4f;// 100/250
                    gingerAni.transform.DOLocalJump(targetLocal + new Vector3(-gap, gap), 50, 1, 0.2f);

                }
                else
                {
                    gingerPad.gameObject.SetActive(false);
                    gingerAni.SetTrigger("jump");
                    gingerAni.transform.DOScale(gingerAniSize, 0.4f);
                    gingerAni.transform.DOMove(destiPos, 0.2f);
                }
            }
        }
    }

    /// <summary>
    /// Advances one bread. Stepping past the row's last cell sends it to another row. Otherwise the
    /// eaten bread is removed after a delay. For example, in a 3-cell row, steps 1 and 2 eat
    /// breads, and the step after the last bread leads to the jump.
    /// </summary>
    void StepGingerMan()
    {
        gingerInWordStep++;

        int lastStep = answer_rows[gingerWordInd].gos.Count - 1;
        if (gingerInWordStep > lastStep) // 0 based 
        {
            GingerJump(false);
            Singleton<SFXManager>.self.PlaySFX(SFXManager.SID25_gingerHop);
        }
        else
        {
            Singleton<SFXManager>.self.PlaySFX(SFXManager.SID24_gingerEat);

            StartCoroutine(StepGingerMan_Later());
        }
    }

    IEnumerator StepGingerMan_Later()
    {
        // The bread disappears 0.7 seconds later so the eat animation plays first. The row and
        // step are kept from now, as the ginger may step or jump again in the meantime.
        int row = gingerWordInd, step = gingerInWordStep;
        yield return new WaitForSeconds(0.7f);

        answer_rows[row].breads[step].gameObject.SetActive(false);
        OverallScript.self.ps_bread.transform.position = answer_rows[row].breads[step].transform.position;
        OverallScript.self.ps_bread.Play();

        int lastStep = answer_rows[row].gos.Count - 1;
        // After the last bread is eaten, stepping again pushes the ginger past the end, which
        // triggers its jump, unless it has left this row already.
        if (gingerWordInd == row && step == lastStep)
        {
            StepGingerMan();
            UpdateGingerMan();
        }
    }

    /// <summary>
    /// Returns true when the swipe is a hidden word, new or already found, and has already run that
    /// word's feedback and sound, so CheckCorrect skips its wrong-word handling. The word must be
    /// non-empty, have the length of some answer, and contain the special letter when one is
    /// active.
    /// </summary>
    public bool ExtraCheck()
    {
        // debug
        bool isAllHiddenWord = OverallScript.self.debug.allIsHinddenWord;

        string currentString = getCurrentString();
        if (currentString == string.Empty)
        {
            return false;
        }

        if (availableLength.Contains(currentString.Length) == false)
        {
            return false;
        }

        // check luck char reqruine
        if (specialLetterEnabled)
        {
            if (currentString.Contains(specialLetter + string.Empty) == false)
            {
                return false;
            }
        }





        // The debug flag makes any string that passes the checks above count as a hidden word.
        if (StaticData.self.extra_words.ContainsKey(currentString) || isAllHiddenWord)
        {
            // new
            if (OverallScript.self.profile.extra_words.Contains(currentString) == false)
            {
                ShowIngamePopup("You have found a hidden word!");
                tempLetters.DoCorrectNew_Hidden();
                lineDrawer.FadeLine(OverallScript.self.line_colors[3]);
                AfterLineUP_Correct();

                // DO extra stuff
                Singleton<SFXManager>.self.PlaySFX(SFXManager.SID30_hinddenWord);
                OverallScript.self.profile.extra_words.Add(currentString);
                // A new hidden word is recorded in the profile, its session counter rises, and the
                // game is saved at once, even on levels that are not the latest.
                OverallScript.self.profile.extra_sessionCount++;
                OverallScript.self.profile.SaveGame();
                extraWordButton.DoJump();
            }
            // repeated
            else
            {
                ShowIngamePopup("You have found this hidden word before!");
                tempLetters.DoCorrectSame();
                lineDrawer.FadeLine(OverallScript.self.line_colors[1]);
                AfterLineUP_Same();
                Singleton<SFXManager>.self.PlaySFX(SFXManager.SID7_repeated_word);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Builds the word from the Letter characters of the selected letters in swipe order. With no
    /// selection the result is empty.
    /// </summary>
    string getCurrentString()
    {
        StringBuilder sb = new StringBuilder(drag_session_inds.Count);
        for (int iii = 0; iii < drag_session_inds.Count; iii++)
        {
            sb.Append(letters[drag_session_inds[iii]].GetComponent<Letter>().letter);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Finds the level after the given one. It tries the next level in the same pack, then the
    /// first level of the next pack, then the first level of the next picker. If none exists, it
    /// returns false with all outputs set to 0.
    /// </summary>
    public static bool GetNextLevel(int cur_picker, int cur_pack, int cur_level,
        out int picker, out int pack, out int level)
    {
        SD_Level nex = StaticData.self.TryGetLevel(cur_picker, cur_pack, cur_level + 1);
        if (nex != null)
        {
            picker = cur_picker;
            pack = cur_pack;
            level = cur_level + 1;
            return true;
        }

        nex = StaticData.self.TryGetLevel(cur_picker, cur_pack + 1, 0);
        if (nex != null)
        {
            picker = cur_picker;
            pack = cur_pack + 1;
            level = 0;
            return true;
        }

        nex = StaticData.self.TryGetLevel(cur_picker + 1, 0, 0);
        if (nex != null)
        {
            picker = cur_picker + 1;
            pack = 0;
            level = 0;
            return true;
        }

        picker = 0;
        pack = 0;
        level = 0;
        return false;
    }
    bool BTF_FindWord()
    {
        // Candidates are the unsolved answers with unhinted letters left.
        List<int> candidates = new List<int>();
        for (int iii = 0; iii < sd_level.answers.Count; iii++)
        {
            if (ans_correctness[iii]) continue;
            if (answer_rows[iii].isAllHintted()) continue;

            candidates.Add(iii);
        }

        if (candidates.Count > 0)
        {
            butterflyWord = candidates[UnityEngine.Random.Range(0, candidates.Count)];
            butterfly_availableIndex.Clear();
            // The open positions are those from the row's hint count onward. For example, a
            // 5-letter row with 2 hints gives 2, 3 and 4.
            for (int iii = 0; iii < answer_rows[butterflyWord].txts.Count; iii++)
            {
                if (iii >= answer_rows[butterflyWord].hint_num)
                {
                    butterfly_availableIndex.Add(iii);
                }
            }
            return true;
        }
        else
        {
            // With no candidate, the butterfly flies back to the hint button and hides, and
            // butterflyWord becomes -1.
            StartCoroutine(ButterflyOff());
            butterflyWord = -1;
            return false;
        }
    }

    /// <summary>
    /// Reveals one random open position of the butterfly word, finding a new word first if there is
    /// none. When the word has no open positions left, its hint count is raised to its full length
    /// so BTF_FindWord skips it, and another word is chosen. Coins are charged only when costCoin
    /// is true, so the automatic first hint is free.
    /// </summary>
    void BTF_DoHint(bool costCoin)
    {
        if (butterflyWord < 0 || butterflyWord >= sd_level.answers.Count)
        {
            bool stillHasMore = BTF_FindWord();
            if (!stillHasMore) return;
        }

        if (butterfly_availableIndex.Count == 0)
        {
            answer_rows[butterflyWord].hint_num = answer_rows[butterflyWord].txts.Count;
            bool stillHasMore = BTF_FindWord();
            if (!stillHasMore) return;
        }

        int theRandom = UnityEngine.Random.Range(0, butterfly_availableIndex.Count);
        int ind = butterfly_availableIndex[theRandom];
        // The butterfly flies to the position it reveals.
        butterflyStep = ind;
        butterfly_availableIndex.Remove(ind);

        if (costCoin)
        {
            OverallScript.self.CostCoin(ConstData.Hint_Cost);
        }
        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID9_hint);
        // Saves before revealing, while the chosen position is already removed from the open list.
        SaveIngameProgress();
        BTF_Update();

        // The letter is revealed after 0.5 seconds, once the butterfly has flown there.
        answer_rows[butterflyWord].DoTargetedHint(ind, 0.5f);
    }

    void BTF_Update()
    {
        StartCoroutine(proc_BTF_Update());
    }

    /// <summary>
    /// Plays the fly animation and particles. After 0.08 seconds it jumps to 0.4 cell sizes toward
    /// the top-left of its target cell, then switches to the stay animation 0.5 seconds later.
    /// </summary>
    IEnumerator proc_BTF_Update()
    {
        ps_butterFly.Play();
        butterfly.GetComponent<Animator>().Play("fly");
        yield return new WaitForSeconds(0.08f);

        Vector3 base_pos = answer_rows[butterflyWord].gos[butterflyStep].transform.position;
        Vector3 targetLocal = transform.InverseTransformPoint(base_pos);
        float s = answerGroup.cellSize * 0.4f;
        butterfly.transform.DOLocalJump(targetLocal + new Vector3(-s, s), 50, 1, 0.4f);

        yield return new WaitForSeconds(0.5f);
        butterfly.GetComponent<Animator>().Play("stay");
        ps_butterFly.Stop();
    }

    /// <summary>
    /// Jumps back to the hint button over 0.5 seconds and is then deactivated.
    /// </summary>
    IEnumerator ButterflyOff()
    {
        butterfly.transform.DOJump(msp_btn_hint.transform.position, 1, 1, 0.5f);

        yield return new WaitForSeconds(0.5f);
        butterfly.SetActive(false);
    }
}
