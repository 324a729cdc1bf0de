// A plain stand-in for the Unity engine, which can't be had here and is not rebuilt: only the
// members that src/ and example/ call, written from those callers. Host is its one host-side part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// The host's side: scenes by name, the live objects, and one frame of the player loop at a time.
/// </summary>
public static class Host
{
    public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    public static List<GameObject> objects = new List<GameObject>();
    public static string scene, loading;
    public static bool quit;
    internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = held;
    internal static List<Object> dying = new List<Object>();
    static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();

    public static void Start(string name)
    {
        objects.Clear();
        held.Clear();
        quit = false;
        Time.time = 0;
        Time.timeScale = 1;
        Load(name);
    }

    public static void Frame(params KeyCode[] keys)
    {
        down = new HashSet<KeyCode>(keys.Except(held));
        held = new HashSet<KeyCode>(keys);
        List<MonoBehaviour> fresh = Behaviours().Where(awoken.Add).ToList();
        fresh.ForEach(b => Send(b, "Awake"));
        fresh.Where(b => !dying.Contains(b.gameObject)).ToList().ForEach(b => Send(b, "Start"));
        Physics2D.Step();
        Send("Update");
        Time.time += Time.deltaTime;
        dying.ForEach(Kill);
        dying.Clear();
        objects.RemoveAll(o => !o);
        if (loading != null)
        {
            Load(loading);
        }
    }

    public static void Send(string method) => Behaviours().ForEach(b => Send(b, method));

    static List<MonoBehaviour> Behaviours() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    static void Send(MonoBehaviour b, string method)
    {
        if (b && b.gameObject.activeSelf)
        {
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
        }
    }

    static void Load(string name)
    {
        objects.Where(o => !o.kept).ToList().ForEach(Kill);
        objects.RemoveAll(o => !o);
        scene = name;
        loading = null;
        scenes[name]();
    }

    static void Kill(Object obj)
    {
        obj.destroyed = true;
        if (obj is GameObject g)
        {
            g.components.ForEach(Kill);
            objects.Where(o => o.transform.parent == g.transform && o).ToList().ForEach(Kill);
        }
    }
}

/// <summary>
/// Base of everything in a scene; false as a bool once destroyed.
/// </summary>
public class Object
{
    public string name;
    internal bool destroyed;

    public static void Destroy(Object obj) => Host.dying.Add(obj);

    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

    public static T FindObjectOfType<T>() where T : Object
        => Host.objects.Where(o => o && o.activeSelf).SelectMany(o => o.components).OfType<T>().FirstOrDefault(c => c);

    public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;
}

/// <summary>
/// A named object in the running scene, with its Transform and components.
/// </summary>
public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf = true;
    public Transform transform;
    internal bool kept;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Host.objects.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
}

/// <summary>
/// A part of a GameObject.
/// </summary>
public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;

    public bool CompareTag(string tag) => gameObject.tag == tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

/// <summary>
/// A script; the host calls its Awake, Start, Update and OnDrawGizmosSelected by name.
/// </summary>
public class MonoBehaviour : Component
{
}

/// <summary>
/// Place, scale and turn; a child follows its parent's place, facing and yaw.
/// </summary>
public class Transform : Component
{
    public Vector3 localPosition, eulerAngles, localScale = new Vector3(1, 1, 1);
    public Transform parent;

    public Vector3 position => parent is null ? localPosition : new Vector3(parent.position.x
        + localPosition.x * Math.Sign(parent.localScale.x) * parent.Yaw, parent.position.y + localPosition.y, 0);

    float Yaw => (float)Math.Cos(eulerAngles.y * Math.PI / 180);

    public void Translate(Vector3 translation)
    {
        localPosition.x += translation.x * Yaw;
        localPosition.y += translation.y;
    }
}

/// <summary>
/// A collider; the stand-in's physics knows only boxes.
/// </summary>
public class Collider2D : Component
{
}

/// <summary>
/// A box of the given size centred on its transform.
/// </summary>
public class BoxCollider2D : Collider2D
{
    public Vector2 size;
}

/// <summary>
/// A body that falls, moves by its velocity and lands on boxes without a body.
/// </summary>
public class Rigidbody2D : Component
{
    public Vector2 velocity;
}

/// <summary>
/// What a ray met.
/// </summary>
public struct RaycastHit2D
{
    public Collider2D collider;
}

/// <summary>
/// Queries on the boxes of active objects in a layer mask, and the step that moves bodies.
/// </summary>
public static class Physics2D
{
    public static Collider2D OverlapCircle(Vector2 p, float radius, int layerMask) => First(layerMask, (min, max) =>
    {
        float dx = Math.Max(Math.Max(min.x - p.x, p.x - max.x), 0), dy = Math.Max(Math.Max(min.y - p.y, p.y - max.y), 0);
        return dx * dx + dy * dy <= radius * radius;
    });

    public static Collider2D OverlapBox(Vector2 p, Vector2 size, float angle, int layerMask) => First(layerMask, (min, max)
        => p.x - size.x / 2 <= max.x && p.x + size.x / 2 >= min.x && p.y - size.y / 2 <= max.y && p.y + size.y / 2 >= min.y);

    public static RaycastHit2D Raycast(Vector2 p, Vector2 direction, float distance, int layerMask)
    {
        float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
        return new RaycastHit2D { collider = First(layerMask, (min, max) =>
        {
            float near = 0, far = distance;
            return Slab(p.x, direction.x / length, min.x, max.x, ref near, ref far)
                && Slab(p.y, direction.y / length, min.y, max.y, ref near, ref far);
        }) };
    }

