/*
 * Acts as the scene's central controller. Start builds the static level data and the player
 * profile in a fixed order, then sets up ads, the two game modes and the UI, and applies debug
 * overrides. The static self field lets other classes reach this instance. Level flow runs from
 * StartGame, through CompleteLevel, which records progress, to OnLevelCompleteExit, which picks
 * the level-up popup, the group unlock animation or the next level. Coin changes and purchases
 * pass through here and ask the profile for a deferred save, and music crossfades between two
 * audio sources.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OverallScript : MonoBehaviour
{
    /// <summary>
    /// Assigned at the top of Start, so it is null until Start has run; StaticData.ParseLevelJson
    /// reads it during startup.
    /// </summary>
    public static OverallScript self;
    public UIScript uis;
    public MainGame mainGame;
    public GridGame gridGame;
    public AudioSource ass_musicA;
    public AudioSource ass_musicB;
    public StaticData sdata;
    public Profile profile;
    public IAPManager iap;
    public AdsManager ads;
    public DebugSetting debug;
    public BlackCover cover;
    public ParticleSystem ps_cele;
    public ParticleSystem ps_answer;
    public ParticleSystem ps_bottle;
    public ParticleSystem ps_bread;
    public ParticleSystem ps_cele2;
    public GameObject pb_fx_unlocked;
    public GameObject pb_fx_coin;
    public UniShare share;

    public bool isAmazon;


    /// <summary>
    /// Indices of the level being played, set by StartGame and read by CompleteLevel,
    /// DoStartNextLevel and OnLevelCompleteExit.
    /// </summary>
    [HideInInspector]
    public int cur_picker;
    [HideInInspector]
    public int cur_pack;
    [HideInInspector]
    public int cur_level;
    /// <summary>
    /// Static data for the profile's furthest completed level. It is null when comp_level is -1, as
    /// in a new profile, or when the indices fall past the end, because TryGetLevel returns null in
    /// both cases.
    /// </summary>
    [HideInInspector]
    public SD_Level comp_sdLevel;

    [HideInInspector]
    public bool mute_sound;
    [HideInInspector]
    public bool mute_music;

    public List<Color> letter_colors;
    public List<Color> line_colors;


    // Use this for initialization
    void Start()
    {
        // Must come before the StaticData parsing, because ParseLevelJson reads
        // OverallScript.self.debug.useTestJson.
        self = this;

        debug = GetComponent<DebugSetting>();
        if (debug != null)
        {
            debug.Init();
        }

        // Init sets StaticData.self and creates the collections that the three parse calls fill,
        // so it must run first.
        sdata = new StaticData();
        sdata.Init();
        sdata.ParseLevelJson();
        sdata.ParseExtraWord();
        sdata.ParseDailyLevels();

        // TryLoadGame_Merge can resolve a level through StaticData.self while migrating an old
        // save, so it has to follow the parsing above.
        profile = new Profile();
        profile.TryLoadGame_Merge();

        // Debug option that makes 20 random draws from the extra-word dictionary and adds each
        // word the profile lacks. Repeated draws are skipped, so fewer than 20 words may be added.
        if (debug.completeSomeHiddenWord)
        {
            var tmp_allKeys = new List<string>(StaticData.self.extra_words.Keys);
            for (int iii = 0; iii < 20; iii++)
            {
                // With int arguments Random.Range excludes the upper bound, so the index stays
                // inside tmp_allKeys.
                var tmp_ind = UnityEngine.Random.Range(0, StaticData.self.extra_words.Count);
                var tmp_word = tmp_allKeys[tmp_ind];
                if (!profile.extra_words.Contains(tmp_word))
                {
                    profile.extra_words.Add(tmp_word);
                    profile.extra_sessionCount++;
                }

            }
        }


        iap = new IAPManager();

        ads = new AdsManager();
        ads.Init();

        mainGame.Init();
        gridGame.Init();
        // The mute setters copy the loaded profile values into SFXManager.self and both music
        // sources, so they must follow the profile load.
        SetMuteSound(profile.mute_sound);
        SetMuteMusic(profile.mute_music);

        uis.Init();
        // This runs after the mute state was taken from the loaded profile, so that audio state
        // stays applied even though NewGame resets the profile's mute flags. comp_sdLevel below is
        // then computed from the reset indices.
        if (debug.forceNewProfile)
        {
            profile.NewGame();
        }

        if (debug.hintFree)
        {
            // Hint_Cost is static, so every hint is free for the rest of the run.
            ConstData.Hint_Cost = 0;
        }

        if (debug.hasNoAds)
        {
            profile.has_noAds = true;
        }

        // Computed after the debug reset, so it matches the final comp indices.
        comp_sdLevel = StaticData.self.TryGetLevel(profile.comp_picker, profile.comp_pack, profile.comp_level);

        share.callback += OnShareCallback;

        ads.HideBanner();
    }

    void OnShareCallback()
    {
        uis.ShowPopup(UIPopup.SHARE);
    }

    // Update is called once per frame
    void Update()
    {
        // ads and profile are plain objects with no frame loop of their own. Their per-frame work
        // runs from here, including the profile's deferred save.
        if (ads != null) ads.Update();
        if (profile != null) profile.Update();

        // On Android, Unity reports the hardware back button as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            uis.OnBackBtn();

        }
    }

    /// <summary>
    /// Unity passes false when the app resumes, so the ad call runs on return from the background,
    /// not on pause.
    /// </summary>
    void OnApplicationPause(bool value)
    {
        if (!value)
        {
            if (ads != null)
            {
                ads.ShowAppBackPic();

            }
        }
    }

    /// <summary>
    /// Records the chosen level, has MainGame prepare it, hides the level-group and main panels,
    /// swaps the bottom background and fades to music B.
    /// </summary>
    public void StartGame(int picker, int pack, int level)
    {
        cur_picker = picker;
        cur_pack = pack;
        cur_level = level;
        mainGame.PrepareForLevel(picker, pack, level);

        uis.panelLevelGroup.gameObject.SetActive(false);

        uis.panelMain.gameObject.SetActive(false);
        uis.bg_bottom_tittle.SetActive(false);
        uis.bg_bottom_play.SetActive(true);

        self.SwitchMusicB();
    }

    /// <summary>
    /// Starts the level after the profile's furthest completed one. If GetNextLevel reports none,
    /// the furthest completed level is played again.
    /// </summary>
    public void QuickStartLevel()
    {
        int tmp_picker, tmp_pack, tmp_level;
        bool hasNext = MainGame.GetNextLevel(profile.comp_picker, profile.comp_pack, profile.comp_level, out tmp_picker, out tmp_pack, out tmp_level);
        if (hasNext)
        {
            StartGame(tmp_picker, tmp_pack, tmp_level);
        }
        else
        {
            StartGame(profile.comp_picker, profile.comp_pack, profile.comp_level);
        }
    }

    /// <summary>
    /// Daily levels are read in groups of three, one group per day. The day count since dc_firstDay
    /// wraps around the number of groups. Example: 30 daily levels give 10 groups; 23 days after
    /// the first day with progress 1 gives 23 % 10 = 3, so offset = 3*3+1 = 10. A leftover of one
    /// or two levels past the last full group is never reached.
    /// </summary>
    public void ContinueDailyLevel()
    {
        // Three daily levels per day; once all three are done this does nothing.
        if (self.profile.inday_progess >= 3)
        {
            return;

        }
        var dateTimeSpan = self.profile.inday_date - self.profile.dc_firstDay;
        var wholeDay = (int)dateTimeSpan.TotalDays;
        var cycleCount = StaticData.self.daily_levels.Count / 3;
        // With fewer than three daily levels there is no full group, and returning here avoids a
        // modulo by zero.
        if (cycleCount <= 0)
        {
            return;
        }
        wholeDay = wholeDay % cycleCount;
        var offset = wholeDay * 3 + self.profile.inday_progess;
        // A negative day span gives a negative remainder, which makes the offset negative, and
        // this check rejects it.
        if (offset < 0 || offset >= StaticData.self.daily_levels.Count)
        {
            return;
        }
        print("USE LEVEL:" + offset);
        SD_DailyLevel level = StaticData.self.daily_levels[offset];
        uis.SwitchPanel(gridGame);
        gridGame.PrepareForDailyLevel(level, self.profile.inday_progess);

        uis.bg_bottom_tittle.SetActive(false);
        uis.bg_bottom_play.SetActive(true);
        self.SwitchMusicB();
    }

    /// <summary>
    /// isLatestLevel comes from the caller. Finishing the last level of a picker's last pack shows
    /// the level-up popup, and its close_action runs the group animation. Finishing the last level
    /// of another pack plays that animation at once. In both cases isLatestLevel must be true;
    /// otherwise play moves on to the next level.
    /// </summary>
    public void OnLevelCompleteExit(bool isLatestLevel)
    {
        var sdPack = StaticData.self.TryGetPack(cur_picker, cur_pack);
        var isLastLevel = cur_level == sdPack.levels.Count - 1;
        var sdPicker = StaticData.self.TryGetPicker(cur_picker);
        var isLastPack = cur_pack == sdPicker.packs.Count - 1;

        if (isLastPack && isLastLevel && isLatestLevel)
        {
            (uis.popups[(int)UIPopup.LEVEL_UP_PANEL] as PopupLevelUp).ShowLevelUp(cur_picker);
            (uis.popups[(int)UIPopup.LEVEL_UP_PANEL] as PopupLevelUp).close_action = StartLevelGroupCompleteAnimation;
        }
        else
        {
            if (isLastLevel && isLatestLevel)
            {

                StartLevelGroupCompleteAnimation();

            }
            else
            {
                // When the player has not rated yet, and the finished level is the first of a pack
                // in a picker above 0, the rate popup opens over the next level, which starts at
                // once. No ad is shown in this branch.
                if (!profile.rate_done && cur_level == 0 && cur_picker > 0)
                {
                    uis.ShowPopup(UIPopup.RATE);
                    DoStartNextLevel();
                }
                else
                {

                    // Ads are not shown in picker 0.
                    if (cur_picker >= 1)
                    {
                        ads.ShowPic();
                    }
                    DoStartNextLevel();
                }



            }
        }
    }

    /// <summary>
    /// Leaves gameplay for the level-group screen, rebuilds it, resets its view and plays the
    /// unlock animation for the level just finished.
    /// </summary>
    void StartLevelGroupCompleteAnimation()
    {
        mainGame.gameObject.SetActive(false);
        uis.panelLevelGroup.gameObject.SetActive(true);

        uis.panelLevelGroup.Render_LevelGroups();
        uis.panelLevelGroup.SwitchBackInstant();
        uis.panelLevelGroup.PlayCompleteUnlockAni(cur_picker, cur_pack, cur_level);
    }

    /// <summary>
    /// Like QuickStartLevel, but starts from the level just played. If there is no next level, the
    /// current level is replayed.
    /// </summary>
    public void DoStartNextLevel()
    {
        int tmp_picker, tmp_pack, tmp_level;
        bool hasNext = MainGame.GetNextLevel(cur_picker, cur_pack, cur_level, out tmp_picker, out tmp_pack, out tmp_level);
        if (hasNext)
        {
            StartGame(tmp_picker, tmp_pack, tmp_level);
        }
        else
        {
            StartGame(cur_picker, cur_pack, cur_level);
        }
    }

    /// <summary>
    /// Packs each position into one number, picker*10000 + pack*100 + level, so picker 1, pack 2,
    /// level 5 gives 10205. The ordering holds only while pack and level stay below 100. A new
    /// profile has comp_level -1, so its value is -1 and level 0/0/0 (value 0) counts as new.
    /// Returns true and grants rewards only the first time a level beyond the furthest completed
    /// one is finished.
    /// </summary>
    public bool CompleteLevel()
    {
        int curVal = cur_picker * 10000 + cur_pack * 100 + cur_level;
        int compVal = profile.comp_picker * 10000 + profile.comp_pack * 100 + profile.comp_level;

        if (curVal > compVal)
        {
            profile.comp_picker = cur_picker;
            profile.comp_pack = cur_pack;
            profile.comp_level = cur_level;
            comp_sdLevel = StaticData.self.TryGetLevel(profile.comp_picker, profile.comp_pack, profile.comp_level);

            print("CompleteLevel NEW" + cur_picker + " - " + cur_pack + " - " + cur_level);

            var tmp_coinPrize = ConstData.Get_Level_RewardCoin(cur_level);
            var tmp_xpPrize = ConstData.Get_Level_RewardCoin(cur_level);
            profile.coins += tmp_coinPrize;
            profile.xp += tmp_xpPrize;
            // Only schedules the write, which Profile.Update performs later.
            profile.SaveGame();

            return true;
        }
        else
        {
            print("CompleteLevel OLD" + cur_picker + " - " + cur_pack + " - " + cur_level);

            return false;
        }
    }

    public void FaceBook_login()
    {
    }

    /// <summary>
    /// Ignores zero or negative amounts. Passing false for updateCoins skips the UI refresh,
    /// leaving it to the caller.
    /// </summary>
    public void AddCoin(int diff, bool updateCoins = true)
    {
        if (diff <= 0) { return; }
        profile.coins += diff;
        if (updateCoins) uis.UpdateCoins();
        profile.SaveGame();
    }

    /// <summary>
    /// Subtracts without checking the balance, so callers must check it first. Amounts of zero or
    /// less are ignored.
    /// </summary>
    public void CostCoin(int diff)
    {
        if (diff <= 0) { return; }
        profile.coins -= diff;
        uis.UpdateCoins();
        profile.SaveGame();
    }

    public void BuyNoAds()
    {
        profile.has_noAds = true;
        profile.SaveGame();
    }

    public void SetMuteSound(bool value)
    {
        mute_sound = value;
        SFXManager.self.mute = value;
        profile.mute_sound = value;

    }
    /// <summary>
    /// Disables the audio sources themselves rather than changing their volume, so the crossfade
    /// methods keep working on volume unchanged.
    /// </summary>
    public void SetMuteMusic(bool value)
    {
        mute_music = value;
        ass_musicA.enabled = !value;
        ass_musicB.enabled = !value;
        profile.mute_music = value;
    }

    public void SwitchMusicA()
    {
        // Killing the running tweens on both sources first stops an earlier crossfade from
        // fighting this one. The incoming track fades up over 3 seconds while the outgoing one
        // fades out over 1 second.
        ass_musicA.DOKill();
        ass_musicB.DOKill();
        ass_musicA.DOFade(1f, 3f);
        ass_musicB.DOFade(0f, 1f);
    }
    public void SwitchMusicB()
    {
        ass_musicA.DOKill();
        ass_musicB.DOKill();
        ass_musicB.DOFade(1f, 3f);
        ass_musicA.DOFade(0f, 1f);
    }

    /// <summary>
    /// Creates a copy of go under parent, centred with unit scale, and destroys it after time
    /// seconds. The returned reference is only usable until then.
    /// </summary>
    public GameObject GenFX_FX1(GameObject go, Transform parent, float time)
    {
        var tmp_go = GameObject.Instantiate(go, parent);
        tmp_go.transform.localScale = Vector3.one;
        // Vector2.zero converts implicitly to a zero Vector3, so z is reset too.
        tmp_go.transform.localPosition = Vector2.zero;
        if (tmp_go.GetComponent<Animator>() != null)
        {
            tmp_go.GetComponent<Animator>().Play(0);
        }
        Destroy(tmp_go, time);
        return tmp_go;
    }

    /// <summary>
    /// Positions the copy by world position, so startPos is in world space even though the copy is
    /// parented under the UI.
    /// </summary>
    public void DoCoinFX(Vector3 startPos, int count)
    {
        var tmp_go = Instantiate(pb_fx_coin, uis.transform);
        tmp_go.SetActive(true);
        tmp_go.transform.localScale = Vector3.one;
        tmp_go.transform.position = startPos;
        tmp_go.GetComponent<FX_FlyCoin>().Fly(count);
    }

    public void RecoverPurchase()
    {
        iap.RecoverPurchase();


    }
}
