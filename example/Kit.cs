using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Host part, not the game's: what the editor did when the scene and prefabs were made, in code.
/// Objects are made by name under a parent; inspector references that only need to be there get a
/// blank object of their type (Fill); a component the editor added gets its Reset() (Editor).
/// </summary>
public static class Kit
{
    /// <summary>A plain object with the given components.</summary>
    public static GameObject Node(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    public static T Node<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>A UI object (RectTransform) with the given components.</summary>
    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    public static T Ui<T>(string name, Transform parent) where T : Component
    {
        return Ui(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>n UI children named prefix + 1..n, each with a T.</summary>
    public static T[] Many<T>(int n, Transform parent, string prefix) where T : Component
    {
        var items = new T[n];
        for (int i = 0; i < n; i++) items[i] = Ui<T>(prefix + (i + 1), parent);
        return items;
    }

    /// <summary>A prefab: built inactive by build, registered under path, left active for its copies.</summary>
    public static GameObject Prefab(string path, Action<GameObject> build, bool ui = false, params Type[] components)
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        var root = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        root.SetActive(false);
        foreach (var t in components) root.AddComponent(t);
        build?.Invoke(root);
        EngineHost.RegisterPrefab(path, root);
        root.SetActive(true);
        return root;
    }

    public static Sprite Sprite(string name)
    {
        return Resources.Load<Sprite>("Sprites/" + name);
    }

    public static Sprite[] Sprites(string name, int n)
    {
        var sprites = new Sprite[n];
        for (int i = 0; i < n; i++) sprites[i] = Sprite(name + "_" + i);
        return sprites;
    }

    /// <summary>Runs the Reset() that the editor ran when the component was added.</summary>
    public static T Editor<T>(T component) where T : Component
    {
        var reset = component.GetType().GetMethod("Reset", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        reset?.Invoke(component, null);
        return component;
    }

    /// <summary>Gives every null inspector reference of the scripts under root to an engine type (a Text to
    /// write, an Image to tint, a GameObject to show) a blank object of that type.</summary>
    public static void Fill(GameObject root)
    {
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true)) FillFields(c);
    }

    static void FillFields(Component c)
    {
        for (var type = c.GetType(); type != null && type.Assembly == typeof(GameManager).Assembly; type = type.BaseType)
        {
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || f.IsNotSerialized) continue;
                if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract || f.FieldType.Assembly != typeof(GameObject).Assembly) continue;
                if (!(f.GetValue(c) as UnityEngine.Object == null)) continue;
                f.SetValue(c, Blank(f.FieldType, f.Name, c.transform));
            }
        }
    }

    static UnityEngine.Object Blank(Type type, string name, Transform parent)
    {
        if (type == typeof(GameObject)) return Ui(name, parent);
        if (typeof(Transform).IsAssignableFrom(type)) return Ui(name, parent).transform;
        if (typeof(Component).IsAssignableFrom(type))
        {
            var go = Ui(name, parent, type);
            Fill(go);
            return go.GetComponent(type);
        }
        return Resources.Load(name, type);
    }
}
