// Stand-in for the Unity engine's Object: names, Unity's null test (a destroyed object equals null),
// Instantiate (a deep copy of a GameObject's hierarchy), Destroy and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// Destroys at the end of the frame, as Unity does.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
                Engine.destroyQueue.Add(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
                go.DestroyNow();
            else if (obj is Component c)
                c.gameObject.RemoveComponent(c);
            else
                obj.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.gameObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go)
                return (T)(Object)Copier.Copy(go);
            Component c = (Component)(Object)original;
            GameObject copy = Copier.Copy(c.gameObject);
            return (T)(Object)copy.components[c.gameObject.components.IndexOf(c)];
        }
    }

    /// <summary>
    /// Copies a hierarchy as Unity's serialization does: public and [SerializeField] fields are
    /// copied, references into the copied hierarchy point at the copies, other fields keep their
    /// initial values.
    /// </summary>
    static class Copier
    {
        public static GameObject Copy(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            // Unity names the copied root after the original with "(Clone)" appended. Shell gives
            // the root and every copied child the source's own name unchanged, so a copy and its
            // original share a name here.
            GameObject copy = Shell(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c)
                    CopyFields(c, (Component)pair.Value, map);
            copy.AwakeAll();
            return copy;
        }

        static GameObject Shell(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.activeSelfField = source.activeSelf;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
                copy.transform.AttachTo(parent);
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc, false);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                Shell(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                        yield return f;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                object value = f.GetValue(source);
                if (Copyable(f.FieldType))
                    f.SetValue(target, Value(value, map));
            }
        }

        internal static bool Serializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && t != typeof(string) && !t.IsEnum;
        }

        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Serializable(t))
                return true;
            if (t.IsArray)
                return Copyable(t.GetElementType());
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]);
        }

        static object Value(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType && !Serializable(value.GetType()))
                return value;
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Value(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Value(item, map));
                return copy;
            }
            object target = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, target, map);
            return target;
        }
    }
}
