// Stand-in for Unity's Object.Instantiate copying: a deep copy of a hierarchy with references inside it remapped to the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

// Unity's saving rules are read from the [Serializable] and [NonSerialized] markers.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Fields =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace,
            Vector3 position, Quaternion rotation, bool placed)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object plain = original.ShallowClone();
                plain.name = original.name + "(Clone)";
                return plain;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            Dictionary<object, object> copied = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map, copied);
            }

            Transform t = copy.transform;
            if (placed)
            {
                t.localPosition = position;
                t.localRotation = rotation;
            }
            else if (parent is null || instantiateInWorldSpace)
            {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            if (!(parent is null))
            {
                t.SetParent(parent, placed || instantiateInWorldSpace);
            }
            else
            {
                copy.MoveToScene(SceneManager.ActiveHandle);
                if (copy.live)
                {
                    Engine.Activate(copy);
                }
            }
            return map[original];
        }

        /// <summary>Copies objects and components (components still blank) as an asset, so no message is sent yet.</summary>
        private static GameObject CopyTree(GameObject source, Transform parentCopy, Dictionary<Object, Object> map,
            List<(Component, Component)> pairs)
        {
            GameObject copy = GameObject.CreateAsset(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActiveFlag(source.activeSelf);
            Transform t = copy.transform;
            if (!(parentCopy is null))
            {
                Engine.RemoveRoot(copy);
                t.parentRef = parentCopy;
                parentCopy.children.Add(t);
            }
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component cc = copy.CreateComponent(c.GetType());
                copy.components.Add(cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, t, map, pairs);
            }
            return copy;
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(object);
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map,
            Dictionary<object, object> copied)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).SetEnabledFlag(b.enabled);
            }
            for (Type type = from.GetType(); !IsEngineBase(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Fields))
                {
                    // Readonly value-type and string fields are still copied here. Unity's
                    // serializer never saves readonly fields, so in Unity the clone keeps its own
                    // values for them.
                    if (field.IsInitOnly && field.FieldType.IsClass && field.FieldType != typeof(string))
                    {
                        continue;
                    }
                    object value = field.GetValue(from);
                    if (CopyValue(value, Serialized(field), map, copied, 0, out object result))
                    {
                        field.SetValue(to, result);
                    }
                }
            }
        }

        /// <summary>Whether Unity would save the field: public or [SerializeField], and not [NonSerialized].</summary>
        private static bool Serialized(FieldInfo field)
        {
            if (field.IsNotSerialized)
            {
                return false;
            }
            if (field.IsPublic)
            {
                return true;
            }
            foreach (object a in field.GetCustomAttributes(false))
            {
                if (a.GetType().Name == "SerializeField")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsDataClass(Type t)
        {
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t.Namespace?.StartsWith("System") != true;
        }

        /// <summary>
        /// The value for the copy (false: keep the copy's own value). Engine objects are remapped
        /// into the copy, arrays and lists copied, saved [Serializable] classes copied deeply;
        /// other objects are not saved by Unity, so a field keeps the copy's own value (a list
        /// element is shared).
        /// </summary>
        private static bool CopyValue(object value, bool serialized, Dictionary<Object, Object> map,
            Dictionary<object, object> copied, int depth, out object result)
        {
            result = value;
            // Values, strings and engine objects are copied here for every field, whether
            // serialized or not. Unity's Instantiate copies only the fields its serializer saves,
            // so in Unity a private field without SerializeField keeps the clone's own value.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                if (map.TryGetValue(o, out Object mapped))
                {
                    result = mapped;
                }
                return true;
            }
            // Here, an object that two fields reference turns into one shared copy. Unity's
            // serializer, without SerializeReference, writes plain classes by value, so in Unity
            // each field gets its own separate copy.
            if (copied.TryGetValue(value, out object done))
            {
                result = done;
                return true;
            }
            Type type = value.GetType();
            if (depth > 16)
            {
                return true;
            }
            if (value is Array array && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                copied[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    CopyValue(array.GetValue(i), true, map, copied, depth + 1, out object element);
                    copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            // Unity does not serialize multidimensional arrays, so in Unity the clone keeps its
            // own value. Here the array is cloned shallowly, even when the field is not
            // serialized.
            if (value is Array multi)
            {
                Array copy = (Array)multi.Clone();
                copied[value] = copy;
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                copied[value] = list;
                foreach (object item in (IList)value)
                {
                    CopyValue(item, true, map, copied, depth + 1, out object element);
                    list.Add(element);
                }
                result = list;
                return true;
            }
            if (serialized && IsDataClass(type))
            {
                object copy = type.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                copied[value] = copy;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(Fields))
                    {
                        if (!Serialized(field))
                        {
                            continue;
                        }
                        if (CopyValue(field.GetValue(value), true, map, copied, depth + 1, out object v))
                        {
                            field.SetValue(copy, v);
                        }
                    }
                }
                result = copy;
                return true;
            }
            return depth > 0 && serialized;
        }
    }
}
