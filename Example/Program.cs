/*
 * Runs a console loop. Main builds the screens, then reads one command per line, splits it into
 * words and hands them to Run, which handles its own commands and passes the rest to Forest.Run.
 * Any exception is unwrapped from reflection wrappers and printed, and the loop goes on. Step
 * advances the player loop frame by frame, reporting new sounds and finished bullets. press, set
 * and get reach public members by name through reflection, converting text arguments to the needed
 * types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Does Unity's part: builds the scene, runs the player loop and reads typed commands.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed at start and, with the forest commands, by help.
    /// </summary>
    const string Help = "commands: step [frames] [seconds per frame] | press <Component> <method> [args] | slider <i> <value> | dropdown <i> <value> | map <value>\n" +
        "  set <Type.member> <value> | get <Type.member> | show | text <i> | target <x> <y> <z> | fire <x> <y> <z> <tx> <ty> <tz> [damage] | help | quit";

    /// <summary>
    /// Pairs each fired bullet with its shot number until the bullet object is destroyed.
    /// soundsSeen is how far AudioSource.played has been reported.
    /// </summary>
    static readonly List<KeyValuePair<int, AS_Bullet>> bullets = new List<KeyValuePair<int, AS_Bullet>>();
    static int shots, soundsSeen;

    public static void Main(string[] args)
    {
        // Makes ToString and the conversions below use dots for decimals whatever the machine's
        // locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.BuildScreens();
        Console.WriteLine("Scene built. " + Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces or tabs count as one separator.
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit" || w[0] == "exit") break;
            // A reflection call wraps the target's exception, so the loop unwraps it to print the
            // real message.
            try
            {
                Run(w);
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "help": Console.WriteLine(Help + "\n" + Forest.Help); break;
            // One frame of 1/60 s by default.
            case "step": Step(w.Length > 1 ? int.Parse(w[1]) : 1, w.Length > 2 ? F(w[2]) : 1f / 60f); break;
            case "press": Press(w); break;
            // The value is read back, so any clamping by the slider to its range shows.
            case "slider": Option(w).GetComponent<Slider>().value = F(w[2]); Console.WriteLine("slider " + w[1] + " = " + Option(w).GetComponent<Slider>().value); break;
            case "dropdown": Option(w).GetComponent<Dropdown>().value = int.Parse(w[2]); Console.WriteLine("dropdown " + w[1] + " = " + w[2]); break;
            // Panel 7 is the only settings panel given a Dropdown.
            case "map": Scene.settings.optionPanels[7].GetComponent<Dropdown>().value = int.Parse(w[1]); Console.WriteLine("map dropdown = " + w[1]); break;
            case "set": SetMember(w[1], w[2]); Console.WriteLine(w[1] + " = " + Format(GetMember(w[1]))); break;
            case "get": Console.WriteLine(w[1] + " = " + Format(GetMember(w[1]))); break;
            case "show": Show(); break;
            case "text": Console.WriteLine("[" + w[1] + "] " + Option(w).GetComponentInChildren<Text>().text); break;
            case "target":
                Scene.BuildTarget(V(w, 1));
                Console.WriteLine("target built at " + V(w, 1) + " with body, head and obstacle (2 m to its right)");
                break;
            case "fire":
                AS_Bullet b = Scene.Fire(V(w, 1), V(w, 4), w.Length > 7 ? int.Parse(w[7]) : 20);
                // Shot numbers start at 1.
                bullets.Add(new KeyValuePair<int, AS_Bullet>(++shots, b));
                Console.WriteLine("bullet " + shots + " fired from " + V(w, 1) + " towards " + V(w, 4) + ", damage " + b.Damage);
                break;
            default:
                // Reached only when the word is not one of this program's commands.
                if (!Forest.Run(w)) throw new ArgumentException("unknown command '" + w[0] + "' (type help)");
                break;
        }
    }

    /// <summary>
    /// In edit mode with a forest built, UpdateFunk runs after each frame. hit is true when any new
    /// sound was played that frame, and it is shared by every bullet found gone in the same frame.
    /// </summary>
    static void Step(int frames, float dt)
    {
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.RunFrame(dt);
            if (!Application.isPlaying && Forest.altTrees != null) Forest.manager.UpdateFunk();
            bool hit = soundsSeen < AudioSource.played.Count;
            for (; soundsSeen < AudioSource.played.Count; soundsSeen++)
                Console.WriteLine("sound " + AudioSource.played[soundsSeen].Key.name + " played at " + AudioSource.played[soundsSeen].Value);
            // A destroyed bullet compares false, so this picks the bullets destroyed so far;
            // ToList lets them be removed while looping.
            foreach (var shot in bullets.Where(s => !s.Value).ToList())
            {
                bullets.Remove(shot);
                Console.WriteLine("bullet " + shot.Key + (hit ? " is gone" : " hit nothing and is gone"));
            }
        }
        Console.WriteLine("stepped " + frames + " frame(s); time " + Time.time.ToString("F3") + " s");
    }

    static GameObject Option(string[] w) { return Scene.balistic.optionBalistic[int.Parse(w[1])]; }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Reads three words from index at: fire uses 1–3 for the start and 4–6 for the target.
    /// </summary>
    static Vector3 V(string[] w, int at) { return new Vector3(F(w[at]), F(w[at + 1]), F(w[at + 2])); }

    static Type FindType(string name)
    {
        // The game assembly is searched before Unity's, and a simple or a full name matches; the
        // first match wins.
        Type t = typeof(Main).Assembly.GetTypes().Concat(typeof(Time).Assembly.GetTypes()).FirstOrDefault(x => x.Name == name || x.FullName == name);
        if (t == null) throw new ArgumentException("no type " + name);
        return t;
    }

    static object Instance(Type t)
    {
        object o = UnityEngine.Object.FindObjectOfType(t);
        if (o == null) throw new ArgumentException("no " + t.Name + " in the scene");
        return o;
    }

    static void Press(string[] w)
    {
        Type t = FindType(w[1]);
        string[] a = w.Skip(3).ToArray();
        // Overloads are told apart only by argument count; the first public method with that name
        // and count is used.
        MethodInfo m = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(x => x.Name == w[2] && x.GetParameters().Length == a.Length);
        if (m == null) throw new ArgumentException("no public " + w[2] + " with " + a.Length + " argument(s) on " + t.Name);
        object[] values = m.GetParameters().Select((p, i) => Convert(a[i], p.ParameterType)).ToArray();
        object result = m.Invoke(m.IsStatic ? null : Instance(t), values);
        Console.WriteLine(t.Name + "." + m.Name + " done" + (m.ReturnType == typeof(void) ? "" : ": " + Format(result)));
    }

    static object Convert(string s, Type type)
    {
        if (type == typeof(GameObject))
        {
            string[] p = s.Split(':');
            if (p[0] == "panel") return Scene.settings.optionPanels[int.Parse(p[1])];
            if (p[0] == "option") return Scene.balistic.optionBalistic[int.Parse(p[1])];
            throw new ArgumentException("a GameObject argument is panel:<i> or option:<i>");
        }
        // "camera" is the forest camera; anything else is a forest id or "copy:n".
        if (type == typeof(Transform)) return s == "camera" ? Forest.camera.transform : Forest.Object(s);
        if (type == typeof(Vector3))
        {
            // Written "x,y,z" with no spaces, as spaces split the command.
            string[] p = s.Split(',');
            return new Vector3(F(p[0]), F(p[1]), F(p[2]));
        }
        return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Splits at the last dot, so "UnityEngine.Time.timeScale" is type "UnityEngine.Time" with
    /// member "timeScale". An instance member uses the first object of that type found in the
    /// scene.
    /// </summary>
    static MemberInfo Member(string path, out object target)
    {
        int dot = path.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("write Type.member");
        Type t = FindType(path.Substring(0, dot));
        MemberInfo m = t.GetMember(path.Substring(dot + 1), BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault();
        if (m == null) throw new ArgumentException("no member " + path);
        bool isStatic = m is FieldInfo f ? f.IsStatic : ((PropertyInfo)m).GetGetMethod().IsStatic;
        target = isStatic ? null : Instance(t);
        return m;
    }

    static object GetMember(string path)
    {
        MemberInfo m = Member(path, out object target);
        return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target);
    }

    static void SetMember(string path, string value)
    {
        MemberInfo m = Member(path, out object target);
        if (m is FieldInfo f) f.SetValue(target, Convert(value, f.FieldType));
        else ((PropertyInfo)m).SetValue(target, Convert(value, ((PropertyInfo)m).PropertyType));
    }

    static string Format(object o)
    {
        // Arrays are formatted element by element, recursively: an int array {1, 2} prints "[1,
        // 2]".
        if (o is Array a) return "[" + string.Join(", ", a.Cast<object>().Select(Format)) + "]";
        return o == null ? "null" : System.Convert.ToString(o, CultureInfo.InvariantCulture);
    }

    static void Show()
    {
        GameObject[] o = Scene.balistic.optionBalistic;
        for (int i = 0; i < o.Length; i++)
        {
            Text t = o[i].GetComponentInChildren<Text>();
            if (t != null && t.text != "") Console.WriteLine("[" + i + "] " + t.text);
        }
        // Options 36 and 37 are Plain in the scene, so they have no Text and are reported by
        // rotation instead.
        Console.WriteLine("dial 36 z " + o[36].transform.localEulerAngles.z.ToString("F1") + ", wind dial 37 z " + o[37].transform.localEulerAngles.z.ToString("F1"));
        Console.WriteLine("spinning object z " + ((AS_rotation)UnityEngine.Object.FindObjectOfType(typeof(AS_rotation))).transform.localEulerAngles.z.ToString("F1"));
        Console.WriteLine("panels 135/136: " + On(o[135]) + "/" + On(o[136]) + "; settings panels: " +
            string.Join(" ", Scene.settings.optionPanels.Select((p, i) => i + "=" + On(p))));
        Console.WriteLine("scenes asked for: " + (SceneManager.requestedScenes.Count == 0 ? "none" : string.Join(", ", SceneManager.requestedScenes)));
    }

    /// <summary>
    /// activeSelf is the object's own flag, regardless of whether its parents are active.
    /// </summary>
    static string On(GameObject go) { return go.activeSelf ? "shown" : "hidden"; }
}
