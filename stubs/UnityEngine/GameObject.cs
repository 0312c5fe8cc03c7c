// Stand-in for UnityEngine.GameObject: components, activation, tags and lookup by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            EngineLoop.objects.Add(this);
            Attach(rect ? new RectTransform() : new Transform(), false);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity throws when the tag is not defined
        /// in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the exact name is compared here. Unity treats a name containing '/' as a path
        /// through the hierarchy, which this stub does not.
        /// </summary>
        public static GameObject Find(string name) =>
            EngineLoop.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in required.types)
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            var component = (Component)Activator.CreateInstance(type);
            Attach(component, true);
            component.OnAdded();
            return component;
        }

        internal void Attach(Component component, bool wake)
        {
            component.gameObjectValue = this;
            component.name = name;
            components.Add(component);
            if (component is MonoBehaviour behaviour) EngineLoop.behaviours.Add(behaviour);
            if (wake && activeInHierarchy && component is Behaviour b) b.Activate();
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (!was && activeInHierarchy) OnHierarchyActivated();
            else if (was && !activeInHierarchy) OnHierarchyDeactivated();
        }

        internal void OnHierarchyActivated()
        {
            foreach (var b in components.OfType<Behaviour>().ToArray()) b.Activate();
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelfValue) child.gameObject.OnHierarchyActivated();
        }

        internal void OnHierarchyDeactivated()
        {
            foreach (var b in components.OfType<Behaviour>().ToArray()) b.Deactivate();
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelfValue) child.gameObject.OnHierarchyDeactivated();
        }
    }
}
