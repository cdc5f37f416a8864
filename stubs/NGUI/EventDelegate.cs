// Stand-in for NGUI (plain replacement so the project's code runs): EventDelegate.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    public object[] parameters;
    [NonSerialized] Callback callback;

    public EventDelegate() { }
    public EventDelegate(Callback call)
    {
        callback = call;
        target = call == null ? null : call.Target as MonoBehaviour;
        // Kept by name too, so a copy made by Instantiate calls the same method on the copied target.
        if (!ReferenceEquals(target, null)) { methodName = call.Method.Name; parameters = new object[0]; }
    }
    public EventDelegate(MonoBehaviour target, string methodName, params object[] args)
    {
        this.target = target;
        this.methodName = methodName;
        parameters = args ?? new object[0];
    }

    /// <summary>True when the delegate's target was an engine object that has since been destroyed.</summary>
    bool TargetDestroyed { get { return !ReferenceEquals(target, null) && target == null; } }

    public bool Execute()
    {
        if (TargetDestroyed) return false;
        if (callback != null) { callback(); return true; }
        if (ReferenceEquals(target, null) || string.IsNullOrEmpty(methodName)) return false;
        object[] args = parameters ?? new object[0];
        MethodInfo method = null;
        for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == methodName && m.GetParameters().Length == args.Length) { method = m; break; }
        if (method == null)
        {
            Debug.LogError("EventDelegate.Execute(), no method " + methodName + "(" + args.Length + " args) on " + target.GetType().Name);
            return false;
        }
        ParameterInfo[] ps = method.GetParameters();
        var values = new object[args.Length];
        for (int i = 0; i < args.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType);
        try { method.Invoke(target, values); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        return true;
    }

    static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value)) return value;
        if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
        if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
        return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Runs every delegate of the list in order, skipping those whose target was destroyed.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null) list[i].Execute();
    }
}
