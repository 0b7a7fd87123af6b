// Stand-in for the Unity engine's GameObject: a named, taggable holder of components with a Transform,
// active or not, that calls Awake, OnDestroy and SendMessage targets on its MonoBehaviours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;

        public GameObject(string name = "New Game Object") : this(name, typeof(Transform))
        {
        }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            Attach((Component)Activator.CreateInstance(transformType, true), false);
            Engine.gameObjects.Add(this);
        }

        /// <summary>
        /// Any string is accepted, while Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get { return activeSelfField && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelfField = value;
            AwakeAll();
        }

        internal void Attach(Component component, bool awake)
        {
            component.gameObjectField = this;
            components.Add(component);
            if (awake && activeInHierarchy && component is MonoBehaviour mb)
                mb.DoAwake();
        }

        /// <summary>
        /// Calls Awake and OnEnable on every behaviour of this hierarchy that is active and has not
        /// had them yet; those of an inactive one get OnEnable again on their next activation.
        /// </summary>
        internal void AwakeAll()
        {
            bool active = activeInHierarchy;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                if (active)
                    mb.DoAwake();
                else
                    mb.onEnableCalled = false;
            }
            foreach (Transform child in transform.children.ToList())
                child.gameObject.AwakeAll();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// A RectTransform takes the Transform's place, as in Unity.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            if (component is RectTransform rect)
            {
                if (transform is RectTransform)
                    return transform;
                rect.TakePlaceOf(transform);
                component.gameObjectField = this;
                components[0] = rect;
                return rect;
            }
            Engine.InitSerializable(component);
            Attach(component, true);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                received |= mb.Call(methodName);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver");
        }

        internal void RemoveComponent(Component component)
        {
            if (component is MonoBehaviour mb)
                mb.DoDestroy();
            component.destroyed = true;
            components.Remove(component);
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            foreach (Transform child in transform.children.ToList())
                child.gameObject.DestroyNow();
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                mb.DoDestroy();
            transform.AttachTo(null);
            foreach (Component c in components)
                c.destroyed = true;
            destroyed = true;
            Engine.gameObjects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject { get { return gameObjectField; } }

        public Transform transform { get { return gameObjectField.transform; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, options);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so setting it calls nothing; in Unity, enabled is a property that
        /// calls OnEnable or OnDisable when it changes on an active object.
        /// </summary>
        public bool enabled = true;
    }
}
