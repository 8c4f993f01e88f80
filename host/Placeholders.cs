/*
 * Walks every component under the given roots and fills its empty serialized fields by reflection.
 * Wire picks the owner GameObject: the component's own, or the object of its first serialized
 * UIWindow field, which is made if empty. WireFields then climbs the type's non-engine base
 * classes and hands each null or destroyed field to Make. Make builds a value from the field type:
 * empty strings, arrays and lists, child GameObjects and components, engine objects, or plain
 * serializable classes whose own fields are filled in turn. Depth limits stop the recursion: new
 * components are wired only below depth 2, and nested classes only below depth 4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does what a scene file does for inspector references the host does not set itself: every null
/// serialized reference of a game component gets a blank placeholder child named after the field
/// (art and UI widgets), serializable classes and lists are created empty, strings become "".
/// </summary>
public static class Placeholders {
    /// <summary>
    /// Maps an abstract or constructor-less type to the first constructible type found for it. A
    /// null result is cached too, so the assembly scan runs once per type.
    /// </summary>
    static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();

    public static void Wire(IEnumerable<GameObject> roots) {
        // ToList snapshots roots and components, because wiring adds child objects and components
        // while the loop runs.
        foreach (var root in roots.ToList())
            foreach (var c in root.GetComponentsInChildren<Component>(true).ToList()) Wire(c, 0);
    }

    public static void Wire(Component c, int depth) {
        // Engine components are skipped, so only game types get their fields filled.
        if (c == null || IsEngine(c.GetType())) return;
        var owner = c.gameObject;
        // Widgets of a window sit inside its panel, so hiding the window hides them.
        var window = WindowField(c);
        if (window != null) {
            var w = window.GetValue(c) as Component;
            // `!w` uses Unity's null check, so a destroyed window also counts as missing and is
            // replaced by a made one.
            if (!w) { w = (Component)Make(window.FieldType, owner, window.Name, depth); window.SetValue(c, w); }
            owner = w.gameObject;
        }
        WireFields(c, owner, "", depth);
    }

    static bool IsEngine(Type t) { return t.Assembly == typeof(GameObject).Assembly; }

    static void WireFields(object target, GameObject owner, string prefix, int depth) {
        for (var t = target.GetType(); t != null && !IsEngine(t) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                if (!Serialized(f)) continue;
                var v = f.GetValue(target);
                // Values already set are descended into at depth below 4 only if they are plain
                // serializable class instances: not engine objects, strings, primitives, enums or
                // collections. Each level extends the name prefix with the field name and a dot.
                var ft = f.FieldType;
                // A value counts as empty when it is null, or, for UnityEngine.Object fields, when
                // it is a destroyed object that Unity's equality reads as null.
                if (v == null || (v is UnityEngine.Object o && !o && typeof(UnityEngine.Object).IsAssignableFrom(ft))) {
                    var made = Make(ft, owner, prefix + f.Name, depth);
                    // Make returns null for types it cannot build, and those fields are left
                    // unset.
                    if (made != null) f.SetValue(target, made);
                } else if (!(v is UnityEngine.Object) && !(v is string) && !ft.IsPrimitive && !ft.IsEnum && !(v is IEnumerable) && ft.IsClass && ft.IsSerializable && depth < 4)
                    WireFields(v, owner, prefix + f.Name + ".", depth + 1);
            }
    }

    /// <summary>
    /// Returns the first serialized UIWindow field found, starting from the most derived type.
    /// </summary>
    static FieldInfo WindowField(Component c) {
        for (var t = c.GetType(); t != null && !IsEngine(t); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.FieldType == typeof(UIWindow) && Serialized(f)) return f;
        return null;
    }

    /// <summary>
    /// Beyond Runtime.IsSerialized, delegate fields and fields marked HideInInspector are excluded.
    /// </summary>
    static bool Serialized(FieldInfo f) {
        return Runtime.IsSerialized(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && f.GetCustomAttributes(typeof(HideInInspector), true).Length == 0;
    }

    static object Make(Type ft, GameObject owner, string name, int depth) {
        if (ft == typeof(string)) return "";
        if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
        // Only List<T> counts as a list here; other generic collections fall through to the later
        // cases.
        if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
        if (ft == typeof(GameObject)) return Child(owner, name).gameObject;
        // Transform types are added on a child from Child, which reuses an existing child of the
        // same name.
        if (typeof(Transform).IsAssignableFrom(ft)) { var ch = Child(owner, name); return ch.gameObject.AddComponent(ft); }
        if (typeof(Component).IsAssignableFrom(ft)) {
            // A car's controller is only ever set by the code to a match's car: a blank one would drive and hit as a car.
            if (ft == typeof(RCCCarControllerV2)) return null;
            var ct = Concrete(ft);
            if (ct == null) return null;
            var ch = Child(owner, name);
            var comp = ch.gameObject.AddComponent(ct);
            // Each renderer gets one fresh material named after the field.
            if (comp is Renderer r) r.sharedMaterials = new[] { new Material { name = name } };
            // Only depths 0 and 1 wire the new component's own fields, which caps chains of
            // generated children.
            if (depth < 2) Wire(comp, depth + 1);
            return comp;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(ft)) {
            var ct = Concrete(ft);
            if (ct == null) return null;
            try {
                // ScriptableObjects must come from CreateInstance; other engine objects use a
                // parameterless constructor. Any exception leaves the field null.
                var o = typeof(ScriptableObject).IsAssignableFrom(ct) ? ScriptableObject.CreateInstance(ct) : (UnityEngine.Object)Activator.CreateInstance(ct);
                o.name = name;
                return o;
            } catch (Exception) { return null; }
        }
        if (ft.IsClass && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft) && !ft.IsAbstract) {
            // Without a parameterless constructor, the object is created uninitialized, so no
            // constructor or field initializer runs.
            var o = ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft);
            if (depth < 4) WireFields(o, owner, name + ".", depth + 1);
            return o;
        }
        return null;
    }

    static Transform Child(GameObject owner, string name) {
        var t = owner.transform.Find(name);
        if (t != null) return t;
        // Under an asset owner, the child is made through Runtime.CreateAsset instead of as a
        // scene GameObject.
        var go = Runtime.IsAsset(owner) ? Runtime.CreateAsset(name) : new GameObject(name);
        // SetParent with false keeps local values, so the new child sits at the owner's origin.
        go.transform.SetParent(owner.transform, false);
        return go.transform;
    }

    static Type Concrete(Type t) {
        // A concrete type with a parameterless constructor is used as is; any other type is
        // resolved by searching the loaded assemblies.
        if (!t.IsAbstract && !t.IsInterface && (t.GetConstructor(Type.EmptyTypes) != null)) return t;
        Type c;
        if (concrete.TryGetValue(t, out c)) return c;
        // Assemblies whose GetTypes throws are treated as having no types.
        c = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
            .FirstOrDefault(x => t.IsAssignableFrom(x) && !x.IsAbstract && x.GetConstructor(Type.EmptyTypes) != null);
        concrete[t] = c;
        return c;
    }
}
