/*
 * Turns a typed line into simulated player input on the running scene and answers with a short
 * text report. Execute splits the line with Split, dispatches on the lowercased first word, and
 * most actions then advance the simulation through Step or Wait, so the game has reacted before
 * the reply is built. Objects are resolved by Find, which compares the hierarchy paths that Path
 * builds. Show, ShowTree, Describe and the two Seen overloads walk active objects and turn their
 * components into bracketed text. An exception thrown while a command is handled, such as a failed
 * lookup or a bad number, becomes an "error:" reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns typed commands into the player's input and reads back what is on screen. Objects are
/// named by hierarchy path from a root ("Menu/UI_MENU/btnPlay"); a path may also start below the
/// root when it is unique ("UI_MENU/btnPlay").
/// </summary>
public static class Commands {
    /// <summary>
    /// One simulated frame at 30 frames per second. Step advances time by this amount per frame,
    /// and Wait runs its seconds in steps of this size.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>
    /// Returned for "help" and after an unknown command. The auth part is appended from
    /// AuthExample.Help, so its usage appears in this one listing.
    /// </summary>
    public static string Help =
        "tap PATH | type PATH TEXT | slide PATH VALUE | toggle PATH [on|off] | drag PATH DX DY | swipe DX DY |\n" +
        "key KEYCODE [SECONDS] | wait SECONDS | later SECONDS | show [PATH] | find NAME | log [N] | online join NAME | online leave NAME | online drop | online refuse | online car NAME |\n" +
        "online create NAME | online start NAME ARENA | online move NAME X Z | " +
        "app pause|resume|install PACKAGE | ad nofill | click X Y | scene NAME | " + AuthExample.Help + " | quit";

    /// <summary>
    /// A blank line gives "". arg returns "" for a missing position, so a short command never
    /// indexes past the list. num parses with the invariant culture, so "0.5" reads the same in any
    /// locale; an empty or non-numeric argument throws a FormatException, which the catch below
    /// turns into the reply.
    /// </summary>
    public static string Execute(string line) {
        var parts = Split(line);
        if (parts.Count == 0) return "";
        // Only the command word is lowercased. Arguments keep their case, and paths and names are
        // compared exactly.
        var cmd = parts[0].ToLowerInvariant();
        string arg(int i) { return i < parts.Count ? parts[i] : ""; }
        float num(int i) { return float.Parse(arg(i), CultureInfo.InvariantCulture); }
        try {
            switch (cmd) {
                case "tap": return Done(UIInput.Tap(Find(arg(1))), "tapped", arg(1));
                // The text is every part from the third on, joined with single spaces. Runs of
                // spaces therefore collapse unless quoted: type Form/input hello   world types
                // "hello world".
                case "type": return Done(UIInput.Type(Find(arg(1)), string.Join(" ", parts.Skip(2))), "typed into", arg(1));
                case "slide": return Done(UIInput.SetValue(Find(arg(1)), num(2)), "slid", arg(1));
                case "toggle": {
                    var go = Find(arg(1));
                    var toggle = go.GetComponent<UnityEngine.UI.Toggle>();
                    // Taps only when the toggle's state differs from the one asked for. Any word
                    // other than "on" counts as off. With no Toggle component or no state given,
                    // it always taps.
                    if (toggle != null && arg(2) != "" && toggle.isOn == (arg(2) == "on")) return "toggle " + arg(1) + " already " + arg(2);
                    return Done(UIInput.Tap(go), "toggled", arg(1));
                }
                case "drag": {
                    var go = Find(arg(1));
                    // The drag starts at the point PointIn gives for 0.5, 0.5 of the object and
                    // ends DX, DY away. The drag receives 5 and a callback that advances one
                    // frame.
                    var from = UIInput.PointIn(go, 0.5f, 0.5f);
                    return Done(UIInput.Drag(go, from, from + new Vector2(num(2), num(3)), 5, () => Step(1)), "dragged", arg(1));
                }
                case "swipe": return Swipe(num(1), num(2));
                case "click": {
                    // Y is given from the top of the screen and flipped to the engine's bottom-up
                    // coordinates. On a screen 1080 high, "click 10 20" presses at y 1060.
                    Input.mousePosition = new Vector3(num(1), Screen.height - num(2), 0f);
                    Input.Press(KeyCode.Mouse0);
                    Step(1);
                    return "clicked " + arg(1) + " " + arg(2);
                }
                // Two frames pass before the active scene's name is read back, so the reply
                // reflects the load.
                case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(arg(1)); Step(2); return "scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                case "key": {
                    // The key name is parsed ignoring case. With a duration, the key is held for
                    // that many seconds of simulated time and then released; otherwise it gets a
                    // single press.
                    var k = (KeyCode)Enum.Parse(typeof(KeyCode), arg(1), true);
                    if (arg(2) != "") { Input.Hold(k, true); Wait(num(2)); Input.Hold(k, false); Step(1); return "held " + arg(1) + " " + arg(2) + " s"; }
                    Input.Press(k);
                    Step(1);
                    return "key " + arg(1);
                }
                case "wait": Wait(num(1)); return "waited " + arg(1) + " s";
                // RewardsClock.Later shifts the clock the reward logic reads. One frame then lets
                // the game notice the jump.
                case "later": RewardsClock.Later(num(1)); Step(1); return "came back " + arg(1) + " s later";
                case "show": return Show(arg(1) == "" ? null : Find(arg(1)));
                // Gives the full path of every live object whose name matches exactly, one per
                // line, or "" when none match.
                case "find": return string.Join("\n", Runtime.LiveObjects().Where(g => g.name == arg(1)).Select(Path));
                case "log": {
                    // Defaults to the last 20 entries. Math.Max keeps the skip count from going
                    // negative when the history is shorter than N.
                    int n = arg(1) == "" ? 20 : int.Parse(arg(1));
                    return string.Join("\n", Debug.History.Skip(Math.Max(0, Debug.History.Count - n)));
                }
                case "online": return Online(arg(1), arg(2), arg(3), arg(4));
                case "auth": return AuthExample.Run(arg(1), arg(2), arg(3));
                case "app": return App(arg(1), arg(2));
                case "ad":
                    if (arg(1) != "nofill") return "ad nofill";
                    // Only arms the failure; it shows on the next banner load.
                    GoogleMobileAds.Api.MobileAds.NextLoadError = JalleLix.GoogleFirebase.Admob.Banner.OnAdNoFill;
                    return "the ad network's next load answers no fill";
                case "help": return Help;
                case "quit": Runtime.QuitRequested = true; return "bye";
                default: return "unknown command: " + cmd + "\n" + Help;
            }
        } catch (Exception e) {
            return "error: " + e.Message;
        }
    }

    /// <summary>
    /// Only the space character separates words. A double quote flips quoting and is itself
    /// dropped, so tap "Menu/My Button" gives ["tap", "Menu/My Button"]. An empty pair of quotes
    /// yields no word, and an unclosed quote runs to the end of the line.
    /// </summary>
    static List<string> Split(string line) {
        var list = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false;
        foreach (var ch in line.Trim()) {
            if (ch == '"') { quoted = !quoted; continue; }
            if (ch == ' ' && !quoted) { if (sb.Length > 0) { list.Add(sb.ToString()); sb.Clear(); } continue; }
            sb.Append(ch);
        }
        if (sb.Length > 0) list.Add(sb.ToString());
        return list;
    }

    /// <summary>
    /// Each frame is one Runtime.Frame of FrameTime; Wait hands the whole span and frame size to
    /// Runtime.Run.
    /// </summary>
    public static void Step(int frames) { for (int i = 0; i < frames; i++) Runtime.Frame(FrameTime); }
    public static void Wait(float seconds) { Runtime.Run(seconds, FrameTime); }

    /// <summary>
    /// Walks from the object up through its parents and inserts each name at the front, so the
    /// result reads root first, for example Menu/UI_MENU/btnPlay.
    /// </summary>
    public static string Path(GameObject go) {
        var names = new List<string>();
        for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
        return string.Join("/", names);
    }

    /// <summary>
    /// An exact path match is tried first. Only if none exists does it match on a "/" plus the path
    /// at the end, so "UI_MENU/btnPlay" finds "Menu/UI_MENU/btnPlay", while "btnPlay" cannot match
    /// "Menu/xbtnPlay". When several objects match, the first one active in the hierarchy wins,
    /// else the first found.
    /// </summary>
    public static GameObject Find(string path) {
        var all = Runtime.LiveObjects().Select(g => new KeyValuePair<GameObject, string>(g, Path(g))).ToList();
        var exact = all.Where(g => g.Value == path).Select(g => g.Key).ToList();
        if (exact.Count == 0) exact = all.Where(g => g.Value.EndsWith("/" + path)).Select(g => g.Key).ToList();
        if (exact.Count == 0) throw new Exception("nothing at " + path);
        return exact.FirstOrDefault(g => g.activeInHierarchy) ?? exact[0];
    }

    /// <summary>
    /// A frame passes whether or not the input was taken, so the game state moves on in both cases.
    /// </summary>
    static string Done(bool ok, string what, string path) {
        Step(1);
        return ok ? what + " " + path : path + " does not take that input (hidden, blocked or disabled)";
    }

    /// <summary>
    /// Drives the mouse and a single touch together from the screen centre. One Began frame, five
    /// Moved frames each covering a fifth of the distance, and one Ended frame make seven frames in
    /// total. Example: "swipe 100 0" with a width of 1920 starts at x 960 and moves through 980,
    /// 1000, 1020, 1040 and 1060.
    /// </summary>
    static string Swipe(float dx, float dy) {
        var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        const int steps = 5;
        Input.mousePosition = start;
        Input.Hold(KeyCode.Mouse0, true);
        Input.touches.Add(new Touch { position = start, phase = TouchPhase.Began });
        Step(1);
        for (int i = 1; i <= steps; i++) {
            var pos = start + new Vector2(dx * i / steps, dy * i / steps);
            Input.touches[0] = new Touch { position = pos, deltaPosition = new Vector2(dx / steps, dy / steps), phase = TouchPhase.Moved, deltaTime = FrameTime };
            Input.mousePosition = pos;
            Step(1);
        }
        // The touch ends where the last move left the mouse, which is the full offset from the
        // start.
        Input.touches[0] = new Touch { position = Input.mousePosition, phase = TouchPhase.Ended };
        Input.Hold(KeyCode.Mouse0, false);
        Step(1);
        // The touch list is cleared only after the Ended frame has been processed, so later
        // commands begin with no touches.
        Input.touches.Clear();
        return "swiped " + dx + " " + dy;
    }

    /// <summary>
    /// An unknown action returns the usage and does not step. "car" and "move" return their own
    /// message without stepping when they fail. Every other action steps two frames and echoes the
    /// trimmed arguments.
    /// </summary>
    static string Online(string action, string name, string a, string b) {
        switch (action) {
            case "join": PhotonServer.JoinRemotePlayer(name); break;
            case "leave": PhotonServer.LeaveRemotePlayer(name); break;
            case "drop": PhotonServer.DropConnection(); break;
            case "refuse": PhotonServer.RefuseNextConnect(); break;
            case "car": if (!SceneGame.RemoteCar(name)) return "no match for " + name; break;
            // NAME's client creates a classic room (as MatchMaking does), so this client's search joins it.
            case "create": PhotonServer.AddRoom(null, 6, new ExitGames.Client.Photon.Hashtable { { "m", (int)GameMode.CLASSIC } }, name); break;
            // NAME, the room's master, starts the match in arena a: MatchMaking's RPC on its view (fixed id 1).
            case "start": PhotonServer.RemoteRPC(PhotonNetwork.playerList.FirstOrDefault(p => p.NickName == name), 1, "StartMatch", a); break;
            // Coordinates are parsed with the invariant culture, so a dot always marks decimals.
            case "move": if (!SceneGame.MoveCar(name, float.Parse(a, CultureInfo.InvariantCulture), float.Parse(b, CultureInfo.InvariantCulture))) return "no car of " + name; break;
            default: return "online join NAME | online leave NAME | online drop | online refuse | online car NAME | online create NAME | online start NAME ARENA | online move NAME X Z";
        }
        Step(2);
        return ("online " + action + " " + name + " " + a + " " + b).Trim();
    }

    /// <summary>The player leaves the game (pause), comes back (resume) or installs another app on the phone.</summary>
    static string App(string action, string name) {
        // Pause and resume send OnApplicationPause with true only for "pause". Install adds the
        // package and writes the whole installed list to HostSetup.Packages.
        switch (action) {
            case "pause": case "resume": Runtime.Broadcast("OnApplicationPause", action == "pause"); break;
            case "install": AndroidJavaObject.InstalledPackages.Add(name); System.IO.File.WriteAllLines(HostSetup.Packages, AndroidJavaObject.InstalledPackages); break;
            default: return "app pause | app resume | app install PACKAGE";
        }
        Step(1);
        return ("app " + action + " " + name).Trim();
    }

    /// <summary>Active objects with the texts, values and states a player sees.</summary>
    public static string Show(GameObject under) {
        // With no object given, every scene root is walked, and on-screen ads and GUI draws are
        // listed afterwards.
        var sb = new StringBuilder();
        var roots = under != null ? new[] { under } : Runtime.Roots().ToArray();
        foreach (var r in roots) ShowTree(r, sb);
        // Ads are drawn by the ad SDK over the game, outside the scene.
        if (under == null) {
            foreach (var b in GoogleMobileAds.Api.BannerView.Live.Where(b => b.Visible))
                sb.Append("[banner ad ").Append(b.Size.Width).Append('x').Append(b.Size.Height).Append(' ').Append(b.Position).Append("]\n");
            // GUI.Drawn entries are appended one per line as they are.
            foreach (var g in GUI.Drawn) sb.Append(g).Append('\n');
        }
        // A scene object without UI: where it and its active children stand, and what they show.
        if (under != null && under.GetComponentInParent<Canvas>() == null) {
            // The UI-style tree built above is discarded and replaced by this listing of world
            // position and rotation for each object in the subtree.
            sb.Clear();
            foreach (var t in under.GetComponentsInChildren<Transform>()) {
                var seen = Seen(t.gameObject);
                sb.Append(Path(t.gameObject)).Append(" : [at ").Append(V(t.position)).Append(" rot ").Append(V(t.eulerAngles)).Append(seen.Length > 0 ? "] " + seen : "]").Append('\n');
            }
        }
        // TrimEnd drops the final newline, so an empty view returns "".
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// Formats x, y and z with UIInput.F, separated by commas.
    /// </summary>
    static string V(Vector3 v) { return string.Join(",", new[] { v.x, v.y, v.z }.Select(UIInput.F)); }

    /// <summary>
    /// An inactive object hides its whole subtree. An active object that shows nothing is left out
    /// of the listing, but its children are still visited.
    /// </summary>
    static void ShowTree(GameObject go, StringBuilder sb) {
        if (!go.activeInHierarchy) return;
        var d = Describe(go);
        if (d != null) sb.Append(Path(go)).Append(d).Append('\n');
        foreach (Transform ch in go.transform) ShowTree(ch.gameObject, sb);
    }

    /// <summary>
    /// Returns null when nothing is seen, which tells ShowTree to skip the line. Otherwise the text
    /// gets the " : " separator that follows the path.
    /// </summary>
    public static string Describe(GameObject go) {
        var d = Seen(go);
        return d.Length == 0 ? null : " : " + d;
    }

    /// <summary>UI widgets, then what is heard and seen of the scene: sound, look, size, draw order.</summary>
    static string Seen(GameObject go) {
        // The UI widget text comes first, then each component's text in component order. Empty
        // parts are dropped and the rest are joined with spaces.
        return string.Join(" ", new[] { UIInput.Describe(go) }.Concat(go.GetComponents<Component>().Select(Seen)).Where(s => !string.IsNullOrEmpty(s)));
    }

    static string Seen(Component c) {
        // This is checked before the disabled test below. Light is a Behaviour, so a switched-off
        // light is still reported as "[light off]" instead of being skipped.
        if (c is Light l) return l.enabled ? "[light on]" : "[light off]";
        if (c is Behaviour b && !b.enabled || c is Renderer off && !off.enabled) return null;
        switch (c) {
            case AudioSource a: return a.clip == null ? null : "[audio " + a.clip.name + (a.isPlaying ? " playing" : "") + " volume " + UIInput.F(a.volume) + "]";
            // Null material slots are skipped; the remaining materials are separated by " | ".
            case Renderer r: return "[material " + string.Join(" | ", r.sharedMaterials.Where(m => m != null).Select(Look)) + "]";
            case MeshFilter m: return m.sharedMesh == null ? null : "[mesh " + m.sharedMesh.name + "]";
            case ShadowProjector p: return "[shadow color " + UIInput.C(p.ShadowColor) + "]";
            case Canvas cv: return cv.sortingOrder == 0 ? null : "[sorting " + cv.sortingOrder + "]";
            // Sizes the scene left at the engine's default are not listed.
            case RectTransform rt: return rt.sizeDelta == new Vector2(100f, 100f) ? null : "[size " + UIInput.F(rt.rect.width) + "x" + UIInput.F(rt.rect.height) + "]";
            default: return null;
        }
    }

    /// <summary>A material's colours and textures.</summary>
    static string Look(Material m) {
        // Reads the material's "props" dictionary through Inspector.Get. Only Color values
        // (formatted with UIInput.C) and Texture values (by name) are listed, each after its
        // property name.
        var props = (Dictionary<string, object>)Inspector.Get(m, "props");
        return string.Join(" ", props.Where(p => p.Value is Color || p.Value is Texture).Select(p => p.Key + " " + (p.Value is Color col ? UIInput.C(col) : ((Texture)p.Value).name)));
    }
}
