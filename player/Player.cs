/*
 * Turns text commands into frames and simulated input on a built Scene. Run parses one line,
 * dispatches it and then advances one frame through Frames, which stops as soon as ended is set.
 * Click and Swipe find their targets in the live hierarchy and send pointer events to them between
 * frames. Key holds key codes in Input.held for a single frame. Reachable and Clickable combine
 * activity, on-screen position, CanvasGroup alpha and interactable flags, the covers and the top
 * popup. Screen prints only what those same tests let through.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the frame loop and takes a player's input as commands. Input reaches the top layer only:
/// while popups are open only the last one's buttons, never the game; while a cover or the
/// loading image is up, nothing but the Escape key.
/// </summary>
public class Player
{
    /// <summary>
    /// Supplies the overall and uis objects that the cover, popup and swipe checks read.
    /// </summary>
    public readonly Scene scene;
    /// <summary>
    /// Set by the quit command or when the engine requests a quit; once true, Frames stops early,
    /// Run ignores every line and Program's read loop ends.
    /// </summary>
    public bool ended;

    public Player(Scene scene) { this.scene = scene; }

    static void Say(string line) => Debug.output(line);

    public void Frames(int count)
    {
        // Checks ended before each frame, so a long wait stops right after the frame in which a
        // quit was requested.
        for (int i = 0; i < count && !ended; i++)
        {
            Engine.Frame();
            if (Engine.quitRequested) { ended = true; Say("quit"); }
        }
    }

    /// <summary>Runs one command line, then one frame.</summary>
    public void Run(string line)
    {
        // Empty entries are dropped, so "click  Hint  2" still splits into three parts.
        var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || ended) return;
        string arg = parts.Length > 1 ? parts[1] : null;
        switch (parts[0])
        {
            // The argument is in seconds at 60 frames each: "wait 0.5" gives 30 frames and no
            // argument gives 60. The invariant culture makes "0.5" parse the same under any
            // locale.
            case "wait": Frames((int)Math.Round(float.Parse(arg ?? "1", CultureInfo.InvariantCulture) * 60)); break;
            case "screen": Say(Screen()); break;
            // The optional third part is a 1-based index among the matching clickable objects;
            // "click Hide 2" picks the second.
            case "click": Click(arg, parts.Length > 2 ? int.Parse(parts[2]) : 1); break;
            case "swipe": Swipe(arg ?? string.Empty); break;
            case "key": Key(arg ?? string.Empty); break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); break;
            // Quit and unknown commands return here without the trailing frame.
            case "quit": ended = true; return;
            default: Say("unknown command: " + parts[0] + " (wait S, screen, click NAME [N], swipe LETTERS, key K[+K], pause, resume, quit)"); return;
        }
        // Every other command gets one more frame, so its effect has settled before the next
        // screen.
        Frames(1);
    }

    /// <summary>Why input does not reach the game or its buttons now, or null.</summary>
    string Cover()
    {
        // The checks run in this order and the first active cover found is the one reported.
        if (scene.overall.cover != null && scene.overall.cover.gameObject.activeInHierarchy) return "the black cover";
        if (scene.uis.img_fakeLoad.gameObject.activeInHierarchy) return "the loading image";
        if (scene.uis.panelLevelGroup.cover.activeInHierarchy) return "the level group's cover";
        return null;
    }

    /// <summary>
    /// The last entry of list_active_popup counts as the top popup; a null or empty list means
    /// none.
    /// </summary>
    PopupBase TopPopup => scene.uis.list_active_popup != null && scene.uis.list_active_popup.Count > 0 ? scene.uis.list_active_popup.Last() : null;

    /// <summary>
    /// Walks from g up through its parents, so g itself counts as under top.
    /// </summary>
    static bool Under(GameObject g, GameObject top)
    {
        for (var t = g.transform; t != null; t = t.parent) if (t.gameObject == top) return true;
        return false;
    }

    /// <summary>The enabled CanvasGroups on g and above it.</summary>
    static IEnumerable<CanvasGroup> Groups(GameObject g)
    {
        // Yields the nearest group first, and disabled groups are skipped.
        for (var t = g.transform; t != null; t = t.parent)
        {
            var cg = t.GetComponent<CanvasGroup>();
            if (cg != null && cg.enabled) yield return cg;
        }
    }

    /// <summary>
    /// Multiplies the alphas of all enabled groups: 0.5 on a parent and 0.5 on g give 0.25, and no
    /// groups at all give 1.
    /// </summary>
    static float Alpha(GameObject g) => Groups(g).Aggregate(1f, (a, cg) => a * cg.alpha);

    /// <summary>Moved off the screen sideways, as a sliding panel.</summary>
    static bool OffScreen(GameObject g) => Math.Abs(g.transform.position.x) >= UnityEngine.Screen.width;

    /// <summary>
    /// With no groups, All on an empty sequence is true, so the object counts as interactable.
    /// </summary>
    static bool Interactable(GameObject g) => Groups(g).All(cg => cg.interactable);

    bool Reachable(GameObject g)
    {
        // Any cover makes every object unreachable, including the buttons of an open popup.
        if (!g.activeInHierarchy || OffScreen(g) || Alpha(g) <= 0 || Cover() != null) return false;
        var top = TopPopup;
        // With a popup open, only the top popup and its descendants pass.
        return top == null || Under(g, top.gameObject);
    }

    bool Clickable(Button b) => b.enabled && b.interactable && Interactable(b.gameObject) && Reachable(b.gameObject);

    // ---------------------------------------------------------------- screen

    /// <summary>What the screen shows, in hierarchy order and indented by depth.</summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        // Each engine root is printed from depth 0.
        foreach (var r in Engine.Roots) Print(r, 0, sb);
        return sb.ToString().TrimEnd('\n');
    }

    bool Print(GameObject g, int depth, StringBuilder sb)
    {
        // An inactive or off-screen object prints nothing, and neither do its descendants.
        if (!g.activeInHierarchy || OffScreen(g)) return false;
        string own = Own(g);
        var rows = new StringBuilder();
        bool any = false;
        // An AnswerRow's children are skipped because Own already prints the row's cells on a
        // single line.
        if (g.GetComponent<AnswerRow>() == null)
            foreach (Transform c in g.transform) any |= Print(c.gameObject, depth + 1, rows);
        // An object with nothing of its own is still printed, as a header with its name, when any
        // descendant printed something; otherwise plain containers vanish.
        if (own == null && !any) return false;
        // Children are rendered into rows first but appended after the object's own line, so each
        // parent appears above its indented children.
        sb.Append(new string(' ', depth * 2)).Append(own ?? g.name).Append('\n').Append(rows);
        return true;
    }

    /// <summary>
    /// Checks in priority order: answer row, clickable button in brackets, visible text, then
    /// visible image in parentheses.
    /// </summary>
    string Own(GameObject g)
    {
        float alpha = Alpha(g);
        if (alpha <= 0) return null;
        var row = g.GetComponent<AnswerRow>();
        if (row != null && row.txts != null)
        {
            // A cell shows its letter once the row is completed or the letter's alpha is above
            // zero, and "_" otherwise; a row of CAT with only C shown prints "C _ _".
            var cells = row.txts.Select(t => row.completed || t.color.a > 0 ? t.text : "_");
            int donuts = row.donuts.Count(d => d.gameObject.activeInHierarchy && d.color.a > 0), breads = row.breads.Count(b => b.gameObject.activeInHierarchy && b.color.a > 0);
            // For example "row: C A T donut bread 2" means at least one visible donut and two
            // visible breads.
            return g.name + ": " + string.Join(" ", cells) + (donuts > 0 ? " donut" : string.Empty) + (breads > 0 ? " bread " + breads : string.Empty);
        }
        var b = g.GetComponent<Button>();
        // A button that fails Clickable falls through to the text and image checks.
        if (b != null && Clickable(b)) return "[" + g.name + "]";
        var t = g.GetComponent<Text>();
        // Newlines become " / " so that each object stays on one line.
        if (t != null && t.enabled && t.color.a > 0 && t.text != string.Empty) return g.name + ": " + t.text.Replace("\n", " / ");
        var i = g.GetComponent<Image>();
        if (i != null && i.enabled && i.color.a > 0) return "(" + g.name + (i.sprite != null ? " " + i.sprite.name : string.Empty) + ")";
        return null;
    }

    // ---------------------------------------------------------------- input

    public void Click(string name, int nth)
    {
        if (name == null) { Say("click: which button?"); return; }
        // Keeps every active object with the name, blocked or not, so the failure message can tell
        // a blocked target from a missing one.
        var named = Engine.All().Where(g => g.name == name && g.activeInHierarchy).ToList();
        // An object with a Button must pass Clickable; an object without one needs a pointer click
        // handler and must be reachable.
        var hits = named.Where(g => g.GetComponent<Button>() is Button b ? Clickable(b)
            : g.GetComponent<IPointerClickHandler>() != null && Reachable(g)).ToList();
        if (hits.Count < nth)
        {
            // Reports a cover first; otherwise it blames the top popup when an object by that name
            // exists.
            string why = Cover() != null ? " (" + Cover() + " is up)" : TopPopup != null && named.Count > 0 ? " (" + TopPopup.name + " is on top)" : string.Empty;
            Say("click: no button " + name + (nth > 1 ? " " + nth : string.Empty) + " to click" + why);
            return;
        }
        var go = hits[nth - 1];
        // The event carries the object's world position.
        var data = new PointerEventData { position = go.transform.position };
        var trigger = go.GetComponent<EventTrigger>();
        if (trigger != null) trigger.Raise(EventTriggerType.PointerDown, data);
        // Holds the press for six frames between PointerDown and PointerUp, so that EventTrigger
        // press handlers get frames to run.
        Frames(6);
        if (trigger != null) trigger.Raise(EventTriggerType.PointerUp, data);
        var button = go.GetComponent<Button>();
        // Buttons fire through onClick, which runs the persistent calls wired by Scene; other
        // objects get OnPointerClick.
        if (button != null) button.onClick.Invoke();
        else go.GetComponent<IPointerClickHandler>().OnPointerClick(data);
    }

    public void Swipe(string word)
    {
        // mainGame wins if both game panels are active.
        PanelBase panel = scene.overall.mainGame.gameObject.activeInHierarchy ? (PanelBase)scene.overall.mainGame
            : scene.overall.gridGame.gameObject.activeInHierarchy ? scene.overall.gridGame : null;
        if (panel == null) { Say("swipe: no game panel is open"); return; }
        if (Cover() != null) { Say("swipe: " + Cover() + " is up"); return; }
        if (TopPopup != null) { Say("swipe: " + TopPopup.name + " is on top"); return; }

        // Active Letter tiles under the panel, in hierarchy order.
        var tiles = panel.GetComponentsInChildren<Letter>().Where(l => l.gameObject.activeInHierarchy).ToList();
        var path = new List<Letter>();
        var steps = new List<Letter>();
        // Letters are uppercased; "-" steps back: for "CAT-R", path ends as C, A, R and the steps
        // drag C, A, T, back to A, then R.
        foreach (char ch in word.ToUpperInvariant())
        {
            if (ch == '-')
            {
                if (path.Count < 2) { Say("swipe: nothing to retrace"); return; }
                path.RemoveAt(path.Count - 1);
                steps.Add(path.Last());
                continue;
            }
            // Takes the first tile with the letter that is not already on the path, so "EE" needs
            // two E tiles; a retraced tile becomes free again.
            var tile = tiles.FirstOrDefault(l => l.letter == ch && !path.Contains(l));
            if (tile == null) { Say("swipe: no letter " + ch + " free"); return; }
            path.Add(tile);
            steps.Add(tile);
        }
        // An empty word sends no events.
        if (steps.Count == 0) return;
        var down = (IPointerDownHandler)panel;
        var drag = (IDragHandler)panel;
        var up = (IPointerUpHandler)panel;
        // One frame passes before each drag and before the release, so a three-step swipe spans
        // three frames plus Run's own frame.
        down.OnPointerDown(new PointerEventData { position = steps[0].transform.position });
        foreach (var s in steps.Skip(1))
        {
            Frames(1);
            drag.OnDrag(new PointerEventData { position = s.transform.position });
        }
        Frames(1);
        up.OnPointerUp(new PointerEventData { position = steps.Last().transform.position });
    }

    public void Key(string keys)
    {
        var codes = new List<KeyCode>();
        // "LeftControl+Z" holds both keys; names match KeyCode values ignoring case, and one bad
        // name cancels the whole command.
        foreach (var k in keys.Split('+'))
        {
            KeyCode code;
            if (!Enum.TryParse(k, true, out code)) { Say("key: no key " + k); return; }
            codes.Add(code);
        }
        // Keys stay held for exactly one frame; Clear then empties the whole set.
        Input.held.UnionWith(codes);
        Frames(1);
        Input.held.Clear();
    }
}
