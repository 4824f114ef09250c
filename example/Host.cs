/*
 * Turns lines of text into engine actions so a game can be driven without a Unity player. Run
 * splits a line into words, skips blanks and # comments, and hands the rest to Command. Command
 * loads scenes, steps frames, queues input, or reads, writes and calls component members by
 * reflection. Objects are named by paths that Find resolves from the active scene's roots, and
 * members as Component.member through Member. Parse turns argument words into typed values and
 * Format turns values back into text. Errors from a command are printed rather than thrown, so one
 * bad line does not end a script.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//Does Unity's part as a host: loads scenes, runs frames, and passes on input, inspector edits and UI events
public class Host
{
    /// <summary>
    /// Reflection reaches private and static members too, so commands can read, set or call any
    /// member a component declares.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Set by the first non-empty line; after that no scene is loaded implicitly.
    /// </summary>
    bool begun;

    public Host()
    {
        // Set before any line is run, since the very first line can already load a scene.
        SceneManager.builder = Scenes.Build;
    }

    public void Run(string line)
    {
        //A word in quotes may hold spaces
        List<string> words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToList();
        // An empty line, or one whose first word starts with #, does nothing, not even the
        // implicit menu load; set "Canvas/Scoped Sensitivity" Slider.value 1 gives four words, the
        // quoted path without its quotes.
        if (words.Count == 0 || words[0].StartsWith("#")) { return; }
        if (!begun)
        {
            begun = true;
            // A script that starts with scene picks its own first scene; any other first command
            // runs in Main Menu.
            if (words[0] != "scene") { Load("Main Menu"); }
        }
        try
        {
            Command(words);
        }
        catch (Exception e)
        {
            // Method.Invoke wraps what the called method throws, so the inner exception is shown
            // to report the real cause.
            e = e is TargetInvocationException ? e.InnerException : e;
            Console.WriteLine("Error: " + e.GetType().Name + ": " + e.Message);
        }
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Load();
    }

    void Command(List<string> words)
    {
        switch (words[0])
        {
            // The remaining words are joined with spaces, so scene names need no quotes: scene
            // Tower Of Turrets.
            case "scene": Load(string.Join(" ", words.Skip(1))); break;
            case "frames": Frames(int.Parse(words[1])); break;
            // Seconds become whole frames, rounded up, so the game time passed is at least the
            // wait; any positive wait runs at least one frame and wait 0 runs none.
            case "wait": Frames((int)Math.Ceiling(Number(words[1]) / Time.deltaTime)); break;
            // Key names are KeyCode enum names, such as I; an unknown name throws, and Run prints
            // it.
            case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(words[1])); break;
            case "release": Input.keysUp.Add(Enum.Parse<KeyCode>(words[1])); break;
            case "mouse": Input.mouseDown[int.Parse(words[1])] = true; break;
            case "mouseup": Input.mouseUp[int.Parse(words[1])] = true; break;
            case "scroll": Input.mouseScrollDelta = new Vector2(0, Number(words[1])); break;
            case "move": Input.axes["Mouse X"] = Number(words[1]); Input.axes["Mouse Y"] = Number(words[2]); break;
            case "point":
                // Any button word other than right means left; the word is required, or indexing
                // throws and Run prints it.
                PointerEventData pointer = new PointerEventData { button = words[2] == "right" ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left };
                // The InputButton value doubles as the mouse index, Left 0 and Right 1, so code
                // polling Input also sees the button held.
                Input.mouseDown[(int)pointer.button] = true;
                // Only the first IPointerDownHandler on the object gets the press; no up event is
                // sent, so a mouseup line releases the button.
                Find(words[1]).GetComponent<IPointerDownHandler>().OnPointerDown(pointer);
                break;
            case "send":
                (object target, Type type, string name) = Member(words[1], words[2]);
                // Overloads are chosen by name and by having at least as many parameters as words
                // given, first match wins; for send Tonk ModifierHandler.ApplyBuff Speed 2 1,
                // three words follow, so a method with three or more parameters is taken.
                MethodInfo method = type.GetMethods(Members).First(m => m.Name == name && m.GetParameters().Length >= words.Count - 3);
                // Each given word fills one parameter and is parsed alone; parameters past the
                // given words take their declared defaults.
                object[] args = method.GetParameters().Select((p, i) => i + 3 < words.Count ? Parse(words.GetRange(i + 3, 1), p.ParameterType) : p.DefaultValue).ToArray();
                // Static methods are invoked without a target, so the component need not be on the
                // object for them.
                method.Invoke(method.IsStatic ? null : target, args);
                break;
            case "set":
                (target, type, name) = Member(words[1], words[2]);
                // A field of that name wins over a property; all words after the member make one
                // value, three numbers for a Vector3 as in set Tonk Transform.position 10 0.5 0,
                // or one word per element for an array or list.
                if (type.GetField(name, Members) is FieldInfo field) { field.SetValue(target, Parse(words.Skip(3).ToList(), field.FieldType)); }
                else { PropertyInfo p = type.GetProperty(name, Members); p.SetValue(target, Parse(words.Skip(3).ToList(), p.PropertyType)); }
                break;
            case "get":
                (target, type, name) = Member(words[1], words[2]);
                object value = type.GetField(name, Members) is FieldInfo f ? f.GetValue(target) : type.GetProperty(name, Members).GetValue(target);
                Console.WriteLine(words[2] + " = " + Format(value));
                break;
            case "add":
                int cut = words[1].LastIndexOf('/');
                // For add Tonk/Burn DamageOverTimeTracker the cut is at 4, so an object named Burn
                // is made under Tonk; a path without a slash makes a new root, and an existing
                // object just gains the component.
                GameObject go = Find(words[1], false) ?? Scenes.Obj(words[1].Substring(cut + 1), cut < 0 ? null : Find(words[1].Substring(0, cut)));
                go.AddComponent(Type(words[2]));
                break;
            case "spawn":
                // Three numbers after the resource path give the position, otherwise the origin;
                // the copy is always unrotated.
                Vector3 at = words.Count > 2 ? (Vector3)Parse(words.Skip(2).ToList(), typeof(Vector3)) : new Vector3();
                UnityEngine.Object.Instantiate(Resources.Load(words[1]), at, Quaternion.identity);
                break;
            case "screen":
                foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) { Screen(root, root.name); }
                break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    static void Frames(int count)
    {
        // Stops early once the application is quitting, so a long wait does not keep stepping a
        // closed game.
        for (int i = 0; i < count && !Application.quitting; i++) { Engine.Frame(); }
    }

    /// <summary>
    /// Invariant culture keeps 0.5 readable on any locale; a bad number throws FormatException,
    /// which Run prints.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Lookups are cached by simple name for the rest of the process, across scenes.
    /// </summary>
    static Dictionary<string, Type> types = new Dictionary<string, Type>();

    static Type Type(string name)
    {
        if (!types.ContainsKey(name))
        {
            // The game assembly is searched before the engine one and the first type with that
            // exact simple name wins; an unknown name throws from First.
            types[name] = new[] { typeof(GameControl).Assembly, typeof(GameObject).Assembly }.SelectMany(x => x.GetTypes()).First(t => t.Name == name);
        }
        return types[name];
    }

    //A path from a scene root, as a/b/c; #N is the Nth child
    static GameObject Find(string path, bool needed = true)
    {
        Transform at = null;
        foreach (string step in path.Split('/'))
        {
            // #N picks by position, among scene roots for the first step and among children after
            // it; an index out of range throws instead of giving null.
            int index = step.StartsWith("#") ? int.Parse(step.Substring(1)) : -1;
            GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects();
            // Among roots sharing a name the first in scene order is taken, so Tonk names the
            // first Tonk root.
            at = at == null ? (index >= 0 ? roots[index].transform : roots.FirstOrDefault(r => r.name == step)?.transform)
                : (index >= 0 ? at.GetChild(index) : at.Find(step));
            if (at == null) { break; }
        }
        // With needed false a missing object gives null, which add uses to decide whether to
        // create one.
        if (at == null && needed) { throw new ArgumentException("no object " + path); }
        return at?.gameObject;
    }

    //Component.member on the object at path
    static (object, Type, string) Member(string path, string member)
    {
        string[] parts = member.Split('.');
        Type type = Type(parts[0]);
        GameObject go = Find(path);
        // GameObject and Transform are not fetched with GetComponent; any other type is, and gives
        // null if the object lacks it. Only the text after the first dot is the member name.
        return (type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : go.GetComponent(type), type, parts[1]);
    }

    static object Parse(List<string> words, Type type)
    {
        if (type == typeof(Vector3)) { return new Vector3(Number(words[0]), Number(words[1]), Number(words[2])); }
        // Arrays and generic types such as List<int> take one word per element, the generic one
        // built by passing the filled array to its constructor, so SaveInfo.treeXP 100 0 0 0 0 0 0
        // 0 gives a list of eight.
        if (type.IsArray || type.IsGenericType)
        {
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            Array array = Array.CreateInstance(element, words.Count);
            for (int i = 0; i < words.Count; i++) { array.SetValue(Parse(words.GetRange(i, 1), element), i); }
            return type.IsArray ? array : Activator.CreateInstance(type, array);
        }
        if (type.IsEnum) { return Enum.Parse(type, words[0]); }
        if (type == typeof(GameObject)) { return Find(words[0]); }
        // A component is named by the path of its object, and the first component of that type
        // there is used.
        if (typeof(Component).IsAssignableFrom(type)) { return Find(words[0]).GetComponent(type); }
        // Numbers, bools and strings come from the words joined back with spaces; bool accepts
        // True or true.
        return Convert.ChangeType(string.Join(" ", words), type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Destroyed Unity objects test false and print null like real nulls; strings come before
    /// IEnumerable so they are not listed as characters. Numbers and enums print in invariant form,
    /// while bool, Vector3 and Color fall to their own ToString.
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o when !o => "null",
        string s => s,
        IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString()
    };

    //Each active object that shows something: its text, its image's colour, its slider's or dropdown's value
    static void Screen(GameObject go, string path)
    {
        // An inactive object ends the walk for its whole subtree, so hidden panels print nothing.
        if (!go.activeInHierarchy) { return; }
        if (go.GetComponent<TMP_Text>() is TMP_Text text) { Console.WriteLine(path + ": " + text.text); }
        if (go.GetComponent<Image>() is Image image) { Console.WriteLine(path + ": " + image.color); }
        if (go.GetComponent<Slider>() is Slider slider) { Console.WriteLine(path + ": " + Format(slider.value)); }
        // An index outside the options leaves the text empty after the index.
        if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown) { Console.WriteLine(path + ": " + dropdown.value + " " + dropdown.options.ElementAtOrDefault(dropdown.value)?.text); }
        // Child paths extend the parent's with /name, the form Find reads back, though Find takes
        // the first sibling when names repeat.
        for (int i = 0; i < go.transform.childCount; i++) { Screen(go.transform.GetChild(i).gameObject, path + "/" + go.transform.GetChild(i).name); }
    }
}
