// The start's part of the engine: builds the objects a scene holds, as the scene assets would, for the game's real classes.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Doozy.Runtime.Nody;
using Doozy.Runtime.UIManager.Containers;
using UnityEngine;

public static class Scene
{
    /// <summary>Finds a type of the game or its stand-ins by its short name.</summary>
    public static Type Type(string name) =>
        AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name is "Game" or "Stubs")
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name || t.FullName == name)
        ?? throw new ArgumentException("no such type: " + name);

    /// <summary>
    /// Creates a GameObject holding the components; with a view id ("Category/Name") it holds that UIView first,
    /// hidden, and its show and hide run the view model's OnShowStart and OnHide, as the scene wires them.
    /// Inspector references left empty are filled with blank objects, as a scene holds them.
    /// </summary>
    public static GameObject Create(string name, string viewId, params Type[] types)
    {
        var go = new GameObject(name);
        go.SetActive(false); // inspector values are in place before Awake, as a scene loads them
        if (viewId != null)
        {
            var view = go.AddComponent<UIView>();
            var id = viewId.Split('/');
            view.Id.Category = id[0];
            view.Id.Name = id[1];
        }
        foreach (var t in types)
        {
            var c = go.GetComponent(t) ?? go.AddComponent(t);
            Fill(c, go.transform);
            var view = go.GetComponent<UIView>();
            if (view == null || t == typeof(UIView)) continue;
            if (t.GetMethod("OnShowStart") is MethodInfo show) view.OnShowCallback.Event.AddListener(() => show.Invoke(c, null));
            if (t.GetMethod("OnHide", System.Type.EmptyTypes) is MethodInfo hide) view.OnHideCallback.Event.AddListener(() => hide.Invoke(c, null));
        }
        go.SetActive(true);
        go.GetComponent<UIView>()?.InstantHide(false);
        return go;
    }

    public static T Create<T>(string viewId = null) where T : Component => Create(typeof(T).Name, viewId, typeof(T)).GetComponent<T>();

    /// <summary>
    /// Gives each empty inspector reference of the object (a component, or an element of its lists) a blank object
    /// of its type, and each empty list or array an empty one, as a scene holds them. Within a prefab, references to
    /// game components stay empty (two prefabs could name each other).
    /// </summary>
    public static void Fill(object c, Transform parent, bool games = true)
    {
        for (var t = c.GetType(); t != null && t.Assembly.GetName().Name == "Game"; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var type = f.FieldType;
                var from = type.Assembly.GetName().Name;
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(c) is object v && !(v is UnityEngine.Object o && !o)) continue;
                if (type.IsArray) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) f.SetValue(c, Activator.CreateInstance(type));
                else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && (from == "Stubs" || from == "Game" && games))
                    f.SetValue(c, Blank(type, f.Name, parent, type == typeof(GameObject) || from == "Game"));
            }
    }

    /// <summary>
    /// A blank object under the parent holding the type; an inactive one is a prefab as the scene holds it, not awake
    /// until instantiated.
    /// </summary>
    public static object Blank(Type type, string name, Transform parent, bool prefab)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent, false);
        if (prefab) child.SetActive(false);
        if (type == typeof(GameObject)) return child;
        var c = child.GetComponent(type) ?? child.AddComponent(type);
        Fill(c, child.transform, false);
        return c;
    }

    /// <summary>The launcher scene: the objects it holds, in the order its scripts need them.</summary>
    public static void Launcher(Action<GameManager> inspector, Action<JavaManager> javaInspector = null)
    {
        var java = new GameObject(nameof(JavaManager));
        java.SetActive(false); // its inspector values are in place before Awake builds the device's init data
        var javaManager = java.AddComponent<JavaManager>();
        javaInspector?.Invoke(javaManager);
        java.SetActive(true);
        var gm = Create<GameManager>();
        gm.白色颜色 = Color.white; gm.绿色颜色 = Color.green; gm.蓝色颜色 = Color.blue; gm.红色颜色 = Color.red; gm.金色颜色 = new Color(1f, 0.84f, 0f);
        inspector?.Invoke(gm);
        Create<NetworkFactory>();
        var flows = Create<FlowControllerManager>();
        flows.ControllerList = new[] { "主视图控制器", "二级视图控制器", "修真" }.Select(n => Create(n, null, typeof(FlowController)).GetComponent<FlowController>()).ToList();
        var slider = Create<SliderControl>();
        slider.Pages = Enumerable.Range(1, 5).Select(i => { var page = new GameObject("Page" + i); page.transform.SetParent(slider.transform); return page; }).ToArray();
        Create<小提示视图>("功能页面/小提示");
        Create<提示框视图>("功能页面/提示框");
        Create<确认框视图>("功能页面/确认框");
        Create<冒泡消息视图>("功能页面/冒泡消息");
        var login = Create<游戏登录视图>("功能页面/登录");
        Create<Game0>().LoginView = login.GetComponent<UIView>();
    }

    /// <summary>What a screen shows: its bound properties, and its lists item by item.</summary>
    public static string Show(object model)
    {
        var sb = new System.Text.StringBuilder(model.GetType().Name + (model is Component c && c.GetComponent<UIView>() is UIView v ? $" [{v.Id.Category}/{v.Id.Name} {(v.isVisible ? "shown" : "hidden")}]" : "") + "\n");
        foreach (var p in Bound(model.GetType()))
        {
            var value = p.GetValue(model);
            if (value is IList list && !(value is string))
            {
                sb.Append($"  {p.Name}: {list.Count} item(s)\n");
                foreach (var item in list) sb.Append("    - " + Line(item) + "\n");
            }
            else sb.Append($"  {p.Name} = {Line(value)}\n");
        }
        return sb.ToString();
    }

    static PropertyInfo[] Bound(Type t) => t.GetProperties(BindingFlags.Instance | BindingFlags.Public)
        .Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType.Assembly.GetName().Name == "Game"
                    && !typeof(Peppermint.DataBinding.ICommand).IsAssignableFrom(p.PropertyType)).ToArray();

    static string Line(object v) => v == null ? "null"
        : v is Peppermint.DataBinding.BindableObject || v.GetType().Assembly.GetName().Name == "Game" && v.GetType().IsClass && !(v is string)
            ? string.Join(", ", Bound(v.GetType()).Select(p => p.Name + "=" + (p.GetValue(v) is IList l && !(p.GetValue(v) is string) ? $"[{l.Count}]" : p.GetValue(v))))
            : v.ToString();
}
