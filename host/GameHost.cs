// Runs the game as the engine would: registers the scenes built in code, loads the first one and
// steps the frame loop; Run takes one command line and returns what it prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game through the scene registry, the input queue and the frame loop. Every command
/// that acts on the game steps at least one frame, so its effects show in the next command's
/// output.
/// </summary>
public class GameHost
{
    /// <summary>
    /// Fixed step given to every Loop.Frame call here, about 0.0333 s, so one second of waiting is
    /// 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>
    /// The flag sets both the reported platform and which builders the menu and workshop scene
    /// names map to. The registrations happen here, so the host must be constructed before Start
    /// loads any scene.
    /// </summary>
    public GameHost(bool tvOS = false)
    {
        // Set before any scene is loaded, so scripts that read the platform see the chosen value
        // from their first frame.
        Application.platform = tvOS ? RuntimePlatform.tvOS : RuntimePlatform.LinuxPlayer;
        SceneManager.Register("Start", StartScene.Build);
        // The cast to Action gives the conditional expression a type; two bare method groups would
        // not have a common one.
        SceneManager.Register("SN_INTRO", tvOS ? (Action)TvMenuScene.Build : MenuScene.Build);
        SceneManager.Register("SN_LOADING", LoadingScene.Build);
        SceneManager.Register("SN_PLAYSCREEN", PlayScene.Build);
        SceneManager.Register("SN_SCORE", ScoreScene.Build);
        SceneManager.Register("SN_WORKSHOP", tvOS ? (Action)TvWorkshopScene.Build : WorkshopScene.Build);
        SceneManager.Register("SN_MARKET", MarketScene.Build);
        SceneManager.Register("SN_CHEST", ChestScene.Build);
        SceneManager.Register("SN_CREDITS", CreditsScene.Build);
        SceneManager.Register("Test", TestScene.Build);
    }

    // Loads the first scene (or the one given) and runs until the menu (or that scene) has started.
    public void Start(string scene = "Start")
    {
        // The load comes first, then 0.2 s of frames. At 1/30 s per frame that is six frames, so
        // the loaded scene has run its first updates before the first typed command.
        SceneManager.Load(scene);
        Wait(0.2f);
    }

    public void Wait(float seconds)
    {
        // The 1e-4 margin stops float rounding from adding a frame. For 0.2, t runs 0, 0.033 …
        // 0.167, giving six frames, and the seventh value stays above 0.1999. Zero or negative
        // seconds run no frame.
        for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Loop.Frame(FrameTime);
    }

