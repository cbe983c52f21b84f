using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// What a scene file holds, made in code: objects, their components and references.
static class Build
{
    // An object under the parent; UI objects (under a RectTransform) get a RectTransform too.
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        bool ui = parent is RectTransform || Array.Exists(components, t => t == typeof(RectTransform) || t.Namespace == "UnityEngine.UI");
        var go = new GameObject(name, ui ? new[] { typeof(RectTransform) } : new Type[0]);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components)
        {
            if (!typeof(Transform).IsAssignableFrom(t)) go.AddComponent(t);
        }
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        GameObject go = Obj(name, parent, typeof(T));
        return typeof(Transform).IsAssignableFrom(typeof(T)) ? (T)(Component)go.transform : go.GetComponent<T>();
    }

    public static RectTransform Rect(string name, Transform parent, float x, float y)
    {
        var t = (RectTransform)Obj(name, parent, typeof(RectTransform)).transform;
        t.anchoredPosition = new Vector2(x, y);
        return t;
    }

    // An inactive object kept out of play, as a prefab asset.
    public static GameObject Prefab(string name, Transform parent, params Type[] components)
    {
        GameObject go = Obj(name, parent, components);
        go.SetActive(false);
        return go;
    }

    public static Button Button(Component target, UnityAction onClick)
    {
        Button button = target.GetComponent<Button>() ?? target.gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    public static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite(name + i);
        return sprites;
    }

    public static AudioClip[] Clips(string name, int count)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++) clips[i] = new AudioClip(name + i);
        return clips;
    }

    // Gives each still-empty public reference of the component a child named after the field, as a
    // scene file would hold it; arrays, values and [HideInInspector] fields are left to the builder.
    // The children go under the parent given (else the component's own), for the fields with that prefix.
    public static T Fill<T>(T component, Transform parent = null, string prefix = "") where T : Component
    {
        parent = parent ?? component.transform;
        for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (f.IsDefined(typeof(HideInInspector), false) || !f.Name.StartsWith(prefix)) continue;
                if (f.GetValue(component) as UnityEngine.Object != null) continue;
                if (f.FieldType == typeof(Sprite)) f.SetValue(component, new Sprite(f.Name));
                else if (f.FieldType == typeof(AudioClip)) f.SetValue(component, new AudioClip(f.Name));
                else if (f.FieldType == typeof(GameObject)) f.SetValue(component, Obj(f.Name, parent));
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) f.SetValue(component, Add(f.Name, parent, f.FieldType));
            }
        }
        return component;
    }

    static Component Add(string name, Transform parent, Type type)
    {
        GameObject go = Obj(name, parent, type);
        return typeof(Transform).IsAssignableFrom(type) ? go.transform : go.GetComponent(type);
    }
}
