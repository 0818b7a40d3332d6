// What every scene builder shares: the Manager object, the main camera, plain objects and placeholders.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
    // A new active object under parent (a RectTransform one when parent is a UI object).
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    // A new object at local position (x, y), active or not.
    public static Transform At(string name, Transform parent, float x, float y, bool active = true)
    {
        var t = Make(name, parent).transform;
        t.localPosition = new Vector3(x, y, 0);
        t.gameObject.SetActive(active);
        return t;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        var g = Make(name, parent);
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    // The Manager object every scene holds; M_GameManager keeps the first copy and destroys later ones whole.
    public static void Manager()
    {
        var g = Make("Manager", null);
        g.AddComponent<M_GameManager>().isEditVer = Host.EditVersion;
        g.AddComponent<M_EventManager>();
        g.AddComponent<M_DataManager>();
        Fill(g.AddComponent<M_SoundManager>(), g.transform);
        g.AddComponent<M_ThirdPartyManager>();
        g.AddComponent<M_InAppManager>();
    }

    // A colour for every AimType (NO_AIM white), for both boards.
    public static Color[] AimColors() => new[] { Color.white, new Color(0.93f, 0.26f, 0.26f), new Color(0.2f, 0.5f, 0.95f), new Color(0.3f, 0.75f, 0.3f),
        new Color(0.98f, 0.8f, 0.2f), new Color(0.6f, 0.35f, 0.85f), new Color(1f, 0.55f, 0.15f) };

    // A sprite for every RoadType, named after it.
    public static Sprite[] RoadSprites() => Enum.GetNames(typeof(EnumList.RoadType)).Select(n => new Sprite(n)).ToArray();

    public static Camera MainCamera()
    {
        var g = Make("Main Camera", null);
        g.tag = "MainCamera";
        g.transform.position = new Vector3(0, 0, -10);
        return g.AddComponent<Camera>();
    }

    // Fills each public field left unset with a plain placeholder: a new object named after the field,
    // holding the field's component type (arrays are the builder's to set).
    public static void Fill(Component c, Transform parent)
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var value = f.GetValue(c) as UnityEngine.Object;
            if (value) continue;
            var t = f.FieldType;
            if (t == typeof(Sprite)) f.SetValue(c, new Sprite(f.Name));
            else if (t == typeof(GameObject)) f.SetValue(c, Make(f.Name, parent));
            else if (t == typeof(Transform)) f.SetValue(c, Make(f.Name, parent).transform);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(c, Add(f.Name, parent, t));
        }
    }

    static Component Add(string name, Transform parent, Type t)
    {
        var g = Make(name, parent);
        return g.GetComponent(t) ?? g.AddComponent(t);
    }

    // An array of n placeholders of type T named name0..name(n-1).
    public static T[] Many<T>(string name, int n, Transform parent) where T : UnityEngine.Object
    {
        return Enumerable.Range(0, n).Select(i =>
        {
            object o = typeof(T) == typeof(Sprite) ? new Sprite(name + i)
                : typeof(T) == typeof(GameObject) ? Make(name + i, parent)
                : (object)Add(name + i, parent, typeof(T));
            return (T)o;
        }).ToArray();
    }
}
