/*
 * Drives the game without a player, from text commands. Start resets the engine and wiring,
 * registers prefabs and scenes, and loads the Loader scene. It then runs frames until another
 * scene is active or a quit is requested, and runs two more seconds after that. Run splits each
 * line into a verb and the rest, sends it to the matching handler, and turns any exception into an
 * "error: ..." line. Handlers that act on objects find them through Objects, which walks the live
 * hierarchy depth-first, so `#n` indices and the `screen` listing share one order. Each acting
 * handler then runs CommandTime seconds of frames, so the game reacts before the next command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

// Unity's part: builds the scenes, starts the game, and carries out the typed commands.
public static class GameHost
{
    /// <summary>
    /// Seconds of engine frames run after every click, press, type or play, so coroutines and
    /// animations that the action starts can move forward before the next command reads the state.
    /// </summary>
    public const float CommandTime = 0.5f;

    /// <summary>
    /// A null dataPath keeps EngineHost.DataPath as it is. Prefabs must register before the Loader
    /// scene loads, because BuildLoader passes Prefabs.Card, Avatar and NetworkManager to
    /// PrefabManager through FillPrefabManager.
    /// </summary>
    public static void Start(string dataPath = null)
    {
        if (dataPath != null)
        {
            EngineHost.DataPath = dataPath;
        }
        EngineHost.Reset();
        Wiring.Reset();
        Prefabs.Register();
        Scenes.Register();
        SceneManager.LoadScene(SceneNames.Loader.ToString());
        // Frames run until the active scene is something other than Loader, or a quit is
        // requested, with a limit of 30 seconds. The extra 2 seconds that follow let the new scene
        // settle.
        EngineHost.RunUntil(() => SceneManager.GetActiveScene().name != SceneNames.Loader.ToString() || EngineHost.QuitRequested, 30f);
        EngineHost.Run(2f);
    }

    // Carries out one command line and returns what it printed (Debug.Log lines go to the console).
    public static string Run(string command)
    {
        // A null command becomes empty, and the line is split only at its first space into a verb
        // and the rest. For example, "click ScrMain.OnSkirmish" gives ["click",
        // "ScrMain.OnSkirmish"]. An empty line gives no words and prints nothing.
        string[] words = (command ?? string.Empty).Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        string rest = words.Length > 1 ? words[1] : string.Empty;
        try
        {
            switch (words[0])
            {
                case "click":
                    return Click(rest);
                case "type":
                    return TypeInto(rest);
                case "play":
                    return PlayCard(rest);
                case "wait":
                    // The seconds are parsed with the invariant culture, so "wait 1.5" means one
                    // and a half seconds whatever the locale. A bad number throws, and the catch
                    // below reports it.
                    EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    return string.Empty;
                case "screen":
                    return Screen();
                case "quit":
                    Application.Quit();
                    return string.Empty;
                default:
                    return "error: unknown command " + words[0];
            }
        }
        catch (Exception e)
        {
            // method.Invoke wraps exceptions from the called method in a
            // TargetInvocationException. Unwrapping it reports the game's own exception type and
            // message, for example "error: NullReferenceException: ...".
            Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            return "error: " + inner.GetType().Name + ": " + inner.Message;
        }
    }

    /// <summary>
    /// The syntax is `click &lt;Type&gt;[#n].&lt;Method&gt; [args...]`. The split happens at the
    /// last dot, so the type part can hold dots of its own. A dot at position 0, or no dot at all,
    /// is rejected. `#n` picks the n-th active component counted from zero, and a non-numeric n
    /// makes int.Parse throw, which is caught by Run.
    /// </summary>
    private static string Click(string text)
    {
        string[] parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return "error: click needs <Type>.<Method>";
        }
        int dot = parts[0].LastIndexOf('.');
        if (dot <= 0)
        {
            return "error: click needs <Type>.<Method>";
        }
        string target = parts[0].Substring(0, dot);
        string methodName = parts[0].Substring(dot + 1);
        int index = 0;
        int hash = target.IndexOf('#');
        if (hash >= 0)
        {
            index = int.Parse(target.Substring(hash + 1));
            target = target.Substring(0, hash);
        }
        Type type = Wiring.FindType(target);
        if (type == null)
        {
            return "error: unknown type " + target;
        }
        string[] args = parts.Skip(1).ToArray();
        // Candidates are the public instance or static methods with that name. A candidate needs
        // at least as many parameters as there are arguments, and no more required parameters than
        // arguments. The candidate with the fewest parameters wins. Given Foo(int a) and Foo(int
        // a, bool b = false), "click X.Foo 3" picks Foo(int a).
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .Where(m => m.Name == methodName && args.Length <= m.GetParameters().Length
                && args.Length >= m.GetParameters().Count(p => !p.IsOptional))
            .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
        // This fallback applies only when no method matched, no arguments were given and the type
        // is a Component. The name is then treated as a button: `onClick` means the object's own
        // Button, and any other name means a Button field.
        if (method == null && args.Length == 0 && typeof(Component).IsAssignableFrom(type))
        {
            return Press(type, index, methodName);
        }
        if (method == null)
        {
            return "error: unknown method " + type.Name + "." + methodName + " for " + args.Length + " arguments";
        }
        // A static method is invoked with no instance. An instance method runs on the index-th
        // active component of the type, which is the first one when no `#` was given.
        object instance = null;
        if (!method.IsStatic)
        {
            instance = Objects(type).Skip(index).FirstOrDefault();
            if (instance == null)
            {
                return "error: no active " + type.Name + (hash >= 0 ? "#" + index : string.Empty);
            }
        }
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        // Arguments fill the leading parameters in order, each converted from text. Any later
        // parameters take their DefaultValue, and the overload filter above guarantees that only
        // optional parameters remain beyond the arguments.
        for (int i = 0; i < parameters.Length; i++)
        {
            values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
        }
        object result = method.Invoke(instance, values);
        EngineHost.Run(CommandTime);
        // The return value is printed through ToString. A null result or an IEnumerator result
        // prints nothing.
        return result != null && !(result is System.Collections.IEnumerator) ? result.ToString() : string.Empty;
    }

    // A button wired in code: `onClick` is the object's own button, another name a Button field of it.
    private static string Press(Type type, int index, string member)
    {
        Component target = Objects(type).Skip(index).FirstOrDefault();
        if (target == null)
        {
            return "error: no active " + type.Name + "#" + index;
        }
        UnityEngine.UI.Button button = member == "onClick" ? target.GetComponent<UnityEngine.UI.Button>()
            : Wiring.Get(target, member) as UnityEngine.UI.Button;
        // A button that is inactive in the hierarchy or not interactable is refused, as it would
        // be for a player. Otherwise onClick.Invoke runs its listeners directly, including the
        // ones Scenes.Listen added.
        if (button == null || !button.gameObject.activeInHierarchy || !button.interactable)
        {
            return "error: no button to press at " + type.Name + "#" + index + "." + member;
        }
        button.onClick.Invoke();
        EngineHost.Run(CommandTime);
        return string.Empty;
    }

    /// <summary>
    /// Strings pass through unchanged. Enums parse case-insensitively, so "ace" gives Rank.ACE.
    /// Bools go through bool.Parse. Any other type goes through ChangeType with the invariant
    /// culture, so "0.5" gives a float. A failed conversion throws and comes back as an error line.
    /// </summary>
    private static object Convert(string text, Type type)
    {
        if (type == typeof(string))
        {
            return text;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }
        if (type == typeof(bool))
        {
            return bool.Parse(text);
        }
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    // A drag of the local player's card (seat 0) onto the discard pile through the card's drag
    // handlers; a locked card ignores it and stays in the hand.
    private static string PlayCard(string text)
    {
        // Exactly two words are required: a rank and a suit, both parsed case-insensitively
        // through Convert.
        string[] parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 2)
        {
            return "error: play needs <RANK> <SUIT>";
        }
        var rank = (Rank)Convert(parts[0], typeof(Rank));
        var suit = (Suit)Convert(parts[1], typeof(Suit));
        // Panel 0 is the local player's seat. Without a UIManager, or when the card is not in that
        // hand, card stays null and the same error is returned.
        CardObject card = UIManager.Instance == null ? null : UIManager.Instance._panels[0].GetCardObject(rank, suit);
        if (card == null)
        {
            return "error: no " + rank + " " + suit + " in the hand";
        }
        // The pointer is placed on the discard pile, and begin, drag and end are called in that
        // order, as the EventSystem would call them, so the card ends its drag over the pile.
        var pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = UIManager.Instance.GetDiscardPilePosition() };
        card.OnBeginDrag(pointer);
        card.OnDrag(pointer);
        card.OnEndDrag(pointer);
        EngineHost.Run(CommandTime);
        return string.Empty;
    }

    private static string TypeInto(string text)
    {
        // The syntax is `type <Type>.<field> <text>`. Only the first space splits, so the text
        // keeps its own spaces, and missing text sets an empty string. Only the first active
        // instance is used, with no `#n`. The field's value must have a public `text` property,
        // which is set by reflection.
        string[] parts = text.Split(' ', 2);
        int dot = parts[0].LastIndexOf('.');
        if (dot <= 0)
        {
            return "error: type needs <Type>.<field> <text>";
        }
        Type type = Wiring.FindType(parts[0].Substring(0, dot));
        if (type == null)
        {
            return "error: unknown type " + parts[0].Substring(0, dot);
        }
        object instance = Objects(type).FirstOrDefault();
        if (instance == null)
        {
            return "error: no active " + type.Name;
        }
        object field = Wiring.Get(instance, parts[0].Substring(dot + 1));
        if (field == null)
        {
            return "error: " + parts[0] + " is not set";
        }
        PropertyInfo property = field.GetType().GetProperty("text");
        if (property == null)
        {
            return "error: " + parts[0] + " has no text";
        }
        property.SetValue(field, parts.Length > 1 ? parts[1] : string.Empty);
        EngineHost.Run(CommandTime);
        return string.Empty;
    }

    // The live objects in hierarchy order, the order of `screen` and of `click <Type>#<n>`.
    private static IEnumerable<GameObject> Hierarchy()
    {
        // The roots are copied to a list before the walk starts, so the walk runs over a fixed set
        // of roots.
        foreach (GameObject root in EngineHost.AllObjects.Where(o => o.transform.parent == null).ToList())
        {
            foreach (GameObject go in Walk(root))
            {
                yield return go;
            }
        }
    }

    /// <summary>
    /// The walk is pre-order and depth-first: an object first, then each child's subtree in sibling
    /// order. A with children B (which holds C) and D yields A, B, C, D.
    /// </summary>
    private static IEnumerable<GameObject> Walk(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            foreach (GameObject child in Walk(go.transform.GetChild(i).gameObject))
            {
                yield return child;
            }
        }
    }

    private static IEnumerable<Component> Objects(Type type)
    {
        // Only objects active in the hierarchy count. GetComponents also returns subclasses of the
        // type, and a GameObject with two matching components yields both. In that case `#1` can
        // be the second component on the same object.
        return Hierarchy().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents(type));
    }

    /// <summary>
    /// The check climbs from the object to its root. The object counts as hidden if it or any
    /// ancestor has a CanvasGroup with alpha at or below 0, or a disabled Canvas. This is separate
    /// from activeInHierarchy.
    /// </summary>
    private static bool Shown(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f)
            {
                return false;
            }
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Names are prepended while climbing to the root, so the path reads root first, for example
    /// "UIManager/Panel0/Hand".
    /// </summary>
    private static string Path(GameObject go)
    {
        var names = new List<string>();
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            names.Insert(0, t.name);
        }
        return string.Join("/", names);
    }

    /// <summary>
    /// The listing starts with the scene, the current menu screen when a UIMenuManager exists, each
    /// visible popup's type, and a loading line. After that comes one line per shown, active object
    /// for each text it displays.
    /// </summary>
    public static string Screen()
    {
        var output = new StringBuilder();
        output.AppendLine("scene: " + SceneManager.GetActiveScene().name);
        if (UIMenuManager.instance != null)
        {
            output.AppendLine("screen: " + UIMenuManager.GetCurrentScrType());
        }
        foreach (Popup popup in Objects(typeof(Popup)).Cast<Popup>().Where(p => p.IsVisible()))
        {
            output.AppendLine("popup: " + popup.GetPopupType());
        }
        if (Loader.Instance != null && Loader.IsLoadingIndicatorActive())
        {
            output.AppendLine("loading indicator");
        }
        foreach (GameObject go in Hierarchy().Where(o => o.activeInHierarchy && Shown(o)))
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                // Each component contributes at most one text. An enabled TextMeshProUGUI or
                // legacy Text gives its text. An enabled Image gives its art name in brackets, but
                // only when Wiring.ArtName returns one for the override sprite.
                string text = c is TMPro.TextMeshProUGUI tmp && tmp.enabled ? tmp.text
                    : c is UnityEngine.UI.Text label && label.enabled ? label.text
                    : c is UnityEngine.UI.Image image && image.enabled && Wiring.ArtName(image.overrideSprite) != null ? "[" + Wiring.ArtName(image.overrideSprite) + "]" : null;
                if (!string.IsNullOrEmpty(text))
                {
                    // Newlines in a text become " | ", so each entry stays on one output line.
                    // Null and empty texts were skipped above.
                    output.AppendLine(Path(go) + ": " + text.Replace("\n", " | "));
                }
            }
        }
        // The final newline is dropped, so Program's WriteLine does not print a blank line.
        return output.ToString().TrimEnd('\n');
    }
}
