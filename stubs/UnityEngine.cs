// Stand-in for the Unity engine: only the members the scripts call, plus the scene, messages,
// coroutines and frame loop that the start and the tests need.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Quaternion = System.Numerics.Quaternion;

namespace UnityEngine;

public static class Engine
{
    internal static List<GameObject> scene = new();
    static List<(float due, IEnumerator routine)> waiting = new();

    public static void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
            waiting.Add((Time.timeSinceLevelLoad + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
    }

    // One frame: the clock moves on, Update runs on active objects, due coroutines resume.
    public static void Frame(float dt)
    {
        // The clock ignores Time.timeScale here, unlike Unity, where both timeSinceLevelLoad and
        // WaitForSeconds follow it.
        Time.timeSinceLevelLoad += dt;
        foreach (var g in scene.ToArray())
            if (g.active) g.SendMessage("Update");
        foreach (var w in waiting.ToArray())
            if (w.due <= Time.timeSinceLevelLoad && waiting.Remove(w)) StartCoroutine(w.routine);
    }

    public static void Unload()
    {
        scene.Clear();
        waiting.Clear();
        Time.timeSinceLevelLoad = 0;
    }
}

public class Object
{
    /// <summary>
    /// The component goes away at once, unlike Unity, which delays destruction until after the
    /// current Update loop.
    /// </summary>
    public static void Destroy(Component component) => component.gameObject.components.Remove(component);
}

public class GameObject : Object
{
    public string name, tag;
    public bool active = true;
    public GameObject parent;
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.scene.Add(this);
    }

    /// <summary>
    /// Inactive objects are found too, unlike Unity, whose GameObject.Find returns only active
    /// objects.
    /// </summary>
    public static GameObject Find(string name) => Engine.scene.Find(g => g.name == name);

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public Component GetComponentInChildren(Type type)
    {
        var found = components.Find(type.IsInstanceOfType);
        foreach (var child in Engine.scene)
            if (found == null && child.parent == this) found = child.GetComponentInChildren(type);
        return found;
    }

    // An IEnumerator result runs as a coroutine.
    public void SendMessage(string method, object value = null)
    {
        foreach (var c in components.ToArray())
        {
            var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m?.Invoke(c, m.GetParameters().Length > 0 ? new[] { value } : null) is IEnumerator routine)
                Engine.StartCoroutine(routine);
        }
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public bool active { get => gameObject.active; set => gameObject.active = value; }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.Identity;

    // About the axis through its own position; radians.
    public void RotateAround(Vector3 axis, float angle) =>
        rotation = Quaternion.CreateFromAxisAngle(new System.Numerics.Vector3(axis.x, axis.y, axis.z), angle) * rotation;
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);
    public static void print(object message) => Console.WriteLine(message);
}

public class Collider : Component { }

public class GUIText : Behaviour { public string text; }

public class TextMesh : Component { public string text; }

public class GUITexture : Behaviour
{
    public RectangleF screenRect;
    public bool HitTest(Vector2 point) => screenRect.Contains(point.x, point.y);
}

public struct Vector2 { public float x, y; }

public struct Vector3
{
    public float x, y, z;
    public static Vector3 up => new Vector3 { y = 1 };
    public override string ToString() => $"({x}, {y}, {z})";
}

public enum TouchPhase { Moved, Stationary }

public struct Touch { public TouchPhase phase; public Vector2 position; }

public static class Input { public static Touch[] touches = new Touch[0]; }

public static class Time { public static float timeScale = 1, timeSinceLevelLoad; }

public class WaitForSeconds(float seconds) { public float seconds = seconds; }

public static class PlayerPrefs
{
    /// <summary>
    /// Values live only in memory for the life of the process, whereas Unity writes PlayerPrefs to
    /// disk.
    /// </summary>
    static Dictionary<string, float> saved = new();
    public static float GetFloat(string key, float defaultValue) => saved.TryGetValue(key, out var v) ? v : defaultValue;
    public static void SetFloat(string key, float value) => saved[key] = value;
    public static void DeleteAll() => saved.Clear();
}

public static class Application
{
    public static string loadedLevelName = "race";
    public static int loadedLevel;

    public static void LoadLevel(int index) { loadedLevel = index; Engine.Unload(); }
}

public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
