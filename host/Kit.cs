// Helpers that the scene builders share: objects, UI elements, inspector values set by field name,
// data assets, and one generic filler for the serialized references a scene leaves unassigned.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Kit
{
    public static GameObject Obj(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A UI element: an object with a RectTransform.
    public static GameObject UI(string name, GameObject parent = null, params Type[] components) =>
        Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());

    public static Text Label(GameObject parent, string name, string text = "")
    {
        var t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Btn(GameObject parent, string name, UnityAction onClick = null, string label = null)
    {
        var b = UI(name, parent, typeof(Image)).AddComponent<Button>();
        if (onClick != null) b.onClick.AddPersistentListener(onClick);
        if (label != null) Label(b.gameObject, "Text", label);
        return b;
    }

    // Sets an inspector value by field name, public or [SerializeField]; "a.b" reaches into a struct.
    public static T Set<T>(T target, string field, object value)
    {
        object boxed = target;
        SetPath(boxed, field.Split('.'), 0, value);
        return target;
    }
    static object SetPath(object target, string[] path, int i, object value)
    {
        FieldInfo f = FindField(target.GetType(), path[i]);
        if (i == path.Length - 1) f.SetValue(target, Convert(value, f.FieldType));
        else f.SetValue(target, SetPath(f.GetValue(target), path, i + 1, value));
        return target;
    }

    static FieldInfo FindField(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new MissingFieldException(type.Name, name);
    }

    static object Convert(object value, Type type)
    {
        if (value is Array a && type.IsArray && !type.IsInstanceOfType(value))
        {
            var arr = Array.CreateInstance(type.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) arr.SetValue(Convert(a.GetValue(i), type.GetElementType()), i);
            return arr;
        }
        if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
        if (value is Component c && type == typeof(GameObject)) return c.gameObject;
        if (value is Component c2 && typeof(Component).IsAssignableFrom(type) && !type.IsInstanceOfType(c2)) return c2.GetComponent(type);
        return value;
    }

    public static T Data<T>(string path) where T : ScriptableObject => (T)Resources.Load(path, typeof(T));

    // Fills each serialized reference of the game's scripts under root that the scene left null with
    // a new child object, named as the field, that holds the needed engine component; structs and
    // arrays of structs are filled field by field. References to the game's own scripts are left
    // to the scene.
    public static void Fill(GameObject root)
    {
        foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
            if (mb.GetType().Assembly.GetName().Name == "Game")
                FillObject(mb, () => mb.gameObject);
    }

    // A struct's references go into a child named after the struct field, made when first needed.
    static void FillObject(object target, Func<GameObject> owner)
    {
        for (Type t = target.GetType(); t != null && t.Assembly.GetName().Name == "Game"; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (Needs(ft, v)) f.SetValue(target, NewChild(owner(), f.Name, ft));
                else if (ft.IsArray && v is Array arr)
                    for (int i = 0; i < arr.Length; i++)
                    {
                        string name = f.Name + i;
                        if (Needs(ft.GetElementType(), arr.GetValue(i))) arr.SetValue(NewChild(owner(), name, ft.GetElementType()), i);
                        else if (IsGameStruct(ft.GetElementType()))
                        {
                            object item = arr.GetValue(i);
                            FillObject(item, Lazy(owner, name));
                            arr.SetValue(item, i);
                        }
                    }
                else if (IsGameStruct(ft))
                {
                    FillObject(v, Lazy(owner, f.Name));
                    f.SetValue(target, v);
                }
            }
    }

    static bool Needs(Type t, object v) =>
        (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && t.Assembly == typeof(GameObject).Assembly && (v as UnityEngine.Object) == null && !t.IsAbstract;
    static bool IsGameStruct(Type t) => t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Assembly.GetName().Name == "Game";
    static Func<GameObject> Lazy(Func<GameObject> owner, string name)
    {
        GameObject made = null;
        return () => made ?? (made = owner().transform is RectTransform ? UI(name, owner()) : Obj(name, owner()));
    }

    static object NewChild(GameObject owner, string name, Type type)
    {
        bool ui = owner.transform is RectTransform || typeof(Graphic).IsAssignableFrom(type) || typeof(Selectable).IsAssignableFrom(type);
        var go = ui ? UI(name, owner) : Obj(name, owner);
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform) || type == typeof(RectTransform)) return type == typeof(RectTransform) && !(go.transform is RectTransform) ? go.AddComponent<RectTransform>() : go.transform;
        return go.GetComponent(type) ?? go.AddComponent(type);
    }
}
