// The start: does the engine's part for the game's real classes. It builds the launcher scene, runs the frame
// loop and takes typed commands on standard input (one a line; `help` lists them), so a run can be scripted.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using Doozy.Runtime.Nody;
using Doozy.Runtime.Signals;
using Doozy.Runtime.UIManager.Components;
using Peppermint.DataBinding;
using UnityEngine;

/// <summary>
/// Each stdin line is handled by Do on the main thread between engine ticks, and member paths are
/// resolved by reflection starting from the live component of the named type.
/// </summary>
static class Program
{
    /// <summary>
    /// Printed for any unknown command word, which includes `help` itself.
    /// </summary>
    const string Help = @"new <Type>[,<Type>...] [Category/Name]   create a GameObject holding the components (and that UIView)
set <Type>.<member> <value>              set an inspector field, a static field or a bound property (a path: <Type>.列表[0].名字)
add <Type>.<list> [member=""a b"" ...]     append an element to a list or array field (a GameObject or component: a prefab, name=)
get <Type>.<path>                        print the value at the path (<Type>.Target.activeSelf)
press <Type>.<command>                   run a bound command of a view or of a list row (<Type>.列表[1].按钮)
click <object name>                      click the UIButton on that object
tap <Type> <x,y>                         a pointer click on the component at that screen point
find <object name>                       print whether such objects are in the scene, active, and where
call <Type>.<method> [args...]           call a method of the live component (what another script would call)
signal <category> <name> [message]       send a Doozy signal
node <name>                              open a flow node
showview|hideview <Category/Name>        show or hide a UIView
run <seconds>                            run that many seconds of frames
pause true|false                         the app goes to the background or comes back (OnApplicationPause)
show [<Type>]                            print a view's bound values and lists (alone: the bound sources)
quit";

