// Part of the Unity stand-in: the field copy that Instantiate makes, following Unity's
// serialization rules (public or [SerializeField] fields, not [NonSerialized]; [Serializable]
// classes, lists and arrays copied; references into the copied hierarchy remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!IsSerialized(f)) continue;
                    object value = Copy(f.GetValue(src), map);
                    if (value != Skip) f.SetValue(dst, value);
                }
            }
        }

        private static readonly object Skip = new object();

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            // A null field stays null in the copy, whereas Unity's serializer gives an empty array
            // or list, and a new instance for a null [Serializable] class field.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            // Any struct is copied whole here, whereas Unity keeps only the structs it can
            // serialize.
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            if (value is Delegate) return Skip;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(Copy(item, map));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return Skip;
        }
    }
}
