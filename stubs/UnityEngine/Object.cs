// Stands in for Unity's objects (Object, GameObject, Component, Transform, behaviours): Unity itself can't run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (!a && !b) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        internal virtual void Kill() => destroyed = true;

        /// <summary>
        /// Destroys at once and calls neither OnDisable nor OnDestroy. Unity delays destruction to
        /// the end of the frame and calls them.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj) obj.Kill();
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        // types: its components; a Transform type among them (RectTransform) becomes its transform
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)Activator.CreateInstance(types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type type in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Deactivating sends no OnDisable here, unlike Unity.
            if (value == activeSelf) return;
            activeSelf = value;
            if (activeInHierarchy) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) Engine.Wake(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Exact names only; Unity's GameObject.Find also follows paths with "/".
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>
        /// A method that no component has is skipped silently here. Unity's SendMessage logs an
        /// error by default.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                Engine.Send(c, methodName, value == null ? new object[0] : new[] { value });
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
            foreach (Component c in components) c.destroyed = true;
            transform.SetParent(null);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        // itself, then its descendants: active ones only
        public T GetComponentInChildren<T>()
        {
            T found = gameObject.activeInHierarchy ? GetComponent<T>() : default;
            for (int i = 0; found == null && i < transform.childCount; i++)
                found = transform.GetChild(i).GetComponentInChildren<T>();
            return found;
        }

        internal override void Kill()
        {
            base.Kill();
            gameObject.components.Remove(this);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // a direct child by name, inactive ones too
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing here; Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class WaitForEndOfFrame { }

    public class Collider : Component { }

    public class HideInInspector : Attribute { }

    public class MultilineAttribute : Attribute { }
}