    static void Main(string[] args)
    {
        // Each name=value argument is split at its first '=' only, so "a=b=c" gives the name "a"
        // and the value "b=c".
        var given = args.Where(a => a.Contains('=')).Select(a => a.Split('=', 2)).ToList();
        // A name that is a public field of JavaManager goes to that object, and every other name
        // goes to GameManager.
        bool java(string[] a) => typeof(JavaManager).GetField(a[0]) != null;
        // JavaManager's values are set while its object is still inactive, before Awake;
        // GameManager's are set after Create has activated it.
        Scene.Launcher(gm => given.Where(a => !java(a)).ToList().ForEach(a => Set(gm, a[0], a[1])),
            jm => given.Where(java).ToList().ForEach(a => Set(jm, a[0], a[1])));
        var input = new BlockingCollection<string>();
        // Input is read on a background thread so frames keep ticking while no line has arrived;
        // the end of stdin completes the collection, which ends the loop below.
        new Thread(() => { for (string l; (l = Console.ReadLine()) != null;) input.Add(l); input.CompleteAdding(); }) { IsBackground = true }.Start();
        Engine.RunFrames(2);
        while (!input.IsCompleted)
        {
            // TryTake waits up to 30 ms; on a timeout line is null and a frame still ticks, so
            // time passes without input.
            var line = input.TryTake(out var l, 30) ? l.Trim() : null;
            if (line == "quit") break;
            // Do and Tick share one try, so a failing command skips that frame's tick; reflection
            // wraps exceptions in TargetInvocationException, so the inner message is printed
            // instead.
            try { if (line != null) Do(line); Engine.Tick(); }
            catch (Exception e) { Console.WriteLine("! " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
        }
    }

    static void Do(string line)
    {
        // The limit of three parts keeps the rest of the line in the third word, e.g. "signal UI
        // Back hi there" gives "UI" and "Back hi there".
        var w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without an echo.
        if (w.Length == 0 || line.StartsWith("#")) return;
        Console.WriteLine("> " + line);
        string arg(int i) => w.Length > i ? w[i] : null;
        switch (w[0])
        {
            case "new":
                // The first type names the object: "A,B" builds object "A" holding A and B;
                // without a view id no UIView is added.
                Scene.Create(w[1].Split(',')[0], arg(2), w[1].Split(',').Select(Scene.Type).ToArray());
                break;
            // A missing value sets "", which numeric conversion rejects.
            case "set": Set(Owner(w[1]), Last(w[1]), arg(2) ?? ""); break;
            // Each member=value pair may quote a value with spaces: `name="a b" level=3` gives
            // ("name", "a b") and ("level", "3").
            case "add": Add(w[1], System.Text.RegularExpressions.Regex.Matches(arg(2) ?? "", "(\\S+?)=(\"[^\"]*\"|\\S*)").Select(m => new[] { m.Groups[1].Value, m.Groups[2].Value.Trim('"') })); break;
            case "get": Console.WriteLine(Get(Owner(w[1]), Last(w[1])) ?? "null"); break;
            // A member that is not an ICommand throws on the cast, and Main prints that error.
            case "press": ((ICommand)Get(Owner(w[1]), Last(w[1]))).Execute(); break;
            case "click":
                // The name is everything after "click ", so names with spaces work.
                GameObject.Find(line.Substring(6)).GetComponent<UIButton>().Click();
                break;
            case "tap":
                ((UnityEngine.EventSystems.IPointerClickHandler)Live(w[1])).OnPointerClick(new UnityEngine.EventSystems.PointerEventData { position = (Vector2)(Vector3)Convert(w[2], typeof(Vector3)) });
                break;
            case "find":
                // Engine.Objects is searched, so inactive objects are listed too.
                var found = Engine.Objects.Where(g => g.name == line.Substring(5)).ToList();
                foreach (var g in found) Console.WriteLine($"{g.name}: {(g.activeInHierarchy ? "active" : "inactive")} at {g.transform.position}");
                if (found.Count == 0) Console.WriteLine("not in the scene");
                break;
            case "call":
            {
                var target = Live(w[1]);
                // The first method with that name is taken, whatever its overloads; if none
                // exists, First throws.
                var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).First(x => x.Name == Member(w[1]));
                var given = arg(2)?.Split(' ') ?? new string[0];
                // Parameters past those given take their declared defaults.
                var r = m.Invoke(target, m.GetParameters().Select((p, i) => i < given.Length ? Convert(given[i], p.ParameterType) : p.DefaultValue).ToArray());
                // A returned IEnumerator is started as a coroutine on the target, as a caller's
                // StartCoroutine would.
                if (r is System.Collections.IEnumerator e) ((MonoBehaviour)target).StartCoroutine(e);
                break;
            }
            // w[2] holds the signal name and an optional message: "Back hi there" sends "Back"
            // with "hi there"; a lone name sends "".
            case "signal": Signal.Send(w[1], w[2].Split(' ')[0], w[2].Contains(' ') ? w[2].Substring(w[2].IndexOf(' ') + 1) : ""); break;
            // The node name goes to every FlowController in the scene.
            case "node": foreach (var f in UnityEngine.Object.FindObjectsOfType<FlowController>()) f.SetActiveNodeByName(w[1]); break;
            case "showview": View(w[1]).Show(); break;
            case "hideview": View(w[1]).Hide(); break;
            case "run": Engine.RunSeconds(float.Parse(w[1])); break;
            case "pause": Engine.Pause(bool.Parse(w[1])); break;
            case "show":
                if (w.Length > 1) Console.Write(Scene.Show(Live(w[1])));
                else foreach (var source in BindingManager.Instance.Sources) Console.WriteLine(source.Key);
                break;
            default: Console.WriteLine(Help); break;
        }
    }

    /// <summary>
    /// The id is matched as "Category/Name"; First throws when no view matches.
    /// </summary>
    static Doozy.Runtime.UIManager.Containers.UIView View(string id) =>
        Doozy.Runtime.UIManager.Containers.UIView.database.First(v => v.Id.Category + "/" + v.Id.Name == id);

    /// <summary>The live component named by "Type" or "Type.member": the last one created.</summary>
    static Component Live(string spec)
    {
        var type = Scene.Type(spec.Split('.')[0]);
        // IsInstanceOfType lets a subclass match the named type.
        return Engine.Objects.SelectMany(g => g.GetComponents<Component>()).LastOrDefault(type.IsInstanceOfType)
               ?? throw new ArgumentException("no live " + type.Name);
    }

    /// <summary>
    /// Everything after the first dot, e.g. "Game0.Start" gives "Start"; with no dot IndexOf is -1,
    /// so the whole string is returned.
    /// </summary>
    static string Member(string spec) => spec.Substring(spec.IndexOf('.') + 1);

    /// <summary>The path's last member: "列表[0].名字" of "Type.列表[0].名字" gives "名字".</summary>
    static string Last(string spec) => spec.Substring(spec.LastIndexOf('.') + 1);

    /// <summary>The object that holds the path's last member: the live component, or a row reached through it.</summary>
    static object Owner(string spec) => spec.Split('.').Skip(1).SkipLast(1).Aggregate((object)Live(spec), Get);

    /// <summary>A field or property of the object, with an optional list index: 列表[2].</summary>
    static object Get(object target, string member)
    {
        var name = member.Split('[')[0];
        var t = target.GetType();
        // A public property is tried first; otherwise a field of any access, instance or static.
        var v = t.GetProperty(name) is PropertyInfo p ? p.GetValue(target)
            : (t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new ArgumentException("no member " + name)).GetValue(target);
        // Only one index is read: "列表[2]" splits into "列表", "2" and "", so row 2 is returned.
        return member.Contains('[') ? ((System.Collections.IList)v)[int.Parse(member.Split('[', ']')[1])] : v;
    }

    /// <summary>Appends an element to the list or array at the path: an inactive blank object for a GameObject or a component, else a new one filled as `new` fills.</summary>
    static void Add(string spec, System.Collections.Generic.IEnumerable<string[]> members)
    {
        var owner = Owner(spec);
        var field = Last(spec);
        var list = (System.Collections.IList)Get(owner, field);
        // The element type comes from the array, or from the list's first generic argument.
        var type = list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments()[0];
        var parent = Live(spec).transform;
        object item;
        // GameObject and component elements are inactive blank objects under the live component;
        // other types need a parameterless constructor.
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) item = Scene.Blank(type, type.Name, parent, true);
        else Scene.Fill(item = Activator.CreateInstance(type), parent);
        foreach (var m in members)
            Set(m[0].Split('.').SkipLast(1).Aggregate(item, Get), m[0].Split('.').Last(), m[1]);
        // Arrays cannot grow, so a copy one longer is built and written back through Set.
        if (list.IsFixedSize)
        {
            var grown = Array.CreateInstance(type, list.Count + 1);
            list.CopyTo(grown, 0);
            grown.SetValue(item, list.Count);
            Set(owner, field, grown);
        }
        else list.Add(item);
    }

    static void Set(object target, string member, object value)
    {
        var t = target.GetType();
        // Strings are converted to the member's type, while other values, such as the grown array
        // in Add, are assigned as they are.
        if (t.GetProperty(member) is PropertyInfo p) p.SetValue(target, value is string s ? Convert(s, p.PropertyType) : value);
        else
        {
            var f = t.GetField(member, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new ArgumentException("no member " + member);
            f.SetValue(target, value is string s ? Convert(s, f.FieldType) : value);
        }
    }

    /// <summary>
    /// Enums parse by name, Color by an HTML string such as "#FF0000", and Vector3 from "x,y[,z]":
    /// "1,2" gives (1,2,0); a Color that fails to parse falls through to ChangeType.
    /// </summary>
    static object Convert(string value, Type type) =>
        type.IsEnum ? Enum.Parse(type, value) : type == typeof(Color) && ColorUtility.TryParseHtmlString(value, out var c) ? c
        : type == typeof(Vector3) ? new Vector3(float.Parse(value.Split(',')[0]), float.Parse(value.Split(',')[1]), value.Split(',').Length > 2 ? float.Parse(value.Split(',')[2]) : 0)
        : System.Convert.ChangeType(value, type);
}
