// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): only the members the game scripts call, written from those callers. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_Id = NextId();
        internal static int NextId() => ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value; }

        /// <summary>A destroyed object compares equal to null and is false.</summary>
        internal static bool Alive(Object o) => (object)o != null && !o.m_Destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (Alive(obj)) Engine.s_PendingDestroys.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copies = new List<(Component, Component)>();
            GameObject copy = Engine.CopyTree(source, null, map, copies);
            foreach (var (from, to) in copies)
            {
                if (from is MonoBehaviour) Engine.CopyFields(from, to, map);
            }
            copy.name = source.name + "(Clone)";
            copy.transform.m_LocalPosition = source.transform.position;
            copy.transform.m_LocalRotation = source.transform.rotation;
            Engine.AwakenTree(copy);
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Components (or objects) on active scene objects; assets are left out.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.s_Objects)
            {
                if (!go.isInScene || !go.activeInHierarchy) continue;
                if (go is T t) found.Add(t);
                foreach (Component c in go.m_Components)
                {
                    if (c is T tc) found.Add(tc);
                }
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_IsAsset;

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when a tag is set that
        /// is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { m_GameObject = this };
            m_Components.Add(transform);
            Engine.s_Objects.Add(this);
        }

        internal bool isInScene => !m_Destroyed && !transform.root.gameObject.m_IsAsset;

        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);
        /// <summary>The engine's old name for activeSelf / SetActive.</summary>
        public bool active { get => activeSelf; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            // Deactivating sends no OnDisable in this stub, unlike Unity, which calls OnDisable on
            // the object's behaviours when it goes inactive.
            if (value) Engine.AwakenTree(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T));
            component.m_GameObject = this;
            m_Components.Add(component);
            Engine.AwakenTree(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();

        /// <summary>This object and its descendants, skipping inactive ones unless asked to include them.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            found.AddRange(m_Components.OfType<T>());
            foreach (Transform child in transform.m_Children.ToArray())
            {
                if (includeInactive || child.gameObject.m_Active) child.gameObject.Collect(found, includeInactive);
            }
        }

        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) Engine.Send(behaviour, methodName);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.s_Objects.Where(go => go.isInScene && go.activeInHierarchy && go.CompareTag(tag)).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();

        /// <summary>Copy for Instantiate: the engine's own components copy all their state.</summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.m_Id = NextId();
            copy.m_GameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Awoken;

        /// <summary>
        /// Changing enabled here only sets the flag, unlike Unity, which calls OnEnable or
        /// OnDisable on a MonoBehaviour when it is switched. AudioSource is the one class here that
        /// overrides it to react.
        /// </summary>
        public virtual bool enabled { get; set; } = true;

        /// <summary>Once, when the engine first finds it on an active scene object.</summary>
        internal virtual void Wake() { }
    }

    public class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal int m_StartFrame;
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        internal override void Wake()
        {
            Engine.Send(this, "Awake");
            if (enabled) Engine.Send(this, "OnEnable");
        }

        public static void print(object message) => Debug.Log(message);

        /// <summary>Runs to the first yield now; resumes once a frame after the updates.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { m_Owner = this, m_Routine = routine, m_StartFrame = Engine.s_Frame };
            // Starts even when the object is inactive, unlike Unity, which refuses to start a
            // coroutine on an inactive object and logs an error.
            if (routine.MoveNext()) Engine.s_Coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Transform root => m_Parent == null ? this : m_Parent.root;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 s = lossyScale;
            return Vector3.Scale(Quaternion.Inverse(rotation) * v, new Vector3(1f / s.x, 1f / s.y, 1f / s.z));
        }

        public Vector3 InverseTransformPoint(Vector3 p) => InverseTransformVector(p - position);

        /// <summary>
        /// Only the three axis columns are filled from the inverse rotation and scale, and no
        /// translation is set, unlike Unity's matrix, which also undoes the position.
        /// </summary>
        public Matrix4x4 worldToLocalMatrix => new Matrix4x4
        {
            m_Column0 = InverseTransformVector(Vector3.right),
            m_Column1 = InverseTransformVector(Vector3.up),
            m_Column2 = InverseTransformVector(Vector3.forward)
        };

        /// <summary>Setting the parent keeps the world pose.</summary>
        public Transform parent
        {
            get => m_Parent;
            set
            {
                Vector3 worldPosition = position, worldScale = lossyScale;
                Quaternion worldRotation = rotation;
                m_Parent?.m_Children.Remove(this);
                m_Parent = value;
                value?.m_Children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
                m_LocalScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
        }

        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        /// <summary>Degrees, around the local axes.</summary>
        public void Rotate(float x, float y, float z) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(x, y, z);
        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(direction);
        }

        internal override Component CloneFor(GameObject owner) => throw new InvalidOperationException();
    }
}