    static bool Slab(float start, float step, float min, float max, ref float near, ref float far)
    {
        if (step == 0)
        {
            return start >= min && start <= max;
        }
        float a = (min - start) / step, b = (max - start) / step;
        near = Math.Max(near, Math.Min(a, b));
        far = Math.Min(far, Math.Max(a, b));
        return near <= far;
    }

    static IEnumerable<BoxCollider2D> Boxes() => Host.objects.Where(o => o && o.activeSelf).SelectMany(o => o.components.OfType<BoxCollider2D>());

    static Collider2D First(int layerMask, Func<Vector2, Vector2, bool> touches) => Boxes().FirstOrDefault(b =>
        (layerMask & 1 << b.gameObject.layer) != 0 && touches(Corner(b, -1), Corner(b, 1)));

    static Vector2 Corner(BoxCollider2D b, float side) => new Vector2(b.transform.position.x + side * b.size.x / 2, b.transform.position.y + side * b.size.y / 2);

    internal static void Step()
    {
        foreach (BoxCollider2D box in Boxes().Where(b => b.GetComponent<Rigidbody2D>()).ToList())
        {
            Rigidbody2D body = box.GetComponent<Rigidbody2D>();
            ref Vector3 p = ref box.transform.localPosition;
            float bottom = Corner(box, -1).y;
            body.velocity.y -= 9.81f * Time.deltaTime;
            p.x += body.velocity.x * Time.deltaTime;
            p.y += body.velocity.y * Time.deltaTime;
            foreach (BoxCollider2D ground in Boxes().Where(b => !b.GetComponent<Rigidbody2D>()))
            {
                float top = Corner(ground, 1).y;
                if (body.velocity.y < 0 && bottom >= top - 0.001f && Corner(box, -1).y <= top
                    && Math.Abs(p.x - ground.transform.position.x) < (box.size.x + ground.size.x) / 2)
                {
                    p.y = top + box.size.y / 2;
                    body.velocity.y = 0;
                }
            }
        }
    }
}

/// <summary>
/// Named flags and numbers that pick animations.
/// </summary>
public class Animator : Component
{
    public Dictionary<string, object> parameters = new Dictionary<string, object>();

    public void SetBool(string name, bool value) => parameters[name] = value;

    public void SetFloat(string name, float value) => parameters[name] = value;

    public bool GetBool(string name) => parameters.GetValueOrDefault(name) is true;

    public float GetFloat(string name) => parameters.GetValueOrDefault(name) as float? ?? 0;
}

/// <summary>
/// A blank placeholder for a sound asset: only its name.
/// </summary>
public class AudioClip : Object
{
}

/// <summary>
/// The speaker's stand-in: playing prints the clip's name.
/// </summary>
public class AudioSource : Component
{
    public AudioClip clip;
    public float volume, pitch;
    public bool loop;

    public void Play() => Console.WriteLine("sound: " + clip.name);
}

/// <summary>
/// Prints logs; the renderer's stand-in prints the ray it would draw.
/// </summary>
public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    public static void LogWarning(object message) => Console.WriteLine("warning: " + message);

    public static void DrawRay(Vector3 start, Vector3 dir, Color color) => Console.WriteLine($"ray {color} from {start} by {dir}");
}

/// <summary>
/// The renderer's stand-in for editor shapes: prints what it would draw.
/// </summary>
public static class Gizmos
{
    public static Color color;

    public static void DrawWireSphere(Vector3 center, float radius) => Console.WriteLine($"sphere {color} at {center} radius {radius}");

    public static void DrawWireCube(Vector3 center, Vector3 size) => Console.WriteLine($"cube {color} at {center} size {size}");
}

/// <summary>
/// The colours the scripts draw in.
/// </summary>
public enum Color
{
    green, red, blue
}

/// <summary>
/// A 2D vector.
/// </summary>
public struct Vector2
{
    public float x, y;
    public static Vector2 right = new Vector2(1, 0), up = new Vector2(0, 1), down = new Vector2(0, -1);

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);

    public override string ToString() => $"({x:0.##}, {y:0.##})";
}

/// <summary>
/// A 3D vector; converts to and from Vector2.
/// </summary>
public struct Vector3
{
    public float x, y, z;
    public static Vector3 down = new Vector3(0, -1, 0);

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

    public override string ToString() => ((Vector2)this).ToString();
}

/// <summary>
/// Layers as bits of an int.
/// </summary>
public struct LayerMask
{
    int value;

    public static implicit operator int(LayerMask mask) => mask.value;

    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

/// <summary>
/// Absolute value.
/// </summary>
public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
}

/// <summary>
/// A fixed frame step of 0.02 s, scaled by timeScale; time adds the steps up.
/// </summary>
public static class Time
{
    public static float timeScale = 1, time;

    public static float deltaTime => 0.02f * timeScale;
}

/// <summary>
/// The keys the game reads.
/// </summary>
public enum KeyCode
{
    Space, Escape, LeftArrow, RightArrow, Mouse0
}

/// <summary>
/// The keys the host holds this frame.
/// </summary>
public static class Input
{
    public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);

    public static float GetAxis(string axisName) => (Host.held.Contains(KeyCode.RightArrow) ? 1 : 0) - (Host.held.Contains(KeyCode.LeftArrow) ? 1 : 0);
}

/// <summary>
/// Quitting ends the running player.
/// </summary>
public static class Application
{
    public static void Quit() => Host.quit = true;
}

/// <summary>
/// Inspector range of a field.
/// </summary>
public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max)
    {
    }
}

/// <summary>
/// Hides a field from the inspector.
/// </summary>
public class HideInInspectorAttribute : Attribute
{
}
