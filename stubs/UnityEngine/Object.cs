// Stand-in for the Unity engine's scene objects (Object, GameObject, Component, Transform),
// written from what the lobby scripts call: components live on game objects that can be made,
// found, copied and set active. Not the engine's own code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// The first component of the type on an active game object, or null.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineLoop.Objects.Where(o => o.activeSelf).SelectMany(o => o.Components).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Copies a game object with its components and children; for a component, returns the
        /// matching component of the copy.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Component component = original as Component;
            if(component == null)
            {
                return ((GameObject)original).Copy(null);
            }
            GameObject copy = component.gameObject.Copy(null);
            return copy.Components[component.gameObject.Components.IndexOf(component)];
        }
    }

    public class GameObject : Object
    {
        internal List<Component> Components = new List<Component>();

        public string name;

        public bool activeSelf { get; private set; }

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            EngineLoop.Objects.Add(this);
        }

        /// <summary>
        /// On an active object the new script is enabled at once and started on the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Activating calls OnEnable on the object's scripts; deactivating calls OnDisable and
        /// stops their coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if(value == activeSelf)
            {
                return;
            }
            activeSelf = value;
            foreach(MonoBehaviour behaviour in Components.OfType<MonoBehaviour>().ToList())
            {
                if(value)
                {
                    EngineLoop.Enable(behaviour);
                }
                else
                {
                    EngineLoop.Disable(behaviour);
                }
            }
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
            if(activeSelf && component is MonoBehaviour)
            {
                EngineLoop.Enable((MonoBehaviour)component);
            }
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.parent = parent;
            foreach(Component component in Components.Skip(1))
            {
                copy.Attach(component.Clone());
            }
            foreach(Transform child in transform.children.ToList())
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// The object's own components of the type, then those of its children, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return InChildren<T>(gameObject).ToArray();
        }

        private static IEnumerable<T> InChildren<T>(GameObject owner)
        {
            return owner.Components.OfType<T>().Concat(owner.transform.children.SelectMany(c => InChildren<T>(c.gameObject)));
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if(parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if(value != null)
                {
                    value.children.Add(this);
                }
            }
        }
    }
}
