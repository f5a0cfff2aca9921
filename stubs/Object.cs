// A stand-in for the Unity engine, not the engine itself: objects, components, the scripts' messages
// and the transform hierarchy, written from the game's calls.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // A destroyed object counts as null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        // Clones the object and its components, with their fields; fields that point at the
        // original or its components point at the clone's.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            bool wasBuilding = Engine.building;
            Engine.building = true;
            // Unlike Unity, the clone always starts active whatever the original's state, and the
            // original's children are not cloned; only the object's own components are.
            GameObject clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Dictionary<object, object> map = new Dictionary<object, object> { [original] = clone, [original.transform] = clone.transform };
            foreach (Component component in original.components)
                if (!(component is Transform)) map[component] = clone.AddComponent(component.GetType());
            foreach (Component component in original.components)
            {
                if (component is Transform) continue;
                for (System.Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);
                        // Every field is copied, serialized or not, and a list or array is copied
                        // by reference, so the clone and the original share it. Unity copies only
                        // serialized fields and gives the clone its own lists.
                        field.SetValue(map[component], value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
                    }
            }
            Engine.building = wasBuilding;
            Engine.Print(clone.name + " shown");
            clone.Refresh();
            return clone;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Unlike Unity, where Destroy also removes a component, a component or any other
            // non-GameObject passed here is ignored.
            if (obj is GameObject gameObject) Engine.toDestroy.Add(gameObject);
        }
    }

    public sealed class GameObject : Object
    {
        public string name;
        /// <summary>
        /// Any string is accepted as a tag, here and in CompareTag and FindGameObjectWithTag. Unity
        /// reports an error for a tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;
        private bool active = true;

        public GameObject(string name) : this(name, true)
        {
        }

        // Out of the scene, an object is a prefab: it gets no messages and no physics.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            if (inScene) Engine.Objects.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform { get; private set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (inScene && !Engine.building) Engine.Print(name + (value ? " shown" : " hidden"));
            Refresh();
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(System.Type type)
        {
            Component component = (Component)System.Activator.CreateInstance(type);
            component.gameObject = this;
            // A RectTransform takes the place of the plain Transform.
            if (component is Transform newTransform)
            {
                components.Remove(transform);
                transform = newTransform;
            }
            components.Add(component);
            if (component is MonoBehaviour behaviour && inScene)
            {
                Engine.Behaviours.Add(behaviour);
                behaviour.Refresh();
            }
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.Find(o => o.tag == tag && o.activeInHierarchy);

        // Sends Awake, OnEnable or OnDisable where this object's or a child's state has changed.
        internal void Refresh()
        {
            foreach (Component component in components.ToArray())
                (component as MonoBehaviour)?.Refresh();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Refresh();
        }

        /// <summary>
        /// A dying script gets only OnDisable, through Refresh; unlike Unity, no OnDestroy is ever
        /// sent.
        /// </summary>
        internal void Kill()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Kill();
            destroyed = true;
            foreach (Component component in components)
                component.destroyed = true;
            Refresh();
            transform.SetParent(null);
            Engine.Objects.Remove(this);
            Engine.Behaviours.RemoveAll(b => b.gameObject == null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                (this as MonoBehaviour)?.Refresh();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        // Awake once the object is first active; OnEnable and OnDisable as the behaviour goes live
        // or stops being live; a deactivated or destroyed object loses its coroutines.
        internal void Refresh()
        {
            if (Engine.building || !gameObject.inScene) return;
            bool active = !destroyed && gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
                active = !destroyed && gameObject.activeInHierarchy;
            }
            if (!active) StopAllCoroutines();
            if (active && enabled != live)
            {
                live = enabled;
                Engine.Send(this, live ? "OnEnable" : "OnDisable");
            }
            else if (!active && live)
            {
                live = false;
                Engine.Send(this, "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Run();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.stopped = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Engine.Coroutines)
                if (coroutine.owner == this) coroutine.stopped = true;
        }
    }

    public class Transform : Component
    {
        private Vector3 local;
        private Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localPosition
        {
            get => local;
            set => local = value;
        }

        public Vector3 position
        {
            // There is no scale here, so a parent moves and turns its children but never stretches
            // them, unlike Unity's transforms.
            get => parent == null ? local : parent.position + parent.rotation * local;
            set => local = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;

        // Keeps the world position and rotation.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil : YieldInstruction
    {
        internal readonly System.Func<bool> predicate;

        public WaitUntil(System.Func<bool> predicate) => this.predicate = predicate;
    }

    // Runs a routine to each yield; a yielded IEnumerator runs nested, a yielded Coroutine is waited for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private object waitingFor;
        private int yieldFrame, resumeFrame;
        internal bool done, stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        internal void Resume()
        {
            if (stopped || done || yieldFrame == Engine.Frame) return;
            bool ready = waitingFor switch
            {
                WaitForSeconds _ => Engine.Frame >= resumeFrame,
                WaitUntil until => until.predicate(),
                Coroutine other => other.done,
                _ => true
            };
            if (ready) Run();
        }

        internal void Run()
        {
            while (!stopped)
            {
                bool more;
                try
                {
                    more = routines.Peek().MoveNext();
                }
                catch (System.Exception e)
                {
                    Engine.Print("error: " + e);
                    done = true;
                    return;
                }
                if (stopped) return;
                if (!more)
                {
                    routines.Pop();
                    if (routines.Count > 0) continue;
                    done = true;
                    return;
                }
                waitingFor = routines.Peek().Current;
                if (waitingFor is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }
                yieldFrame = Engine.Frame;
                if (waitingFor is WaitForSeconds wait)
                    resumeFrame = Engine.Frame + (int)System.MathF.Ceiling(wait.seconds / Engine.FrameTime - 0.001f);
                return;
            }
        }
    }

    public class SerializeField : System.Attribute
    {
    }

    public class HideInInspector : System.Attribute
    {
    }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
