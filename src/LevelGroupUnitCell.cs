/*
 * Renders one pack entry in a picker group and routes its button. RenderPack compares the latest
 * completed global level index with the pack's first and last global indices. From that it shows
 * the pack as completed, locked or unlocked, and records the lock state that OpenLevelPack checks
 * when the button is pressed. Ani_Complete pops in the completion mark, and Ani_Unlock plays an
 * unlock effect before moving the shared globalSelector onto this cell.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelGroupUnitCell : MonoBehaviour {

    int picker_ind;

    int pack_ind;
    public Text txt_packName;
    public Text txt_count;


    public Button btn_go;
	public Image img_complete;
	public Image img_lock;
	public Image img_go;

    public Image globalSelector;

    bool locked;


	public void RenderPack(int picker_ind_, int pack_ind_, SD_Pack sd_pack) {


        int firstIndex = sd_pack.levels[0].globalInd;
        int lastIndex = sd_pack.levels[sd_pack.levels.Count-1].globalInd;

        int latestGlobalId = -1;
        if (OverallScript.self.comp_sdLevel != null) {
            latestGlobalId = OverallScript.self.comp_sdLevel.globalInd;
        }

        // Example for a pack of levels 10 to 19: progress 19 or more means completed, 8 or less
        // means locked, and 9 to 18 means unlocked. So a pack opens once the level just before its
        // first is done. Assumes the pack has at least one level.
        if (latestGlobalId >= lastIndex) {
            RenderAsCompleted();
            locked = false;
        } else if (latestGlobalId < (firstIndex - 1)) {
            RenderAsLocked();
            locked = true;
        } else {
            RenderAsUnlocked();
            locked = false;
        }





        picker_ind = picker_ind_;
        pack_ind = pack_ind_;

        txt_packName.text = sd_pack.name + " " + sd_pack.pack_suffix;
        txt_count.text = sd_pack.levels.Count + " levels";

        // Clearing listeners before adding keeps repeated renders down to one handler per click.
        btn_go.onClick.RemoveAllListeners();
        btn_go.onClick.AddListener(() => {

            OpenLevelPack();
        });

    }

    public void RenderAsLocked() {
        img_complete.enabled = false;
        img_lock.enabled = true;
        img_go.enabled = false;
    }

    public void RenderAsUnlocked() {
        img_complete.enabled = false;
        img_lock.enabled = false;
        img_go.enabled = true;

        // globalSelector is shared by all cells, so whichever unlocked cell renders last holds it.
        globalSelector.transform.position = this.transform.position;
        globalSelector.gameObject.SetActive(true);
    }

    public void RenderAsCompleted() {
        img_complete.enabled = true;
        img_lock.enabled = false;
        img_go.enabled = false;
    }

    public void OpenLevelPack() {



        // The debug flag skips the lock check entirely.
        if (OverallScript.self.debug.canStartAnyLevel) {
            OverallScript.self.uis.OpenLevelPack(picker_ind, pack_ind);
            return;
        }

        if (locked) {
            OverallScript.self.uis.ShowInfo("You need to complete previous level!");
            
        } else {
            OverallScript.self.uis.OpenLevelPack(picker_ind, pack_ind);
        }
    }

    public void Ani_Complete() {
        
        img_complete.enabled = true;

        img_complete.transform.DOScale(3, 0);
        img_complete.transform.DOScale(1, 1).SetEase(Ease.OutBounce);
        img_go.enabled = false;


        


    }

    public void Ani_Unlock()
    {
        StartCoroutine(Pro_Unlock());
    }

    IEnumerator Pro_Unlock()
    {
        img_go.enabled = false;
        img_lock.enabled = false;


        // Both icons stay hidden while the unlock effect plays on the lock's transform. After 1.8
        // s the go icon returns and the selector glides to this cell over 0.5 s.
        OverallScript.self.GenFX_FX1(OverallScript.self.pb_fx_unlocked, img_lock.transform, 2.1f);

        yield return new WaitForSeconds(1.8f);
        img_go.enabled = true;
        img_lock.enabled = false;

        globalSelector.gameObject.SetActive(true);
        globalSelector.transform.DOMove(this.transform.position, 0.5f).SetEase(Ease.OutCirc);
    }
}
