using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The typed commands of the host: messages to objects, pointer and key input, waiting, scene
/// loads, and reading state back.
/// </summary>
public static class Commands
{
    /// <summary>Registers the scenes, loads the menu and runs its first frame; a relaunch keeps the saved prefs.</summary>
    public static void Start(bool relaunch = false)
    {
        // The working folder stands for the editor's project folder: LevelDataCopy keeps its file here.
        System.IO.Directory.CreateDirectory("Assets/Resources");
        EngineHost.Reset(relaunch);
        Scenes.Register();
        EngineHost.LoadScene(0);
        EngineHost.Frame();
    }

    /// <summary>Runs one command line; returns what it prints, or null.</summary>
    public static string Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return null;
        switch (words[0])
        {
            case "mouse":
                EngineHost.SetMousePosition(Number(words[1]), Number(words[2]));
                if (words.Length > 3 && words[3] == "down") EngineHost.PressMouse();
                if (words.Length > 3 && words[3] == "up") EngineHost.ReleaseMouse();
                EngineHost.Frame();
                return null;
            case "key":
                EngineHost.PressKey(Enum.Parse<KeyCode>(words[1]));
                EngineHost.Frame();
                return null;
            case "wait":
                EngineHost.RunSeconds(Number(words[1]));
                return null;
            case "scene":
                EngineHost.LoadScene(int.Parse(words[1]));
                EngineHost.Frame();
                return null;
            case "show":
                return $"{words[1]}.{words[2]} = {Format(Show(Find(words[1]), words[2]))}";
            case "pref":
                return $"{words[1]} = {(PlayerPrefs.HasKey(words[1]) ? PlayerPrefs.GetString(words[1], PlayerPrefs.GetInt(words[1]).ToString()) : "(none)")}";
        }
        var target = Find(words[0]);
        if (target == null || !target.activeInHierarchy) return $"no active object {words[0]}";
        object value = words.Length > 2 ? Value(words[1], words[2], target) : words[1].StartsWith("Event_") ? new AnimationEvent() : null;
        target.SendMessage(words[1], value);
        EngineHost.Frame();
        return null;
    }

    /// <summary>
    /// An object by name, or by a path such as Ball1/Grab(Clone) where a later step is a child's name
    /// or its index (CueShop/Content/2); active ones first.
    /// </summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        var candidates = EngineHost.Objects.Where(g => g.name == names[0]).OrderByDescending(g => g.activeInHierarchy);
        foreach (var go in candidates)
        {
            var t = go.transform;
            foreach (var name in names.Skip(1))
            {
                t = int.TryParse(name, out int index) ? (index < t.childCount ? t.GetChild(index) : null)
                    : Enumerable.Range(0, t.childCount).Select(t.GetChild).FirstOrDefault(c => c.name == name);
                if (t == null) break;
            }
            if (t != null) return t.gameObject;
        }
        return null;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// A number, true/false, or another object's name: its Collider, or a Collision with it for
    /// OnCollisionEnter. An animation event (Event_...) carries a blank clip of the typed name, if any.
    /// </summary>
    static object Value(string message, string word, GameObject target)
    {
        if (message.StartsWith("Event_")) return new AnimationEvent { objectReferenceParameter = SceneBuilder.Clip(word) };
        if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) return number;
        if (bool.TryParse(word, out bool flag)) return flag;
        var other = Find(word);
        if (other == null) return word;
        var collider = other.GetComponent<Collider>();
        if (message != "OnCollisionEnter") return collider;
        var relative = (other.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero) - (target.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero);
        return new Collision(collider, relative);
    }

    static object Show(GameObject go, string member)
    {
        if (go == null) return "(no such object)";
        if (member == "activeSelf") return go.activeSelf;
        foreach (var c in go.GetComponents<Component>())
        {
            for (var type = c.GetType(); type != null; type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var field = type.GetField(member, flags);
                if (field != null) return field.GetValue(c);
                var property = type.GetProperty(member, flags);
                if (property != null && property.GetIndexParameters().Length == 0) return property.GetValue(c);
            }
        }
        var animator = go.GetComponent<Animator>();
        return animator != null ? animator.GetBool(member) : "(no such member)";
    }

    static string Format(object value) => value switch
    {
        null => "null",
        string s => s,
        IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
        _ => Convert.ToString(value, CultureInfo.InvariantCulture),
    };
}
