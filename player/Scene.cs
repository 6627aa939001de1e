/*
 * Builds in code the object tree that the game scripts expect, then lets the engine start it.
 * Build resets the engine and global flags, Make creates the "Game" and "UI" roots and wires the
 * panels and popups by hand, and the --set values are applied before Engine.Live runs. Make
 * depends on call order: uis must exist before any button that targets it, and AutoFill runs after
 * all the hand wiring so it only fills references still null. Buttons are named after the method
 * they call, which is the name Player's click command matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Builds in code the objects a Unity scene would load: the shared objects, the panels, the 19
/// popups in UIPopup order, the templates, and the buttons wired as persistent calls named after
/// the method they call. Every other Component or GameObject field of a script is given a new
/// child named after the field, as the Inspector's references would be.
/// </summary>
public class Scene
{
    /// <summary>
    /// The two top-level objects, "Game" and "UI"; AutoFill walks both.
    /// </summary>
    public GameObject root, ui;
    public OverallScript overall;
    public UIScript uis;

    /// <summary>Builds the scene, applies --set values, then activates it (Awake, OnEnable).</summary>
    public static Scene Build(string prefsFile, IEnumerable<string> sets = null, bool editor = false)
    {
        // Clears the engine before anything is created, so objects from an earlier Build are not
        // found by Engine.All.
        Engine.Reset();
        PlayerPrefs.Load(prefsFile);
        Application.isEditor = editor;
        // Fixed ad and store state: no banner showing, a rewarded ad always available, and
        // paysForTests off.
        Heyzap.HZBannerAd.showing = false;
        Heyzap.HZIncentivizedAd.hasAd = true;
        UnityEngine.Purchasing.StandInStore.paysForTests = false;
        var s = new Scene();
        s.Make();
        // Applied after Make so the components exist for lookup, and before Engine.Live so the
        // values are in place when the scripts wake.
        foreach (var set in sets ?? new string[0]) s.Set(set);
        Engine.Live();
        return s;
    }

    static GameObject Obj(Transform parent, string name)
    {
        var g = new GameObject(name);
        // Passing false keeps local values instead of preserving the world position under the new
        // parent.
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    static T Add<T>(Transform parent, string name) where T : Component
    {
        var g = Obj(parent, name);
        // Reuses a T that the new object already carries instead of adding a second one.
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    static RectTransform Sized(RectTransform rt, float w, float h)
    {
        // Gives the rect a size for code that measures it; returns rt so it can be used in a
        // chain.
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>A button named after the method it calls, with more calls after it.</summary>
    static Button Btn(Transform parent, UnityEngine.Object target, string method, params (UnityEngine.Object, string)[] more)
    {
        // The Image is added first so the button has a graphic, and the object's name is the
        // method name that click matches.
        var b = Add<Image>(parent, method).gameObject.AddComponent<Button>();
        // Persistent listeners sit in onClick like Inspector-wired calls; the extra calls run
        // after the main one, such as a popup's Hide after its action.
        b.onClick.AddPersistentListener(target, method);
        foreach (var m in more) b.onClick.AddPersistentListener(m.Item1, m.Item2);
        return b;
    }

    static Text Label(Transform parent, string name, string text)
    {
        var t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    void Make()
    {
        root = Obj(null, "Game");
        overall = root.AddComponent<OverallScript>();
        root.AddComponent<DebugSetting>();
        root.AddComponent<AnalyticManager>();
        var sfx = root.AddComponent<SFXManager>();
        overall.share = root.AddComponent<UniShare>();
        var shareText = root.AddComponent<UniShareHelper>();
        overall.ass_musicA = root.AddComponent<AudioSource>();
        overall.ass_musicB = root.AddComponent<AudioSource>();
        // One clip per public static int field of SFXManager, ordered by value and named after the
        // field; with values 0, 1, 2 and so on, clip i is the one named after the constant equal
        // to i.
        sfx.acs = typeof(SFXManager).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.FieldType == typeof(int)).OrderBy(f => (int)f.GetValue(null))
            .Select(f => new AudioClip { name = f.Name }).ToList();
        // Five colors from blue to red: i = 0 gives (0, 0.5, 1), i = 2 gives (0.5, 0.5, 0.5) and i
        // = 4 gives (1, 0.5, 0).
        overall.letter_colors = Enumerable.Range(0, 5).Select(i => new Color(i / 4f, 0.5f, 1 - i / 4f)).ToList();
        // A separate list holding the same colors, so changing one list leaves the other alone.
        overall.line_colors = overall.letter_colors.ToList();

        ui = Obj(null, "UI");
        // uis must be set before the panels below, because their buttons pass it as the call
        // target.
        uis = overall.uis = ui.AddComponent<UIScript>();
        // MakeMain also needs overall.share, which was set above.
        uis.panelMain = MakeMain(shareText);
        uis.panelLevelGroup = MakeLevelGroup();
        uis.panelDaily = MakeDaily();
        uis.panelGameMain = overall.mainGame = MakeMainGame();
        uis.panelGameGrid = overall.gridGame = MakeGridGame();
        uis.txt_coin = Add<Text>(ui.transform, "txt_coin");
        var popupLayer = Obj(ui.transform, "popups").transform;
        uis.popup_group_cover = Add<Image>(popupLayer, "popup_group_cover");
        // Starts with the popup cover disabled.
        uis.popup_group_cover.enabled = false;
        // The popups sit under their own "popups" child, after the panels in hierarchy order.
        uis.popups = MakePopups(popupLayer);
        // Created active; Player treats it as blocking input for as long as it stays active.
        uis.img_fakeLoad = Add<Image>(ui.transform, "img_fakeLoad");

        // Coin effect object aimed at the coin counter's transform and kept inactive; the unlock
        // effect below is kept inactive as well.
        var coin = Add<FX_FlyCoin>(root.transform, "pb_fx_coin");
        coin.tf = uis.txt_coin.transform;
        coin.gameObject.SetActive(false);
        overall.pb_fx_coin = coin.gameObject;
        overall.pb_fx_unlocked = Add<Animator>(root.transform, "pb_fx_unlocked").gameObject;
        overall.pb_fx_unlocked.SetActive(false);

        // Runs after all the hand wiring so only fields still null get new children.
        foreach (var g in new[] { root, ui }) AutoFill(g);
        // overall.cover is not set above, so this relies on AutoFill having filled it; hiding it
        // keeps Player's cover check from blocking input.
        overall.cover.gameObject.SetActive(false);
        // img_light is also not set above and comes from AutoFill; it starts hidden.
        uis.panelLevelGroup.tp_pickerUnit.GetComponent<LevelGroupUnit>().img_light.gameObject.SetActive(false);
        // Runs last so that every MulSp, including those AutoFill made, gets eight sprites named
        // sprite0 to sprite7.
        foreach (var m in Engine.All().SelectMany(g => g.GetComponents<MulSp>()))
            m.sprites = Enumerable.Range(0, 8).Select(i => new Sprite { name = "sprite" + i }).ToList();
    }

    PanelMain MakeMain(UniShareHelper shareText)
    {
        var p = Add<PanelMain>(ui.transform, "panelMain");
        foreach (var m in new[] { "OnBtn_ContinuePlay", "OnBtn_ToLevelGroup", "OnBtn_DailyPanel", "OnBtn_Shop", "OnBtn_Setting", "OnBtn_DailyBonus" })
            Btn(p.transform, uis, m).gameObject.AddComponent<BtnEffect>();
        var share = Add<Image>(p.transform, "Share").gameObject.AddComponent<Button>();
        // Built by hand rather than with Btn because the call passes shareText.Android as its
        // argument.
        share.onClick.AddPersistentListener(overall.share, "Share", shareText.Android);
        share.gameObject.AddComponent<BtnEffect>();
        var link = Add<TextPic>(p.transform, "link");
        link.text = "More word games <a href=more_games>here</a>";
        link.gameObject.AddComponent<testHref>();
        return p;
    }

    PanelLevelGroup MakeLevelGroup()
    {
        var p = Add<PanelLevelGroup>(ui.transform, "panelLevelGroup");
        p.sc_pickers = Scroll(p.transform, "sc_pickers", out p.container_pickers, "container_pickers");
        p.sc_levels = Scroll(p.transform, "sc_levels", out p.container_levels, "container_levels");
        // The selector image is also handed to the cell template as globalSelector.
        p.selector = Add<Image>(p.container_pickers, "selector").gameObject;

        // The picker unit and its cell are left inactive as templates.
        var unit = Add<LevelGroupUnit>(p.transform, "tp_pickerUnit");
        var cell = Add<LevelGroupUnitCell>(unit.transform, "tp_unitCell");
        cell.globalSelector = p.selector.GetComponent<Image>();
        cell.gameObject.SetActive(false);
        unit.tp_unitCell = cell.gameObject;
        unit.gameObject.SetActive(false);
        p.tp_pickerUnit = unit.gameObject;

        var level = Add<LevelSelectUnit>(p.transform, "tp_levelUnit");
        level.gameObject.AddComponent<Animator>();
        level.tp_tinyLetter = Add<Text>(level.transform, "tp_tinyLetter");
        level.tp_tinyLetter.gameObject.SetActive(false);
        level.gameObject.SetActive(false);
        p.tp_levelUnit = level.gameObject;

        Btn(p.transform, uis, "OnBtn_BackToPickerSelect");
        // An inactive cover with an Image; Player's cover check blocks input while it is active.
        p.cover = Obj(p.transform, "cover");
        p.cover.AddComponent<Image>();
        p.cover.SetActive(false);
        return p;
    }

    static ScrollRect Scroll(Transform parent, string name, out RectTransform content, string contentName)
    {
        var sc = Add<ScrollRect>(parent, name);
        // The content is 2400 high inside a 1200-high viewport, so there is room to scroll.
        sc.viewport = Sized((RectTransform)Obj(sc.transform, "viewport").transform, 1080, 1200);
        sc.content = content = Sized((RectTransform)Obj(sc.viewport, contentName).transform, 1080, 2400);
        return sc;
    }

    Panel_Daily MakeDaily()
    {
        var p = Add<Panel_Daily>(ui.transform, "panelDaily");
        // The reset button and its replacement image are both stored for Panel_Daily.
        p.btn_reset = Btn(p.transform, p, "OnBtn_Reset").gameObject;
        p.btn_reset_replace = Add<Image>(p.transform, "btn_reset_replace").gameObject;
        Btn(p.transform, p, "OnBtn_Play");
        Btn(p.transform, p, "OnBtn_GetReward");
        Btn(p.transform, uis, "OnBtn_BackToMain");
        return p;
    }

    static TempLetters MakeTempLetters(Transform parent)
    {
        var t = Add<TempLetters>(parent, "tempLetters");
        // The CanvasGroup puts the whole temporary-letter subtree under Player's alpha and
        // interactable checks.
        t.canvasGroup = t.gameObject.AddComponent<CanvasGroup>();
        t.tempLetterContainer = (RectTransform)Obj(t.transform, "tempLetterContainer").transform;
        t.img_panel = Add<Image>(t.tempLetterContainer, "img_panel");
        t.tempLettertxt = Add<Text>(t.tempLetterContainer, "tempLettertxt");
        return t;
    }

    static LineDrawer MakeLineDrawer(Transform parent)
    {
        var l = Add<LineDrawer>(parent, "lineDrawer");
        l.lr = l.gameObject.AddComponent<LineRenderer>();
        return l;
    }

    static AnswerGroup MakeAnswerGroup(Transform parent)
    {
        var ag = Add<AnswerGroup>(parent, "answerGroup");
        // AnswerGroup divides this rect by the longest answer and the row count: with answers up
        // to 6 letters in 5 rows, cellSize = min(900/6, 700/5) = 140.
        Sized((RectTransform)ag.transform, 900, 700);
        var row = Add<AnswerRow>(ag.transform, "tp_answerRow");
        // The tile template holds a letter text plus hidden donut and bread images, and the tile
        // and row templates start inactive.
        var tile = Add<MulSp>(row.transform, "tp_tile");
        Add<Text>(tile.transform, "letter");
        Add<Image>(tile.transform, "donut").gameObject.SetActive(false);
        Add<Image>(tile.transform, "bread").gameObject.SetActive(false);
        tile.gameObject.SetActive(false);
        row.tp_tile = tile.gameObject;
        row.gameObject.SetActive(false);
        ag.tp_answerRow = row;
        return ag;
    }

    static Letter LetterTemplate(Transform parent)
    {
        var lt = Add<Text>(parent, "tp_letter").gameObject.AddComponent<Letter>();
        lt.text = lt.GetComponent<Text>();
        // Two fonts are given to each letter.
        lt.fonts = new[] { new Font("normal"), new Font("special") };
        lt.gameObject.SetActive(false);
        return lt;
    }

    MainGame MakeMainGame()
    {
        var g = Add<MainGame>(ui.transform, "panelGameMain");
        g.txt_level = Add<Text>(g.transform, "txt_level");
        g.answerGroup = MakeAnswerGroup(g.transform);
        g.letter_container = Sized((RectTransform)Obj(g.transform, "letter_container").transform, 600, 600);
        // MainGame stores the template's Text, while GridGame below stores the Letter itself.
        g.tp_letter = LetterTemplate(g.transform).text;
        g.tempLetters = MakeTempLetters(g.transform);
        g.lineDrawer = MakeLineDrawer(g.transform);
        // The in-game popup starts hidden; the bubble is left active.
        g.ingamePopup = Add<CanvasGroup>(g.transform, "ingamePopup");
        g.ingamePopup_text = Add<Text>(g.ingamePopup.transform, "ingamePopup_text");
        g.ingamePopup.gameObject.SetActive(false);
        g.ingameBubble = Add<CanvasGroup>(g.transform, "ingameBubble");
        g.ingameBubble_text = Add<Text>(g.ingameBubble.transform, "ingameBubble_text");
        g.img_encourage = Add<Image>(g.transform, "img_encourage");
        g.msp_encourage = g.img_encourage.gameObject.AddComponent<MulSp>();
        g.gingerAni = Add<Animator>(g.transform, "gingerAni");
        g.gingerPad = Add<Image>(g.transform, "gingerPad");
        g.gingerPad.gameObject.SetActive(false);
        g.butterfly = Add<Animator>(g.transform, "butterfly").gameObject;
        // The hint button also carries a MulSp, stored in msp_btn_hint, which later receives the
        // eight sprites.
        g.msp_btn_hint = Btn(g.transform, g, "Hint").gameObject.AddComponent<MulSp>();
        Btn(g.transform, g, "Shuffle");
        Btn(g.transform, uis, "OnBtn_Pause");
        Btn(g.transform, uis, "OnBtn_Shop");
        var extra = Btn(g.transform, uis, "OnBtn_ExtraWord");
        extra.gameObject.AddComponent<Animator>();
        // The extra-word button carries an Animator and an ExtraWordButtonScript.
        g.extraWordButton = extra.gameObject.AddComponent<ExtraWordButtonScript>();
        g.btn_help = Btn(g.transform, uis, "OnBtn_Help").gameObject;
        return g;
    }

    GridGame MakeGridGame()
    {
        var g = Add<GridGame>(ui.transform, "panelGameGrid");
        g.txt_hint = Add<Text>(g.transform, "txt_hint");
        g.answerGroup = MakeAnswerGroup(g.transform);
        g.letter_container = Sized((RectTransform)Obj(g.transform, "letter_container").transform, 600, 600);
        g.tp_letter = LetterTemplate(g.transform);
        g.tempLetters = MakeTempLetters(g.transform);
        g.lineDrawer = MakeLineDrawer(g.transform);
        Btn(g.transform, g, "Hint");
        Btn(g.transform, g, "Reset");
        Btn(g.transform, uis, "OnBtn_Pause");
        return g;
    }

    T Popup<T>(Transform parent, string name) where T : PopupBase
    {
        var p = Add<T>(parent, name);
        // Each popup's CanvasGroup governs the alpha and interactable flags of all its children in
        // Player's checks.
        p.cg = p.gameObject.AddComponent<CanvasGroup>();
        return p;
    }

    /// <summary>
    /// Adds a button named "Hide" that calls the popup's own Hide.
    /// </summary>
    static void Hide(PopupBase p) => Btn(p.transform, p, "Hide");

    List<PopupBase> MakePopups(Transform layer)
    {
        // Popups are added in a fixed order, so inserting or moving one shifts the index of every
        // popup after it.
        var list = new List<PopupBase>();

        var lc = Popup<PopupLevelComplete>(layer, "popupLevelComplete");
        lc.reward_group = Obj(lc.transform, "reward_group").transform;
        lc.txt_coin = Add<Text>(lc.reward_group, "txt_coin");
        lc.txt_xp = Add<Text>(lc.reward_group, "txt_xp");
        lc.txt_already = Label(lc.transform, "txt_already", "Level already completed");
        lc.btn_next = Btn(lc.transform, lc, "OnClk_Continue");
        // Calls UIScript's OnBtn_QuitToLevels, then hides this popup.
        lc.btn_levels = Btn(lc.transform, uis, "OnBtn_QuitToLevels", (lc, "Hide"));
        list.Add(lc);

        var shop = Popup<PopupShop>(layer, "popupShop");
        shop.container = (RectTransform)Obj(shop.transform, "container").transform;
        shop.tp_item = Add<ShopItem>(shop.container, "tp_item");
        shop.tp_item_starter = Add<ShopItemStarterKit>(shop.container, "tp_item_starter");
        list.Add(shop);

        var bonus = Popup<Popup_DailyBonus>(layer, "popupDailyBonus");
        bonus.btn_get = Btn(bonus.transform, bonus, "OnBtn_Get");
        bonus.text_btn = Label(bonus.btn_get.transform, "text_btn", "Get");
        list.Add(bonus);

        var setting = Popup<PopupSetting>(layer, "popupSetting");
        setting.msp_btn_sound = Btn(setting.transform, setting, "FlipSound").gameObject.AddComponent<MulSp>();
        setting.msp_btn_music = Btn(setting.transform, setting, "FlipMusic").gameObject.AddComponent<MulSp>();
        Btn(setting.transform, setting, "RateUs");
        setting.btn_recover2 = Btn(setting.transform, overall, "RecoverPurchase").gameObject;
        list.Add(setting);

        var quit = Popup<PopupQuit>(layer, "popupQuit");
        Btn(quit.transform, quit, "Btn_QUIT");
        list.Add(quit);

        list.Add(Popup<PopupInfo>(layer, "popupInfo"));

        var intro = Popup<Popup_Intro>(layer, "popupIntro");
        intro.snap = Add<HorizontalScrollSnap>(intro.transform, "snap");
        // One child per intro page, so a PageCount of 3 gives page1, page2 and page3.
        for (int i = 0; i < intro.PageCount; i++) Obj(intro.snap.transform, "page" + (i + 1));
        // Page changes call OnScrollChange on the popup.
        intro.snap.OnSelectionPageChangedEvent.AddPersistentListener(intro, "OnScrollChange");
        intro.btn_left = Add<Image>(intro.transform, "btn_left").gameObject.AddComponent<Button>();
        // The arrow buttons call the snap directly and are named btn_left and btn_right, not after
        // a method, so those are the names to click.
        intro.btn_left.onClick.AddPersistentListener(intro.snap, "PreviousScreen");
        intro.btn_right = Add<Image>(intro.transform, "btn_right").gameObject.AddComponent<Button>();
        intro.btn_right.onClick.AddPersistentListener(intro.snap, "NextScreen");
        Btn(intro.transform, intro, "OnCloseIntro", (intro, "Hide"));
        list.Add(intro);

        var book = Popup<Popup_ExtraWordBook>(layer, "popupExtraWordBook");
        book.book = Obj(book.transform, "book");
        book.cg_left = Add<CanvasGroup>(book.book.transform, "cg_left");
        book.scroll_left = Add<ScrollRect>(book.cg_left.transform, "scroll_left");
        book.menuContainer = Obj(book.scroll_left.transform, "menuContainer");
        var menu = Add<ExtraBook_MenuItem>(book.menuContainer.transform, "tp_menuItem");
        Btn(menu.transform, menu, "OnBtnClick");
        book.tp_menuItem = menu.gameObject;
        book.wordContainer = Obj(book.book.transform, "wordContainer");
        var line = Add<ExtraBook_LineItem>(book.wordContainer.transform, "tp_wordItem");
        // Four word texts, word1 to word4, per line template.
        line.items = Enumerable.Range(1, 4).Select(i => Add<Text>(line.transform, "word" + i)).ToList();
        line.missingColor = Color.gray;
        book.tp_wordItem = line.gameObject;
        Btn(book.book.transform, book, "MoveBack");
        list.Add(book);

        // Pause, help and the other plain popups use PopupBase alone.
        var pause = Popup<PopupBase>(layer, "popupPause");
        Btn(pause.transform, uis, "OnBtn_QuitGame", (pause, "Hide"));
        Btn(pause.transform, uis, "OnBtn_QuitToLevels", (pause, "Hide"));
        list.Add(pause);

        list.Add(Popup<PopupBase>(layer, "popupHelp"));

        var extra = Popup<Popup_ExtraWord>(layer, "popupExtraWord");
        var main = Btn(extra.transform, extra, "OnBtn_Main");
        extra.btnText = Add<Text>(main.transform, "btnText");
        Btn(extra.transform, extra, "OnBtn_Book");
        Btn(extra.transform, uis, "OnBtn_ExtraWordHelp");
        list.Add(extra);

        var reward = Popup<PopupRewardAdDone>(layer, "popupRewardAdDone");
        Btn(reward.transform, reward, "OnBtn_collect");
        list.Add(reward);

        list.Add(Popup<PopupBase>(layer, "popupExtraWordHelp"));

        var kit = Popup<Popup_StarterKit>(layer, "popupStarterKit");
        Btn(kit.transform, kit, "OnBtnPurchase");
        list.Add(kit);

        var rate = Popup<PopupRate>(layer, "popupRate");
        foreach (var m in new[] { "OnBtn_Like", "OnBtn_Think", "OnBtn_No" }) Btn(rate.transform, rate, m);
        list.Add(rate);

        var up = Popup<PopupLevelUp>(layer, "popupLevelUp");
        Btn(up.transform, up, "OnBtnClose", (up, "Hide"));
        list.Add(up);

        list.Add(Popup<PopupBase>(layer, "popupButterflyHelp"));
        list.Add(Popup<PopupBase>(layer, "popupShare"));
        list.Add(Popup<PopupDailyComplete>(layer, "popupDailyComplete"));

        foreach (var p in list)
            if (p.GetType() != typeof(Popup_ExtraWordBook)) Hide(p);
        // The book's Hide button is made separately and kept in btnClose; it is still named
        // "Hide", so Player's top-popup filter decides which Hide a click reaches.
        book.btnClose = Btn(book.transform, book, "Hide").gameObject;
        return list;
    }

    /// <summary>
    /// A new child, named after the field, for each empty public or [SerializeField] Component or
    /// GameObject field of the scripts, as the Inspector's references would be.
    /// </summary>
    static void AutoFill(GameObject top)
    {
        // Seeded with every component under top; components created along the way join the queue.
        var work = new Queue<Component>(Engine.Walk(top).SelectMany(g => g.GetComponents<Component>()));
        while (work.Count > 0)
        {
            var c = work.Dequeue();
            // Only components from the game's own assembly are filled; engine and UI components
            // are skipped.
            if (c.GetType().Assembly != typeof(OverallScript).Assembly) continue;
            // Walks each class up to MonoBehaviour with DeclaredOnly, so every class's fields are
            // seen once, including private [SerializeField] fields of base classes.
            for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // Fields already set are left alone, so hand-wired references survive.
                    if (f.GetCustomAttribute<HideInInspector>() != null || f.GetValue(c) != null) continue;
                    bool isObj = f.FieldType == typeof(GameObject);
                    // Only GameObject fields and concrete Component types qualify, since an
                    // abstract type cannot be added; lists and other types are skipped.
                    if (!isObj && (!typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract)) continue;
                    var g = Obj(c.transform, f.Name);
                    if (isObj) { f.SetValue(c, g); continue; }
                    // Reuses a component the new object already has instead of adding a duplicate.
                    var added = g.GetComponent(f.FieldType) ?? g.AddComponent(f.FieldType);
                    f.SetValue(c, added);
                    // Queues the new object's components so their own fields are filled as well,
                    // giving nested children.
                    foreach (var n in g.GetComponents<Component>()) work.Enqueue(n);
                }
        }
    }

    /// <summary>--set Type.field=value: an Inspector value of a scene component.</summary>
    void Set(string assignment)
    {
        // The first '.' and '=' split the text: "AnswerGroup.cellSize=80" gives dot = 11, eq = 20,
        // field "cellSize" and value "80".
        int dot = assignment.IndexOf('.'), eq = assignment.IndexOf('=');
        // eq < dot also covers a missing '=', where eq is -1.
        if (dot < 0 || eq < dot) throw new ArgumentException("--set wants Type.field=value: " + assignment);
        string type = assignment.Substring(0, dot), field = assignment.Substring(dot + 1, eq - dot - 1), value = assignment.Substring(eq + 1);
        // Matches the short type name and changes only the first matching component found.
        var comp = Engine.All().SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == type)
            ?? throw new ArgumentException("no component " + type);
        // GetField with a name only finds public fields.
        var f = comp.GetType().GetField(field) ?? throw new ArgumentException("no field " + type + "." + field);
        // Invariant culture, so "0.5" converts the same under any locale.
        f.SetValue(comp, Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
    }
}
