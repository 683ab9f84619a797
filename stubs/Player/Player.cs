// Stand-in for the engine's player: boots the game, holds the scene and prefab table in place of
// the scenes and prefabs that are not here, and reads a person's commands (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player
{
    /// <summary>Which controller each scene holds, under its root Canvas.</summary>
    public static readonly Dictionary<string, Type> Scenes = new Dictionary<string, Type>
    {
        { "HomeScene", typeof(HomeViewController) },
        { "StageSelectScene", typeof(StageSelectController) },
        { "StagePlayScene", typeof(StagePlayController) },
        { "StageResultScene", typeof(StageResultViewController) },
        { "EndingScene", typeof(EndingViewController) },
        { "FreeModeScene", typeof(FreeModeViewController) },
        { "FreePlayScene", typeof(FreePlayViewController) },
        { "FreeResultScene", typeof(FreeResultViewController) },
        { "TalkScene", typeof(TalkViewController) },
        { "CollectionScene", typeof(CollectionViewController) },
        { "CGListScene", typeof(CGListViewController) },
        { "ScenarioChartScene", typeof(ScenarioChartViewController) },
        { "StageListScene", typeof(StageListViewController) },
        { "ShopScene", typeof(ShopViewController) },
        { "MenuScene", typeof(SettingViewController) },
        { "DebugScene", typeof(DebugViewController) },
    };

    /// <summary>Which component each prefab under Resources/Prefabs makes, and its tag.</summary>
    public static readonly Dictionary<string, Type> Prefabs = new Dictionary<string, Type>
    {
        { "CGCell", typeof(CGCell) },
        { "CGDetailView", typeof(CGDetailViewController) },
        { "Cell", typeof(Cell) },
        { "ChgCoinCell", typeof(ChgCoinCell) },
        { "DLAlertView", typeof(DLAlertView) },
        { "DrawLine", typeof(Image) },
        { "ErrorView", typeof(ErrorView) },
        { "FrowButton", typeof(FrowButton) },
        { "GeneralAlertView", typeof(GeneralAlertView) },
        { "MenuSettingCell", typeof(MenuSettingCell) },
        { "PauseView", typeof(PauseView) },
        { "SelectCell", typeof(SelectCell) },
        { "SelectCell2", typeof(SelectCell2) },
        { "SelectCell3", typeof(SelectCell3) },
        { "SelectNewCell", typeof(StageNewCell) },
        { "ShopCell", typeof(ShopCell) },
        { "StageReleaseCell", typeof(StageReleaseCell) },
        { "StageResultView", typeof(Image) },
        { "TalkPopupView", typeof(TalkPopupViewController) },
    };
    /// <summary>Parts of a scene's controller that the scene keeps hidden until the code shows them.</summary>
    public static readonly Dictionary<string, string[]> Hidden = new Dictionary<string, string[]>
    {
        { "HomeScene", new[] { "tutoView", "tuto_btn", "tuto_pic", "tuto_msg" } },
        { "StagePlayScene", new[] { "keyboard_controller", "start_image", "continue_view", "edrole_title_label", "roleLabel" } },
    };
    static readonly Dictionary<string, string> Tags = new Dictionary<string, string> { { "PauseView", "PAUSEVIEW_TAG" } };

    readonly StringBuilder log = new StringBuilder();
    public bool Quit { get { return Application.quitRequested; } }

    /// <summary>Starts the game as a fresh process would: the boot scene, then frames.</summary>
    public static Player Boot()
    {
        var p = new Player();
        Runtime.Reset();
        PluginStandIns.PluginHooks.ResetAll();
        PlayerPrefs.Reload();
        Application.quitRequested = false;
        Debug.Sink = line => p.log.AppendLine(line);
        Runtime.SceneBuilder = BuildScene;
        Runtime.PrefabMaker = MakePrefab;
        // Unity makes its first objects from the first scene in the build; this stub creates
        // AppDelegate and FadeManager itself, and the 40 frames that follow let AppDelegate's
        // Start load HomeScene.
        new GameObject("AppDelegate").AddComponent<AppDelegate>();
        new GameObject("FadeManager").AddComponent<FadeManager>();
        p.Frames(40);
        return p;
    }

    /// <summary>
    /// Unity loads a scene's saved objects, but here a scene is only a Canvas and one controller
    /// object taken from the Scenes table, and a name not in the table gives false. The object
    /// stays inactive while its component is added and the Hidden parts are switched off, and only
    /// then is it activated.
    /// </summary>
    static bool BuildScene(string name)
    {
        Type controller;
        if (!Scenes.TryGetValue(name, out controller)) return false;
        var canvas = new GameObject("Canvas");
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
        var obj = new GameObject(controller.Name);
        obj.transform.SetParent(canvas.transform, false);
        obj.SetActive(false);
        obj.AddComponent(controller);
        string[] hidden;
        if (Hidden.TryGetValue(name, out hidden))
            foreach (Transform child in obj.transform)
                if (hidden.Contains(child.gameObject.name)) child.gameObject.SetActive(false);
        obj.SetActive(true);
        Transform keyboard = obj.transform.Find("keyboard_controller");
        if (keyboard != null) AddBackspaceKey(keyboard.gameObject);
        return true;
    }

    /// <summary>The keyboard's backspace key works on the keyboard's own field, as the scene wires it.</summary>
    static void AddBackspaceKey(GameObject keyboard)
    {
        var field = keyboard.GetComponent<KeyboadController>().GetComponentInChildren<KeyboardInputField>(true);
        var key = new GameObject("key_backspace");
        key.transform.SetParent(keyboard.transform, false);
        var backspace = key.AddComponent<KeyBackspace>();
        FieldInfo f = typeof(KeyBackspace).GetField("text_field", BindingFlags.Instance | BindingFlags.NonPublic);
        UnityEngine.Object.DestroyImmediate(((Component)f.GetValue(backspace)).gameObject);
        f.SetValue(backspace, field);
    }

    /// <summary>
    /// Unity's Resources.Load returns the saved prefab, but this makes a new object with only the
    /// component listed in Prefabs and the tag in Tags.
    /// </summary>
    static GameObject MakePrefab(string path)
    {
        string name = path.Substring("Prefabs/".Length);
        Type type;
        if (!Prefabs.TryGetValue(name, out type)) return null;
        var go = new GameObject(name);
        string tag;
        if (Tags.TryGetValue(name, out tag)) go.tag = tag;
        Component c = go.AddComponent(type);
        // The layouts and optional parts start hidden, as they are in the prefabs.
        var alert = c as GeneralAlertView;
        if (alert != null) foreach (var v in new[] { alert.type_1, alert.type_2, alert.type_3, alert.type_4, alert.type_5 }) v.gameObject.SetActive(false);
        var cell = c as MenuSettingCell;
        if (cell != null) { cell.cell_switch.gameObject.SetActive(false); cell.cell_button.gameObject.SetActive(false); }
        return go;
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n && !Quit; i++) Runtime.Frame();
    }

    /// <summary>What the game and the stand-ins logged since the last call.</summary>
    public string TakeLog()
    {
        string s = log.ToString();
        log.Clear();
        return s;
    }

    /// <summary>Runs one command, then a few frames; returns what was logged.</summary>
    public string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "call": Call(rest); break;
                case "click": Click(rest); break;
                case "type":
                    foreach (char ch in rest)
                    {
                        // Each character is added straight to the text of the first active
                        // keyboard field, one frame apart, not through the keyboard's keys as a
                        // player's taps would be.
                        var field = ActiveComponents<KeyboardInputField>().FirstOrDefault();
                        if (field == null) { log.AppendLine("no keyboard is open"); break; }
                        field.text += ch;
                        Frames(1);
                    }
                    break;
                case "input":
                    {
                        string[] a = rest.Split(new[] { ' ' }, 2);
                        var field = Named(a[0]).Select(g => g.GetComponents<InputField>().First()).First();
                        field.text = a.Length > 1 ? a[1] : "";
                        field.onEndEdit.Invoke(field.text);
                        break;
                    }
                case "ok": AlertViewController.Answer(true); break;
                case "cancel": AlertViewController.Answer(false); break;
                case "wait":
                    Frames((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Runtime.FrameStep));
                    break;
                case "screen": Screen(); break;
                case "quit": Application.quitRequested = true; break;
                case "": break;
                default: log.AppendLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) { log.AppendLine("! " + e.Message); }
        Frames(4);
        return TakeLog();
    }

    static IEnumerable<T> ActiveComponents<T>()
    {
        return Runtime.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());
    }

    static IEnumerable<GameObject> Named(string name)
    {
        int n = 1;
        int hash = name.IndexOf('#');
        if (hash >= 0) { n = int.Parse(name.Substring(hash + 1)); name = name.Substring(0, hash); }
        var found = Runtime.AllObjects().Where(g => g.activeInHierarchy && g.name == name).Skip(n - 1).Take(1).ToList();
        if (found.Count == 0) throw new Exception("no active object " + name + (hash >= 0 ? "#" + n : ""));
        return found;
    }

    void Call(string rest)
    {
        string[] a = rest.Split(new[] { ' ' }, 3);
        string typeName = a[0];
        int n = 1;
        int hash = typeName.IndexOf('#');
        if (hash >= 0) { n = int.Parse(typeName.Substring(hash + 1)); typeName = typeName.Substring(0, hash); }
        Type type = typeof(AppDelegate).Assembly.GetType(typeName) ?? typeof(GameObject).Assembly.GetType("UnityEngine.UI." + typeName);
        if (type == null) throw new Exception("no type " + typeName);
        var target = Runtime.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>())
            .Where(c => type.IsInstanceOfType(c)).Skip(n - 1).FirstOrDefault();
        if (target == null) throw new Exception("no active " + typeName + "#" + n);
        MethodInfo m = null;
        for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
            m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(x => x.Name == a[1]).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
        if (m == null) throw new Exception("no method " + a[1]);
        ParameterInfo[] ps = m.GetParameters();
        object[] args = ps.Length == 0 ? new object[0] : new[] { ToArg(a.Length > 2 ? a[2] : null, ps[0].ParameterType) };
        try { m.Invoke(target, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    static object ToArg(string s, Type t)
    {
        if (s == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
        if (t == typeof(string)) return s;
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    void Click(string name)
    {
        GameObject g = Named(name).First();
        Toggle toggle = g.GetComponents<Toggle>().FirstOrDefault();
        Button button = g.GetComponents<Button>().FirstOrDefault();
        // In Unity a tap reaches a button through the event system; here onClick is invoked
        // directly, and an object with a toggle but no button has its toggle flipped instead.
        if (button == null && toggle != null) { toggle.isOn = !toggle.isOn; return; }
        if (button == null) { log.AppendLine(name + " is not a button"); return; }
        if (!button.IsInteractable()) { log.AppendLine(name + " is not interactable"); return; }
        button.onClick.Invoke();
    }

    static string PathOf(GameObject g)
    {
        return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
    }

    void Screen()
    {
        log.AppendLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject g in Runtime.AllObjects().Where(x => x.activeInHierarchy))
        {
            foreach (Text t in g.GetComponents<Text>()) if (t.enabled && t.text.Length > 0) log.AppendLine(PathOf(g) + ": " + t.text.Replace("\n", "\\n"));
            foreach (Button b in g.GetComponents<Button>()) log.AppendLine("[button] " + PathOf(g) + (b.IsInteractable() ? "" : " (off)"));
            foreach (Toggle t in g.GetComponents<Toggle>()) log.AppendLine("[switch] " + PathOf(g) + (t.isOn ? " on" : " off"));
        }
        if (AlertViewController.IsOpen) log.AppendLine("[dialog] " + AlertViewController.OpenText);
    }

    public static void Main()
    {
        Player p = Boot();
        Console.Write(p.TakeLog());
        Console.Out.Flush();
        string line;
        while (!p.Quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(p.Run(line));
            Console.Out.Flush();
        }
    }
}
