// Stand-in for UnityEngine.Object: names, Unity's null for destroyed objects, Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // Any original that is neither a Component nor a GameObject fails this cast. Unity's
            // Instantiate also clones other Objects, such as a ScriptableObject.
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            GameObject copy = Cloner.Clone(source, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Cloner.Wake(copy);
            return original is Component oc ? (T)(Object)copy.GetComponent(oc.GetType()) : (T)(Object)copy;
        }
    }

    /// <summary>Copies a GameObject tree as Instantiate does: serialized fields copied, inner references remapped.</summary>
    internal static class Cloner
    {
        public static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, parent, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            return root;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's exact name. Unity appends "(Clone)" to the name of the
            // instantiated root.
            var copy = new GameObject(source.name, true);
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelf;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            if (source.transform is RectTransform rs && copy.transform is RectTransform rc) rc.sizeDelta = rs.sizeDelta;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components)
            {
                if (component is Transform) continue;
                var added = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(added, false);
                map[component] = added;
            }
            foreach (Transform child in source.transform.children.ToArray())
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!engineType && !serialized) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabledValue;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Values other than Objects and Object arrays are assigned unchanged, so a list or
            // serializable class field is shared by the original and the copy. Unity's Instantiate
            // gives the copy its own deserialized instances and also remaps Object references
            // inside lists.
            return value;
        }

        public static void Wake(GameObject root)
        {
            if (root.activeInHierarchy) root.OnHierarchyActivated();
        }
    }
}