    public string Run(string line)
    {
        // Empty entries are removed, so runs of spaces between words do no harm.
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # print nothing and step no frame.
        if (w.Length == 0 || w[0].StartsWith("#")) return "";
        switch (w[0])
        {
            case "key":
                // The press and the release fall on separate frames, so the game sees the key down
                // on one frame and up on the next.
                Input.PressKey(Key(w[1])); Loop.Frame(FrameTime);
                Input.ReleaseKey(Key(w[1])); Loop.Frame(FrameTime);
                return "";
            case "hold": Input.PressKey(Key(w[1])); Loop.Frame(FrameTime); return "";
            case "release": Input.ReleaseKey(Key(w[1])); Loop.Frame(FrameTime); return "";
            case "touch":
                // The phase name is matched without regard to case, and coordinates are parsed in
                // the invariant culture.
                var phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), w[1], true);
                Input.AddTouch(phase, new Vector2(Num(w[2]), Num(w[3])));
                Loop.Frame(FrameTime);
                return "";
            case "wait": Wait(Num(w[1])); return "";
            case "call":
                // The result is captured before the extra frame runs, so it is the value at the
                // moment of the call.
                string result = Call(w[1], w.Skip(2).ToArray());
                Loop.Frame(FrameTime);
                return result;
            case "press":
                // A tap on the Button or Toggle at that path: it is selected, and only an active, interactable one
                // answers (a Toggle turns on).
                var selectable = GameObject.Find(w[1])?.GetComponent<Selectable>();
                // A missing object, a selectable that is neither Button nor Toggle, or an inactive
                // one returns a message. Nothing is selected and no frame runs.
                if (!(selectable is Button || selectable is Toggle) || !selectable.gameObject.activeInHierarchy) return "press: no active button or toggle " + w[1];
                selectable.Select();
                if (selectable is Button button) button.Press();
                else if (selectable.interactable) ((Toggle)selectable).isOn = true;
                Loop.Frame(FrameTime);
                return "";
            case "slide":
                // A drag of the Slider at that path to the value: its listeners run.
                var slider = GameObject.Find(w[1])?.GetComponent<Slider>();
                // Same guard as press: no slider at the path, or an inactive one, gives a message
                // and no frame.
                if (slider == null || !slider.gameObject.activeInHierarchy) return "slide: no active slider " + w[1];
                slider.value = Num(w[2]); Loop.Frame(FrameTime);
                return "";
            case "texts": return Texts();
            case "scene": return "scene: " + SceneManager.GetActiveScene().name;
            default: return "unknown command: " + w[0];
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same way on any machine locale.
    /// </summary>
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// Case-insensitive, so "space" and "Space" both give KeyCode.Space.
    /// </summary>
    static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);

    // Every visible Text, with its path.
    public static string Texts()
    {
        var sb = new StringBuilder();
        // activeInHierarchy skips a Text under any disabled parent. Lines follow the order of
        // Loop.AllObjects.
        foreach (var go in Loop.AllObjects())
        {
            var text = go.GetComponent<Text>();
            if (go.activeInHierarchy && text != null && text.enabled)
                sb.AppendLine(Path(go.transform) + ": " + text.text);
        }
        // TrimEnd drops the final newline. A scene with no visible text returns an empty string
        // and prints nothing.
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// Builds a slash-joined path from the root down, such as Canvas/Chest1/Key. This is the same
    /// form the press and slide commands pass to GameObject.Find.
    /// </summary>
    public static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    // Called back only by the store or the ad service once paid: a typed command does not stand in for a payment.
    static readonly string[] PaidCallbacks =
    {
        "UIMarketVariables.purchasedProductFromIAP", "Purchaser.OnInitialized", "Purchaser.OnInitializeFailed",
        "Purchaser.ProcessPurchase", "Purchaser.OnPurchaseFailed", "UIChestCtrl.VideoRewarded", "UIGameAnimatorCtr.setVideoRewardCoins",
    };

    // What a button wired to Component.method does; a returned value is printed.
    public static string Call(string target, string[] args)
    {
        // The full "Type.method" text is matched exactly, before any object lookup.
        if (PaidCallbacks.Contains(target)) return "call: " + target + " is called only by the store or the ad service";
        // Splits at the last dot: "UIChestCtrl.toggleChest" gives type "UIChestCtrl" and method
        // "toggleChest". The type is compared by simple name only.
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
        // The first active MonoBehaviour whose type name matches is used. If there are several,
        // the order of Loop.AllObjects decides which.
        var component = Loop.AllObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<MonoBehaviour>())
            .FirstOrDefault(c => c.GetType().Name == typeName);
        if (component == null) return "call: no active " + typeName;
        // Overloads are told apart only by name and argument count, and the first match wins.
        // Non-public methods are included.
        var m = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
        if (m == null) return "call: " + typeName + " has no " + method + " with " + args.Length + " arguments";
        object r;
        // Each typed word is converted to its parameter's type by Parse inside the try, so
        // conversion errors land in the second catch.
        try { r = m.Invoke(component, m.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray()); }
        catch (TargetInvocationException e) { Loop.Report(e.InnerException); return "call: exception " + e.InnerException.Message; }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
        { return "call: bad argument for " + target + ": " + e.Message; }
        // A returned IEnumerator is started as a coroutine on that component and runs over the
        // following frames. Any other non-void result prints as "Type.method = value"; void prints
        // nothing.
        if (r is IEnumerator routine) component.StartCoroutine(routine);
        else if (m.ReturnType != typeof(void)) return typeName + "." + method + " = " + r;
        return "";
    }

    static object Parse(string s, Type type)
    {
        // Strings pass through unchanged, and enum names ignore case. A GameObject argument is
        // found by path; a Component is taken from the object at that path, giving null if either
        // is missing. Anything else goes through Convert.ChangeType, for example "3" to int 3.
        if (type == typeof(string)) return s;
        if (type.IsEnum) return Enum.Parse(type, s, true);
        if (type == typeof(GameObject)) return GameObject.Find(s);
        if (typeof(Component).IsAssignableFrom(type)) return GameObject.Find(s)?.GetComponent(type);
        return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }
}
