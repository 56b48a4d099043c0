/*
 * Builds a window object the way a scene would hold it, for the windows that are opened where no
 * scene placed them: a root object named after the window, carrying the window component, and a
 * child object for every component field that nothing has set yet (serializable parts such as
 * regions and slot groups get their components too), so that the window's code finds its parts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class WindowBuilder
{
    private const int MaxDepth = 4;

    /// <summary>
    /// The window of type T already in the scene, else a new one built with its parts. The window
    /// is woken (Awake) before it is returned.
    /// </summary>
    public static T FindOrCreate<T>() where T : MonoBehaviour
    {
        T found = UnityEngine.Object.FindObjectOfType<T>();
        if (found != null)
        {
            return found;
        }
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.AddComponent<RectTransform>();
        T window = go.AddComponent<T>();
        Wire(window, window, 0);
        go.SetActive(true);
        return window;
    }

    /// <summary>
    /// A part of the window: the child named name holding component T, made when missing.
    /// </summary>
    public static T Part<T>(Transform parent, string name) where T : Component
    {
        Transform child = parent.Find(name);
        GameObject go;
        if (child == null)
        {
            go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
        }
        else
        {
            go = child.gameObject;
        }
        T component = go.GetComponent<T>();
        if (component == null)
        {
            // Woken only once its parts are there, as a scene's component is.
            bool active = go.activeSelf;
            go.SetActive(false);
            component = go.AddComponent<T>();
            Wire(component, component, 1);
            go.SetActive(active);
        }
        return component;
    }

    /// <summary>
    /// count parts of type T named name0, name1..., for a window's rows of buttons or slots.
    /// </summary>
    public static T[] Parts<T>(Transform parent, string name, int count) where T : Component
    {
        T[] parts = new T[count];
        for (int i = 0; i < count; i++)
        {
            parts[i] = Part<T>(parent, name + i);
        }
        return parts;
    }

    /// <summary>
    /// Gives every serialized field of target that is still null what a scene gives it: empty
    /// strings, lists and arrays, a new instance of a serializable class, and a child object of
    /// owner for a component or game object.
    /// </summary>
    public static void Wire(object target, Component owner, int depth)
    {
        for (Type t = target.GetType(); t != null && t.Assembly == typeof(WindowBuilder).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!Runtime.IsSerialized(f) || f.GetValue(target) != null)
                {
                    continue;
                }
                object value = Default(f.FieldType, owner, f.Name, depth);
                if (value != null)
                {
                    f.SetValue(target, value);
                }
            }
        }
    }

    private static object Default(Type type, Component owner, string name, int depth)
    {
        if (type == typeof(string))
        {
            return string.Empty;
        }
        if (type.IsArray)
        {
            return Array.CreateInstance(type.GetElementType(), 0);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return Activator.CreateInstance(type);
        }
        if (type == typeof(AnimationCurve))
        {
            return new AnimationCurve();
        }
        if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
        {
            // A field of the owner's own type links a sibling (the previous slot of a chain), which
            // the scene sets: it gets no part of its own.
            if (depth >= MaxDepth || type.IsAbstract || type == typeof(Component) || type == typeof(Transform) || type == typeof(MonoBehaviour) || type == owner.GetType())
            {
                return null;
            }
            GameObject child = new GameObject(name);
            child.AddComponent<RectTransform>();
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject))
            {
                return child;
            }
            if (type == typeof(RectTransform))
            {
                return child.GetComponent<RectTransform>();
            }
            // Woken only once its parts are there, as a scene's component is.
            child.SetActive(false);
            Component c = child.AddComponent(type);
            Wire(c, c, depth + 1);
            child.SetActive(true);
            return c;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            return null;
        }
        if (type.IsClass && !type.IsAbstract && type.IsSerializable && type.Assembly == typeof(WindowBuilder).Assembly && type.GetConstructor(Type.EmptyTypes) != null)
        {
            object o = Activator.CreateInstance(type);
            if (depth < MaxDepth)
            {
                Wire(o, owner, depth + 1);
            }
            return o;
        }
        return null;
    }
}
