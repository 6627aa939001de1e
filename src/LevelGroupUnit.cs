/*
 * Displays one picker group of packs. InitPicker stores the picker data and clones one cell per
 * pack into the container. RenderPicker needs InitPicker first: it colors the header from the
 * picker's hex color, shows the completion mark once progress reaches the picker's last level, and
 * has each cell render its pack. Progress is the globalInd of OverallScript's completed level, or
 * -1 when there is none. Ani_Complete scales the completion mark in, then shows a spinning light
 * that fades out.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelGroupUnit : MonoBehaviour {

    public GameObject tp_unitCell;

    

    public Text txt_pickerName;

    public Image img_complete;

    public RectTransform container;

    public Image img_arrow;

    public Image img_borderLine;

    public Image img_breadicon;

    public Image img_light;

    public List<LevelGroupUnitCell> packs;

    SD_Picker sd_picker;

    int picker_ind;

	/// <summary>
	/// Cells are appended to container without clearing it, while the packs list is rebuilt, so the
	/// list holds only the cells made by this call.
	/// </summary>
	public void InitPicker(int picker_ind_, SD_Picker sd_picker_) {
        picker_ind = picker_ind_;
        sd_picker = sd_picker_;


        packs = new List<LevelGroupUnitCell>();

        for (int i = 0; i < sd_picker.packs.Count; i++) {
            GameObject go = Instantiate(tp_unitCell, container);
            go.SetActive(true);
            LevelGroupUnitCell cell = go.GetComponent<LevelGroupUnitCell>();
            packs.Add(cell);
        }



        txt_pickerName.text = sd_picker.name;

    }

    public void RenderPicker() {

        // Assumes the picker has at least one pack and that its first and last packs each have at
        // least one level.
        int firstIndex = sd_picker.packs[0].levels[0].globalInd;
        int totalPacks = sd_picker.packs.Count;
        int endLevels = sd_picker.packs[totalPacks - 1].levels.Count;
        int lastIndex= sd_picker.packs[totalPacks-1].levels[endLevels-1].globalInd;

        Color col = ColorTools.HexToColor(sd_picker.color);

        img_arrow.color = col;
        img_borderLine.color = col;
        txt_pickerName.color = col;


        int latestGlobalId = -1;
        if(OverallScript.self.comp_sdLevel!=null) {
            latestGlobalId = OverallScript.self.comp_sdLevel.globalInd;
        }



        // Example with lastIndex 29: progress 29 or more shows the mark. Lower progress, including
        // -1, hides it, since both remaining branches disable it.
        if (latestGlobalId >= lastIndex) {
            img_complete.enabled = true;
        } else if (latestGlobalId < (firstIndex - 1)) {
            img_complete.enabled = false;
        } else {
            img_complete.enabled = false;
        }


        for (int i = 0; i < packs.Count; i++) {

            packs[i].RenderPack(picker_ind, i, sd_picker.packs[i]);

        }

        // The sprite path comes from the picker index, so index 2 loads ImgBreads/icon2.
        // SetNativeSize then resizes the image to that sprite.
        img_breadicon.sprite = Resources.Load<Sprite>("ImgBreads/icon" + picker_ind);
        img_breadicon.SetNativeSize();
    }

    public void RenderAsNormal() {
        img_complete.enabled = false;

    }

    public void Ani_Complete()
    {
        StartCoroutine(Proc_Complete());

    }

    IEnumerator Proc_Complete()
    {
        img_complete.enabled = true;

        img_complete.transform.DOScale(3, 0);
        img_complete.transform.DOScale(1, 1).SetEase(Ease.OutSine);

        yield return new WaitForSeconds(0.5f);

        img_light.gameObject.SetActive(true);

        // The light turns a full 360 degrees around Y over 3 seconds. Its fade starts after 2
        // seconds and lasts 1, so both end as the 3-second wait below finishes.
        img_light.transform.DORotate(new Vector3(0, 360, 0), 3f, RotateMode.FastBeyond360);
        img_light.DOFade(0, 1).SetDelay(2);
        

        yield return new WaitForSeconds(3);

        img_light.gameObject.SetActive(false);
    }


    

}
