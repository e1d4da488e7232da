// The host's commands: wait, call, click, get, set, enter, key, peer, quit (see README).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the running scenes from text. Start resets the engine, registers the scenes, loads Intro
/// and runs one frame; each later line goes to Execute, which splits it on spaces and dispatches on
/// the first word. get, set and call name a member as T.member or object/T.member. Target turns the
/// head into a component instance, or into a Type for statics; Read and Write walk fields, then
/// properties, up the base types; Convert parses string arguments; Format prints results. An
/// exception inside a command is caught and logged as an error.
/// </summary>
public static class Host
{
    /// <summary>
    /// One frame is 1/40 s, or 0.025 s. Both wait and key advance by this step.
    /// </summary>
    public const float Step = 1f / 40f;
    // The store stays unpaid to the player: neither its stand-in nor the game's bank takes a call or set.
    static readonly string[] Store = { "UM_InAppPurchaseManager", "InappSingleton" };
    /// <summary>
    /// Covers public and private, instance and static members; FlattenHierarchy adds public and
    /// protected statics declared on base types.
    /// </summary>
    const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

    // A fresh engine with the game's scenes, Intro loaded and its first frame run.
    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Intro");
        Engine.Frame(Step);
    }

    public static void Execute(string line)
    {
        // Runs of spaces collapse, so set values are later rejoined with single spaces.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without being logged.
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        Engine.Log("> " + line.Trim());
        try
        {
            switch (words[0])
            {
                // The seconds are parsed with the invariant culture, so 0.5 means half a second on
                // any locale.
                case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture), Step); break;
                // The type name is taken from before the first dot and after the last slash, so
                // 'Shop/InappSingleton.Buy' checks InappSingleton. A line with no second word
                // throws here and is reported by the catch.
                case "call" or "set" when Store.Contains(words[1].Split('.')[0].Split('/').Last()):
                    Engine.Log("Refused: the store answers the player unpaid; only a test's own call pays"); break;
                case "call": Call(words[1], words.Skip(2).ToArray()); break;
                // GameObject.Find only sees active objects. A missing object ends in an exception
                // that the catch logs.
                case "click": GameObject.Find(words[1]).GetComponent<Button>().onClick.Invoke(); break;
                case "get": Engine.Log(words[1] + " = " + Format(Get(words[1]))); break;
                case "set": Set(words[1], string.Join(" ", words.Skip(2))); break;
                case "enter": Engine.Trigger(Find(words[1]), Find(words[2])); break;
                // The key name is parsed case-insensitively, then one frame runs so the press is
                // processed.
                case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); Engine.Frame(Step); break;
                case "peer": Peer(words); break;
                case "quit": Engine.QuitRequested = true; break;
                default: Engine.Log("Unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            // Reflection wraps a throwing method in a TargetInvocationException, so the inner
            // exception's message is the one shown.
            Engine.Log("Error: " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// join names the peer Opponent unless a name is given. A sub-command that is not listed does
    /// nothing.
    /// </summary>
    static void Peer(string[] words)
    {
        switch (words[1])
        {
            case "join": PhotonNetwork.PeerJoin(words.Length > 2 ? words[2] : "Opponent"); break;
            case "score": PhotonNetwork.PeerScore(int.Parse(words[2])); break;
            case "rpc": PhotonNetwork.PeerRpc(words[2]); break;
            case "leave": PhotonNetwork.PeerLeave(); break;
        }
    }

    /// <summary>
    /// Searches the game's assembly and the engine's by simple name, ignoring namespace, and takes
    /// the first match. No match throws.
    /// </summary>
    public static Type FindType(string name)
    {
        return new[] { typeof(GlobalsSingleton).Assembly, typeof(Engine).Assembly }
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name)
            ?? throw new ArgumentException("No type " + name);
    }

    // "T.member..." or "name/T.member...": the first active T (or that object's T), or T's statics.
    static object Target(string head, string member)
    {
        // For 'Car/RCC_CarControllerV3' the object is Car and the type is RCC_CarControllerV3.
        // Without a slash, objectName stays null.
        string objectName = null;
        int slash = head.IndexOf('/');
        if (slash >= 0)
        {
            objectName = head.Substring(0, slash);
            head = head.Substring(slash + 1);
        }
        Type type = FindType(head);
        if (objectName != null)
            return GameObject.Find(objectName).GetComponent(type) ?? throw new ArgumentException("No " + head + " on " + objectName);
        // Only the first member of that name is checked. If it is static, or the type is not a
        // Component, the Type itself is returned so callers use a null instance. A name that
        // matches nothing counts as non-static.
        MemberInfo m = type.GetMember(member, Members).FirstOrDefault();
        bool isStatic = m is FieldInfo f ? f.IsStatic : m is PropertyInfo p ? p.GetMethod.IsStatic : m is MethodInfo mi && mi.IsStatic;
        if (isStatic || !typeof(Component).IsAssignableFrom(type))
            return type;
        // Otherwise, the first active object of that type that Unity finds.
        return Object.FindObjectOfType(type) ?? throw new ArgumentException("No active " + head);
    }

    public static GameObject Find(string name)
    {
        // A name that matches no active object is tried as a type name, giving the GameObject of
        // the first object of that type.
        return GameObject.Find(name) ?? ((Component)Object.FindObjectOfType(FindType(name))).gameObject;
    }

    static object Read(object target, string member)
    {
        Type type = target as Type ?? target.GetType();
        object instance = target is Type ? null : target;
        // Walks up the base types because asking the derived type does not return a private field
        // or property declared on a base class. At each level, a field wins over a property of the
        // same name.
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, Members);
            if (f != null)
                return f.GetValue(instance);
            PropertyInfo p = t.GetProperty(member, Members);
            if (p != null)
                return p.GetValue(instance);
        }
        throw new ArgumentException("No member " + member + " on " + type.Name);
    }

    static void Write(object target, string member, string value)
    {
        Type type = target as Type ?? target.GetType();
        object instance = target is Type ? null : target;
        // Same lookup order as Read. The string is converted to the member's type before it is
        // stored.
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, Members);
            if (f != null)
            {
                f.SetValue(instance, Convert(value, f.FieldType));
                return;
            }
            PropertyInfo p = t.GetProperty(member, Members);
            if (p != null)
            {
                p.SetValue(instance, Convert(value, p.PropertyType));
                return;
            }
        }
        throw new ArgumentException("No member " + member + " on " + type.Name);
    }

    public static object Get(string spec)
    {
        // 'HomeManager.PlayerCash.text' picks the HomeManager target by its first member, then
        // reads PlayerCash and then text from it. The spec needs at least one dot.
        string[] path = spec.Split('.');
        object value = Target(path[0], path[1]);
        foreach (string member in path.Skip(1))
            value = Read(value, member);
        return value;
    }

    public static void Set(string spec, string value)
    {
        string[] path = spec.Split('.');
        object target = Target(path[0], path[1]);
        // Every member but the last is read and the last is written, so 'A.b' writes b on A
        // directly.
        foreach (string member in path.Skip(1).Take(path.Length - 2))
            target = Read(target, member);
        Write(target, path[path.Length - 1], value);
    }

    public static object Call(string spec, params string[] args)
    {
        // The method is whatever follows the last dot, so the target part must be a plain T or
        // object/T.
        int dot = spec.LastIndexOf('.');
        string method = spec.Substring(dot + 1);
        object target = Target(spec.Substring(0, dot), method);
        Type type = target as Type ?? target.GetType();
        // Statics take the first method with that name and argument count; instances go through
        // Engine.FindMethod.
        MethodInfo m = target is Type
            ? type.GetMethods(Members).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
            : Engine.FindMethod(type, method, args.Length);
        if (m == null)
            throw new ArgumentException("No method " + method + " with " + args.Length + " arguments on " + type.Name);
        // Each string argument is converted to its parameter's type, in order.
        object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        // Invoked with a null argument array when the method takes none.
        object result = m.Invoke(target is Type ? null : target, values.Length == 0 ? null : values);
        if (m.ReturnType != typeof(void))
            Engine.Log("= " + Format(result));
        return result;
    }

    static object Convert(string value, Type type)
    {
        // Enum names match regardless of case.
        if (type.IsEnum)
            return Enum.Parse(type, value, true);
        // Uses the invariant culture, so '1.5' becomes 1.5 whatever the locale.
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    public static string Format(object value)
    {
        // Also catches Unity objects that compare equal to null after being destroyed.
        if (value == null || value is Object o && o == null)
            return "null";
        // Strings are checked before IEnumerable, which string also implements, so they are not
        // printed as lists of characters.
        if (value is string s)
            return s;
        // Elements are formatted recursively: an int array {1, 2} prints [1, 2].
        if (value is IEnumerable items)
            return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
        if (value is Object unityObject)
            return unityObject.name;
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
