// Stand-in for the Unity engine, which these machines lack: its objects, components, scripts and
// transforms, with only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public string name;

        /// <summary>Clones the object with its components and children under the parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) {
            GameObject copy = Copy(original);
            copy.name = original.name + "(Clone)";
            copy.transform.parent = parent;
            return copy;
        }

        static GameObject Copy(GameObject original) {
            // The copy gets a fresh Transform, so position and a RectTransform are not carried
            // over. Components are shallow member-wise copies whose references still point into
            // the original; Unity copies the transform and remaps references within the cloned
            // hierarchy.
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            foreach (Component component in original.GetComponents<Component>()) {
                copy.Attach(component.Copy());
            }
            foreach (Transform child in original.transform) {
                Copy(child.gameObject).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    /// <summary>Every new object joins the loaded scene.</summary>
    public class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform;
        bool active = true;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            active = value;
        }

        public T GetComponent<T>() {
            // The Transform is not in the component list, so GetComponent<Transform> gives null
            // here, unlike Unity.
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() {
            return components.OfType<T>().ToArray();
        }

        /// <summary>A RectTransform takes the place of the object's Transform.</summary>
        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            if (component is Transform) {
                component.gameObject = this;
                transform = component as Transform;
            } else {
                Attach(component);
            }
            return component;
        }

        internal void Attach(Component component) {
            component.gameObject = this;
            components.Add(component);
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            // An undefined tag gives an empty array here; Unity throws for a tag not defined in
            // its tag list.
            return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy() {
            return (Component)MemberwiseClone();
        }
    }

    /// <summary>Start, Update, LateUpdate and coroutines are private methods found by name.</summary>
    public class MonoBehaviour : Component {
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal bool started;

        internal void Call(string method) {
            MethodInfo found = GetType().GetMethod(method, Methods, null, Type.EmptyTypes, null);
            if (found != null) found.Invoke(this, null);
        }

        public void StartCoroutine(string methodName) {
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Methods).Invoke(this, null));
        }

        public void StartCoroutine(IEnumerator routine) {
            Routine started = new Routine(routine);
            Engine.routines.Add(started);
            started.Next();
        }
    }

    public class Transform : Component, IEnumerable {
        public Vector3 position;
        public Vector3 forward = new Vector3(0, 0, 1);
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent {
            get { return parentTransform; }
            set {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        /// <summary>A direct child by name, inactive ones too.</summary>
        public Transform FindChild(string name) {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public void LookAt(Transform target) {
            forward = (target.position - position).normalized;
        }

        public IEnumerator GetEnumerator() {
            return children.GetEnumerator();
        }
    }

    public class RectTransform : Transform {
        public Vector3 localPosition;
    }
}
