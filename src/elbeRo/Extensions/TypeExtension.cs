namespace elbeRo
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// Reflection helpers on types.
    /// </summary>
    public static class TypeExtension
    {
        /// <summary>
        /// The fields of the type and of all its base types (private ones included when flags ask for non-public
        /// fields) whose type is T or derives from T, base-class fields first.
        /// </summary>
        public static FieldInfo[] GetAllFields<T>(this Type type, BindingFlags flags)
        {
            List<Type> hierarchy = new List<Type>();
            for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                hierarchy.Insert(0, current);
            }

            List<FieldInfo> result = new List<FieldInfo>();
            for (int i = 0; i < hierarchy.Count; i++)
            {
                FieldInfo[] fields = hierarchy[i].GetFields(flags | BindingFlags.DeclaredOnly);
                for (int j = 0; j < fields.Length; j++)
                {
                    if (typeof(T).IsAssignableFrom(fields[j].FieldType))
                    {
                        result.Add(fields[j]);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
