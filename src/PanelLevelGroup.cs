/*
 * Runs the pack picker screen and the level list beside it. Init hides the templates, creates the
 * level list and lays the two scroll views side by side; Init_LevelGroups then builds one
 * LevelGroupUnit per picker in StaticData, and that list index is the picker index ScrollToPos and
 * PickerAnimation look up. ReGen_LevelUnits rebuilds the level cells for a chosen pack, and
 * SwitchToLevels and SwitchBack slide both views horizontally by w. PlayCompleteUnlockAni blocks
 * input with cover while it plays the sticker, badge and unlock animations for a finished pack in
 * a fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class PanelLevelGroup : PanelBase {

    //-----------Pickers---------- 
    public GameObject tp_pickerUnit;
    public GameObject tp_levelGroupCell;
    List<LevelGroupUnit> list_pickerUnits;
    public RectTransform container_pickers;
    public GameObject selector;     // Show current pack but trans/scale, instead of finding it
    public GameObject cover;        // Prevent clicking

    public Text txt_top;



    // -------- Levels// ----------
    public Text txt_pack_name;        // Shows Packs' name on level page, in top-left corner.
    public Image img_packBorder;
    public Image img_packArrow;


    public GameObject tp_levelUnit;
    public RectTransform container_levels;
    List<LevelSelectUnit> levelUnits;

    public bool showingLevelSelect = false;

    public ScrollRect sc_pickers;
    public ScrollRect sc_levels;

    float w;    // the width of Copy panel in unit later expended to screen size

    // --------- Pickers --------


    public void Init() {
        // Templates stay hidden; the visible units are clones, each activated after instantiation.
        tp_pickerUnit.gameObject.SetActive(false);
        tp_levelUnit.gameObject.SetActive(false);
        tp_levelGroupCell.gameObject.SetActive(false);
        // Until this list exists, CleanUp and ReGen_LevelUnits return at once, so Init has to run
        // first.
        levelUnits = new List<LevelSelectUnit>();

        selector.SetActive(false);

        SetUpScrolls();
    }

    public void Init_LevelGroups()
    {
        list_pickerUnits = new List<LevelGroupUnit>();
        for (int i = 0; i < StaticData.self.pickers.Count; i++) {
            GameObject go = GameObject.Instantiate(tp_pickerUnit, container_pickers);
            go.SetActive(true);
            LevelGroupUnit lgu = go.GetComponent<LevelGroupUnit>();
            lgu.InitPicker(i, StaticData.self.pickers[i]);
            list_pickerUnits.Add(lgu);
        }
        // Moves the selector to the last sibling of its parent so it is drawn above the units
        // instantiated before it.
        selector.transform.SetSiblingIndex(selector.transform.parent.childCount - 1);
    }

    public void Render_LevelGroups()
    {
        // Indexes list_pickerUnits by the picker count, so Init_LevelGroups must have run on the
        // same StaticData.
        for (int i = 0; i < StaticData.self.pickers.Count; i++) {
            list_pickerUnits[i].RenderPicker();
        }
    }


    public override void Show()
    {
        base.gameObject.SetActive(true);
        // Resets to the picker view without animation each time the panel opens.
        SwitchBackInstant();

        StartCoroutine(ScrollToPos());              // When open, scroll to target pos
    }

    public IEnumerator ScrollToPos(int targetPicker=-1, float time=0.5f)
    {
        yield return new WaitForSeconds(0.1f);
        // Decide target picker
        if (targetPicker == -1) {
            int tp, tk, tl;
            Profile prof = OverallScript.self.profile;
            // With a next level, scroll to its picker; otherwise fall back to the last picker.
            bool comple = MainGame.GetNextLevel(prof.comp_picker, prof.comp_pack, prof.comp_level, out tp, out tk, out tl);
            if (comple) {
                targetPicker = tp;
            } else {
                targetPicker = list_pickerUnits.Count - 1;
            }
        }

        // Scroll the pickers scroll-view
        if (list_pickerUnits.Count > targetPicker) {

            LevelGroupUnit lgu = list_pickerUnits[targetPicker];
            RectTransform rt = lgu.GetComponent<RectTransform>();

            // Example: content 3000 high in a 1000 viewport gives pad 2000; a 200-high unit at y
            // -900 gives pos 900-100-100=700, so val = 1-700/2000 = 0.65, where 1 is the top.
            var pad = sc_pickers.content.GetComponent<RectTransform>().rect.height - sc_pickers.viewport.rect.height;   // Padding in container
            var pos = -lgu.transform.localPosition.y - rt.rect.height * 0.5f - 100;     // Center point of target + margin for unit in center
            var val = 1 - (pos / pad);  // Normalized int in sc, [0,1]
            // Units near either end would give values outside [0,1], so the result is clamped.
            val = Mathf.Clamp01(val);

            sc_pickers.DOVerticalNormalizedPos(val, time);
        }
    }



    // ------------ Levels ---------------

    private void CleanUp()
    {
        if (levelUnits == null) return;
        foreach (var unit in levelUnits) {
            Destroy(unit.gameObject);
        }
        levelUnits.Clear();
    }

    public void ReGen_LevelUnits(int pickerInd, int packInd)
    {
        if (levelUnits == null) return;
        CleanUp();

        // An unknown pack leaves the level list empty, since CleanUp has already run.
        SD_Pack pack = StaticData.self.TryGetPack(pickerInd, packInd);
        if (pack == null) {
            return;
        }

        SD_Picker picker = StaticData.self.TryGetPicker(pickerInd);

        txt_pack_name.text = pack.name+" "+pack.pack_suffix;
        // The picker's hex colour tints the border, arrow and pack name together.
        Color color = ColorTools.HexToColor(picker.color);
        img_packBorder.color = color;
        img_packArrow.color = color;
        txt_pack_name.color = color;


        for (int i = 0; i < pack.levels.Count; i++) {
            GameObject go = GameObject.Instantiate(tp_levelUnit, container_levels);
            go.SetActive(true);
            LevelSelectUnit unit = go.GetComponent<LevelSelectUnit>();
            // Each cell renders itself from the picker, pack and level indices.
            unit.RenderLevel(pickerInd, packInd, i);
            levelUnits.Add(unit);
        }
    }

    public void SetUpScrolls()
    {
        // Scales 1920 by the screen's width-to-height ratio; a 1080x1920 screen gives 1080. The
        // levels view is parked w to the right and slides in from there.
        w = 1920f * Screen.width / Screen.height;
        sc_pickers.transform.DOLocalMoveX(0, 0);
        sc_levels.transform.DOLocalMoveX(w, 0);
        print("Screen.width" + w);


        txt_top.text = "Packs";
    }

    public void SwitchToLevels()
    {
        // Both views move by w together over 0.5 s, so the levels view takes the pickers' place.
        sc_pickers.transform.DOLocalMoveX(-w, 0.5f);
        sc_levels.transform.DOLocalMoveX(0, 0.5f);
        showingLevelSelect = true;

        txt_top.text = "Levels";
    }

    public void SwitchBack()
    {
        sc_pickers.transform.DOLocalMoveX(0, 0.5f);
        sc_levels.transform.DOLocalMoveX(w, 0.5f);
        showingLevelSelect = false;

        txt_top.text = "Packs";
    }
    /// <summary>
    /// Zero-length tweens put both views straight into their resting positions.
    /// </summary>
    public void SwitchBackInstant()
    {
        sc_pickers.transform.DOLocalMoveX(0, 0);
        sc_levels.transform.DOLocalMoveX(w, 0);
        showingLevelSelect = false;

        txt_top.text = "Packs";
    }


    public void LockUI()
    {
    }

    public void PlayCompleteUnlockAni(int comp_picker, int comp_pack, int comp_level)
    {
        StartCoroutine(PickerAnimation(comp_picker, comp_pack, comp_level));
    }

    IEnumerator PickerAnimation(int comp_picker, int comp_pack, int comp_level)
    {
        SD_Picker sd_picker = StaticData.self.TryGetPicker(comp_picker);
        // These two flags pick the branch below: the next pack in the same picker, the first pack
        // of the next picker, or neither after the last pack of the last picker.
        bool isTheLastPackOfPicker = comp_pack == sd_picker.packs.Count - 1;
        bool isLastPicker = comp_picker == StaticData.self.pickers.Count - 1;

        print("isTheLastPackOfPicker"+ isTheLastPackOfPicker);
        print("isLastPicker" + isLastPicker);

        // Blocks clicks until the whole sequence ends. Example timings: a middle pack takes
        // 0.5+1+2.5+0.3 = 4.3 s, the last pack of a non-final picker 0.5+1+3+1+2.5+0.3 = 8.3 s.
        cover.SetActive(true);


        // Render current as unlocked
        list_pickerUnits[comp_picker].packs[comp_pack].RenderAsUnlocked();
        // Render current picker as normal
        if (isTheLastPackOfPicker) { list_pickerUnits[comp_picker].RenderAsNormal(); }
        // Render next as locked
        if (!isTheLastPackOfPicker) { list_pickerUnits[comp_picker].packs[comp_pack + 1].RenderAsLocked(); }

        // Render next as locked
        if (isTheLastPackOfPicker && !isLastPicker) { list_pickerUnits[comp_picker + 1].packs[0].RenderAsLocked(); }


        // -----   Play animation  --------

        // Move scroll back
        StartCoroutine(ScrollToPos(comp_picker, 0.5f));
        // ScrollToPos runs alongside and waits its own 0.1 s before tweening.
        yield return new WaitForSeconds(0.5f);

        // Stick sticker
        list_pickerUnits[comp_picker].packs[comp_pack].Ani_Complete();
        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID16_stick); //SFX:Sticker
        yield return new WaitForSeconds(1f);


        // Complete medal
        if (isTheLastPackOfPicker) {
            list_pickerUnits[comp_picker].Ani_Complete();
            Singleton<SFXManager>.self.PlaySFX(SFXManager.SID17_badge); //SFX:Badge
            yield return new WaitForSeconds(3f);
        }

        // Unlock next pack
        if (!isTheLastPackOfPicker) {
            list_pickerUnits[comp_picker].packs[comp_pack + 1].Ani_Unlock();
            Singleton<SFXManager>.self.PlaySFX(SFXManager.SID18_unloadPack); //SFX:Unlock
            yield return new WaitForSeconds(2.5f);
        }

        // Unlock next picker
        if (isTheLastPackOfPicker && !isLastPicker) {
            print("MOVEING DOEN!");
            // Scrolls to the next picker first so its first pack is on screen when it unlocks.
            StartCoroutine(ScrollToPos(comp_picker+1, 0.5f));
            yield return new WaitForSeconds(1f);

            list_pickerUnits[comp_picker + 1].packs[0].Ani_Unlock();
            Singleton<SFXManager>.self.PlaySFX(SFXManager.SID18_unloadPack); //SFX:Unlock
            yield return new WaitForSeconds(2.5f);
        }
        

        // ----------------    Play Anim  -------------
        yield return new WaitForSeconds(0.3f);

        cover.SetActive(false);
    }

}
