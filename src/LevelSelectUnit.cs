/*
 * Renders one level button in a pack's level list. RenderLevel stores the indices, looks up the
 * level, and picks a state from the latest completed global index. Completed levels show a cross
 * and their letters, locked levels show a lock, and the next playable level shows its letters with
 * its animator left running. The play button shows a message when locked; otherwise it starts the
 * level through OverallScript's cover transition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectUnit:MonoBehaviour {

    [HideInInspector]
    public int picker_ind, pack_ind, level_ind;

    public Text txt_title;

    public Button btn_play;

    public Image img_cross;
    public Image img_lock;

    public Text tp_tinyLetter;
    public RectTransform tiny_container;

    bool locked;

    Animator ani;
    public void RenderLevel(int picker_, int pack_, int level_) {
        picker_ind = picker_;
        pack_ind = pack_;
        level_ind = level_;
        locked = false;

        ani = GetComponent<Animator>();
        // On a null lookup the method returns before setting the title or button, so earlier
        // listeners remain and locked stays reset to false.
        SD_Level level = StaticData.self.TryGetLevel(picker_, pack_, level_);
        if(level == null) {
            return;
        }


        int latestGlobalId = -1;
        if (OverallScript.self.comp_sdLevel != null) {
                latestGlobalId = OverallScript.self.comp_sdLevel.globalInd;
        }
        txt_title.text = "Level " + (level_ + 1);

            // Example for a level with globalInd 5: progress 5 or more means completed, 3 or less
            // means locked, and exactly 4 makes it the next playable level.
            if (latestGlobalId >= level.globalInd) {

                img_lock.enabled = false;
                img_cross.enabled = true;

                GenLetter(level);
                ani.Stop();
            } else if (latestGlobalId < (level.globalInd - 1)) {
                img_lock.enabled = true;
                img_cross.enabled = false;

                ani.Stop();
                locked = true;
            } else {
                GenLetter(level);

                img_lock.enabled = false;
                img_cross.enabled = false;


            }


        btn_play.onClick.RemoveAllListeners();
        // The lambda captures the parameters picker_, pack_ and level_, but reads the locked field
        // at click time.
        btn_play.onClick.AddListener(() => {
            if(OverallScript.self.debug.canStartAnyLevel) {
                OverallScript.self.StartGame(picker_, pack_, level_);
                return;
            }

            

            if (locked) {
                OverallScript.self.uis.ShowInfo("Complete previous level first.");
                


            } else {

                // StartGame is handed to the cover as its action and reads the stored index
                // fields.
                OverallScript.self.cover.action = StartGame;
                OverallScript.self.cover.Show();


            }
        });
    }

    void StartGame() {
            OverallScript.self.StartGame(picker_ind, pack_ind, level_ind);
    }

    public void GenLetter(SD_Level level) {
        float radius = 60f;
        
            // Letters are spread around a circle of radius 60 starting from a random angle between
            // 0 and 180 degrees. Each call instantiates new letters into tiny_container.
            Vector2[] arr = MainGame.CalculateCirclePositions(level.all_letters.Length, radius, UnityEngine.Random.Range(0f, 180f));
            for (int i = 0; i < level.all_letters.Length; i++) {
                
                GameObject go = Instantiate<GameObject>(tp_tinyLetter.gameObject, tiny_container,false);
                go.SetActive(true);
                Text txt = go.GetComponent<Text>();
                txt.text = level.all_letters[i] + "";
                go.transform.localPosition = arr[i];

                // Each letter gets a slight random tilt of up to 5 degrees either way.
                go.transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(-5f, 5f), Vector3.forward);
            
        }

        
    }
}
