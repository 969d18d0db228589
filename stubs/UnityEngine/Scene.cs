// Stand-in for the Unity engine, not the engine: a scene of GameObjects and the frame loop that
// runs their scripts, written from what the game's scripts, its start and its tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static T FindObjectOfType<T>() where T : Object
        {
            // Inactive objects are searched too, and the first match in scene order wins. Unity's
            // FindObjectOfType skips inactive objects by default.
            return GameObject.scene.SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }

        // The object and those below it leave the scene and their parent at once.
        public static void Destroy(GameObject obj)
        {
            obj.transform.parent?.children.Remove(obj.transform);
            obj.transform.parent = null;
            foreach (Transform t in obj.GetComponentsInChildren<Transform>())
                GameObject.scene.Remove(t.gameObject);
        }

        // The copy is active and in the scene, as a copy of a prefab asset would be.
        public static GameObject Instantiate(GameObject original)
        {
            // The copy keeps the original's name and gets no children, because Transform.Clone
            // empties them. Unity adds a (Clone) suffix and copies the whole hierarchy.
            var copy = (GameObject)original.MemberwiseClone();
            copy.components = original.components.Select(c => c.Clone(copy)).ToList();
            copy.transform = copy.GetComponent<Transform>();
            copy.activeSelf = true;
            GameObject.scene.Add(copy);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string name;
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            // Components on inactive children are included. Unity leaves them out unless
            // includeInactive is true.
            return components.OfType<T>()
                .Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>()))
                .ToArray();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        internal bool Runs()
        {
            return scene.Contains(this) && activeSelf && (transform.parent == null || transform.parent.gameObject.Runs());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        internal virtual Component Clone(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal List<IEnumerator> routines = new List<IEnumerator>();
        internal bool started;

        // Runs to the first yield at once; the frame loop steps it from the next frame on.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add(routine);
        }

        public void StopAllCoroutines()
        {
            routines.Clear();
        }

        internal override Component Clone(GameObject owner)
        {
            var copy = (MonoBehaviour)base.Clone(owner);
            copy.routines = new List<IEnumerator>();
            copy.started = false;
            return copy;
        }

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        }
    }

    public enum Space { Self }

    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        // Keeps the world position and rotation.
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
        }

        // Along the object's own rotation.
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            position = position + rotation * new Vector3(x, y, z);
        }

        internal override Component Clone(GameObject owner)
        {
            var copy = (Transform)base.Clone(owner);
            copy.parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// The host's side of the stand-in: a new empty scene, and one frame of the game loop.
    /// </summary>
    public static class Engine
    {
        public static void NewScene()
        {
            GameObject.scene.Clear();
            Time.now = 0;
            Application.hasQuit = false;
            Input.pressed.Clear();
        }

        public static void Frame()
        {
            var behaviours = GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            var due = behaviours.SelectMany(b => b.routines.Select(r => (b, r))).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.gameObject.Runs()))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.Runs()))
                b.Call("Update");
            // What a routine yields is never read, so any yield, WaitForEndOfFrame included,
            // resumes after the next frame's Updates. Unity resumes a WaitForEndOfFrame at the end
            // of the same frame and waits out other yield instructions.
            foreach (var (b, r) in due)
            {
                if (b.gameObject.Runs() && b.routines.Contains(r) && !r.MoveNext())
                    b.routines.Remove(r);
            }
            foreach (AudioSource source in GameObject.scene.SelectMany(g => g.components).OfType<AudioSource>().Where(s => s.isPlaying))
                source.position += Time.deltaTime * source.pitch;
            Time.now += Time.deltaTime;
            Input.pressed.Clear();
        }
    }

    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        /// <summary>
        /// A fixed step taken from the target rate, whereas Unity measures deltaTime from real
        /// frame times.
        /// </summary>
        public static float deltaTime => 1f / Application.targetFrameRate;
    }

    public static class Application
    {
        public static int targetFrameRate = 60;
        // Set by Quit; the host stops running frames.
        public static bool hasQuit;

        public static void Quit()
        {
            hasQuit = true;
        }
    }

    public enum KeyCode { C, D, E, F, I, J, K, M, R, U, V, Comma }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        // The host presses a key; GetKeyDown is true for it during the next frame only.
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }
    }
}
