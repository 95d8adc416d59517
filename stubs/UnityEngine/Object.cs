// Stand-in for the Unity engine: objects, game objects, components and transforms.
// Only what the game's scripts call, with the engine's rules that they rely on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        [SerializeField] private string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Engine.Copy(source, out Dictionary<Object, Object> map);
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.Live())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is T t) return t;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool kept;
        internal bool isPrefab;

        public int layer;
        public string tag = "Untagged";

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool ui = components.Contains(typeof(RectTransform));
            transform = ui ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.Register(this);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform)) AddComponent(t);
            }
        }

        internal GameObject(string name, Transform t)
        {
            this.name = name;
            transform = t;
            t.gameObject = this;
            components.Add(t);
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return activeSelfValue && !destroyed
                    && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>An active object by name, or by a path of names from a root object.</summary>
        public static GameObject Find(string name)
        {
            return name.Contains('/') ? Engine.Find(name)
                : Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal bool IsPrefab
        {
            get { return transform.Root().gameObject.isPrefab; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            var before = Engine.ActiveStates(this);
            activeSelfValue = value;
            Engine.Activation(before);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !Engine.Building && activeInHierarchy && !IsPrefab)
            {
                Engine.Awaken(mb);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy && !Engine.Building)
                {
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Engine.FindMethod(GetType(), methodName);
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return StartCoroutine((System.Collections.IEnumerator)method.Invoke(this, args));
        }

        public void StopCoroutine(System.Collections.IEnumerator routine)
        {
            Engine.StopCoroutine(routine);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentValue;
        internal float angle;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
        }

        /// <summary>
        /// A parent's rotation and scale are ignored here: world position is only the sum of the
        /// local positions up the chain, while Unity also applies each parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }

        /// <summary>
        /// Only a rotation about z is kept, as the summed degrees from RotateAround, unlike Unity,
        /// which keeps a full 3D rotation.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, angle); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal Transform Root()
        {
            return parentValue == null ? this : parentValue.Root();
        }

        public void SetParent(Transform newParent)
        {
            var before = Engine.ActiveStates(gameObject);
            Vector3 world = position;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            position = world;
            Engine.Activation(before);
        }

        public void SetAsLastSibling()
        {
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Add(this);
        }

        /// <summary>
        /// Only the axis's z component is used, as a factor on the angle, so any other axis turns
        /// the object in the x-y plane or not at all. Unity rotates about the given axis.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float degrees)
        {
            float rad = degrees * axis.z * Mathf.Deg2Rad;
            Vector3 d = position - point;
            float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            position = point + new Vector3(d.x * cos - d.y * sin, d.x * sin + d.y * cos, d.z);
            angle += degrees * axis.z;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Anchors are not modelled here, so this is simply localPosition's x and y, not an offset
        /// from an anchor reference point as in Unity.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Built only from sizeDelta and pivot, which in Unity holds just when both anchors meet at
        /// one point. For example, sizeDelta (100, 40) with pivot (0.5, 0.5) gives x -50, y -20,
        /// width 100, height 40.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size);
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            Vector2 p = anchoredPosition;
            switch (edge)
            {
                case Edge.Left: p.x = inset + size * pivot.x; break;
                case Edge.Right: p.x = -inset - size * (1 - pivot.x); break;
                case Edge.Top: p.y = -inset - size * (1 - pivot.y); break;
                case Edge.Bottom: p.y = inset + size * pivot.y; break;
            }
            SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
            anchoredPosition = p;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, and AddComponent here never reads this attribute, so the required
        /// component is not added as Unity would add it.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
