// The console host: Unity's part. It builds the scenes and prefabs, runs frames, feeds input from
// commands on standard input and prints what is on screen.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "MenuScene";
        int seed = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : Environment.TickCount & 0xFFFF;
        Engine.Out.WriteLine("seed " + seed);
        Start(scene, seed);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>Empties the world, registers the scenes and prefabs and loads the first scene.</summary>
    public static void Start(string scene, int seed)
    {
        Engine.Reset(seed);
        Scenes.Register();
        Engine.SceneLoaded -= OnSceneLoaded;
        Engine.SceneLoaded += OnSceneLoaded;
        Engine.LoadScene(scene);
    }

    private static void OnSceneLoaded(string name) { Engine.Out.WriteLine("scene " + name); }

    public static void Execute(string line)
    {
        string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "press":
                Input.Press(argument);
                break;
            case "release":
                Input.Release(argument);
                break;
            case "axis":
                string[] parts = argument.Split(' ');
                Input.SetAxis(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture));
                break;
            case "gaze":
                GameObject target = Find(argument);
                if (target != null) Camera.main.transform.LookAt(target.transform.position);
                break;
            case "click":
                GameObject button = Find(argument, o => o.GetComponent<Button>() != null);
                if (button != null) button.GetComponent<Button>().onClick.Invoke();
                break;
            case "show":
                GameObject shown = Find(argument);
                if (shown != null) Engine.Out.Write(Describe(shown));
                break;
            default:
                Engine.Out.WriteLine("unknown command: " + words[0]);
                break;
        }
        if (Engine.QuitRequested) Engine.Out.WriteLine("quit");
    }

    /// <summary>The nearest active object to the main camera with that name (or that name and "(Clone)...").</summary>
    public static GameObject Find(string name, Func<GameObject, bool> filter = null)
    {
        Camera camera = Camera.main;
        Vector3 from = camera == null ? Vector3.zero : camera.transform.position;
        GameObject found = Engine.Objects
            .Where(o => o.activeInHierarchy && (o.name == name || o.name.StartsWith(name + "(")) && (filter == null || filter(o)))
            .OrderBy(o => o.name == name ? 0 : 1).ThenBy(o => (o.transform.position - from).sqrMagnitude).FirstOrDefault();
        if (found == null) Engine.Out.WriteLine("no active object named " + name);
        return found;
    }

    public static string Describe(GameObject go)
    {
        var sb = new StringBuilder();
        sb.AppendLine(go.name + " (" + (go.activeInHierarchy ? "active" : "inactive") + ") at " + go.transform.position + " rotation " + go.transform.rotation.eulerAngles + " scale " + go.transform.localScale);
        foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            sb.AppendLine("  " + c.GetType().Name);
            foreach (var member in Members(c.GetType()))
            {
                object value = member is FieldInfo ? ((FieldInfo)member).GetValue(c) : ((PropertyInfo)member).GetValue(c);
                sb.AppendLine("    " + member.Name + " = " + Format(value));
            }
        }
        return sb.ToString();
    }

    private static MemberInfo[] Members(Type type)
    {
        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        bool stub = type.Assembly == typeof(Component).Assembly;
        return type.GetMembers(flags).Concat(Bases(type).SelectMany(t => t.GetMembers(flags)))
            .Where(m => m is FieldInfo f ? !f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                : m is PropertyInfo p && p.GetIndexParameters().Length == 0 && p.GetMethod != null && p.GetMethod.IsPublic
                    && (stub || p.Name == "enabled") && p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object))
            .GroupBy(m => m.Name).Select(g => g.First()).ToArray();
    }

    private static System.Collections.Generic.IEnumerable<Type> Bases(Type type)
    {
        for (Type t = type.BaseType; t != null && t != typeof(Component); t = t.BaseType) yield return t;
    }

    public static string Format(object value)
    {
        if (value is Material m) return m == null ? "null" : m.color.ToString();
        if (value is UnityEngine.Object o) return o == null ? "null" : o.name;
        if (value == null) return "null";
        if (value is string s) return "\"" + s + "\"";
        if (value is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
        if (value is AnimatorState state) return state.Name;
        PropertyInfo reactive = value.GetType().GetProperty("Value");
        if (reactive != null && value.GetType().FullName.Contains("ReactiveProperty")) return Format(reactive.GetValue(value));
        if (value is ICollection collection) return "[" + collection.Count + "]";
        Type type = value.GetType();
        if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Assembly != typeof(Component).Assembly)
        {
            return "{" + string.Join(", ", type.GetFields().Select(x => x.Name + "=" + Format(x.GetValue(value)))) + "}";
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
