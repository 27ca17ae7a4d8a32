// Stand-in for the Unity engine: the base of every engine object, with Unity's null rules and cloning.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        /// <summary>An asset of the project (Resources), not an object made while the game runs.</summary>
        internal bool isAsset;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
        public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject) return Clone((GameObject)original, null);
            Component component = original as Component;
            if (component != null)
            {
                GameObject copy = Clone(component.gameObject, null);
                return copy.components[component.gameObject.components.IndexOf(component)];
            }
            Object asset = (Object)original.MemberwiseClone();
            asset.destroyed = false;
            asset.isAsset = false;
            asset.name = original.name + "(Clone)";
            asset.OnCloned(original);
            return asset;
        }

        /// <summary>Lets an asset deep-copy what it owns (a material's properties).</summary>
        internal virtual void OnCloned(Object original) { }

        /// <summary>Copies a hierarchy with its components; references inside it point at the copy.</summary>
        static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) RemapFields((Component)pair.Value, map);
            }
            copy.name = original.name + "(Clone)";
            Engine.Register(copy);
            if (copy.activeInHierarchy) Engine.Activated(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform, false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.activeFlag = source.activeFlag;
            source.transform.CopyTo(copy.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, including private and non-serialized ones,
                // whereas Unity's Instantiate copies only serialized fields and leaves the rest at
                // their defaults.
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                clone.Reborn();
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void RemapFields(Component clone, Dictionary<Object, Object> map)
        {
            for (Type t = clone.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(clone);
                    Object target;
                    // Only fields that hold an engine object directly are remapped; Unity also
                    // remaps references inside serialized arrays and lists, which here keep
                    // pointing at the original.
                    if (value is Object && map.TryGetValue((Object)value, out target)) f.SetValue(clone, target);
                    else if (value is UnityEventBase) f.SetValue(clone, ((UnityEventBase)value).Copy());
                }
            }
        }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj && obj.isAsset && !allowDestroyingAssets) Debug.LogError("Destroying assets is not permitted to avoid data loss.");
            else if (obj) obj.DestroyNow();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            // Unity keeps only root objects this way and warns for a child, but this stub marks
            // the root of whatever object is passed and so keeps its whole hierarchy.
            go.transform.root.gameObject.keepOnLoad = true;
        }

        internal virtual void DestroyNow() { destroyed = true; }
    }
}
