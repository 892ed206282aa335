/*
 * Reflection helpers for Type: assignability and open-generic checks, the chain of a type and its
 * bases, and a resource key built from the type name.
 */
using System;
using System.Collections.Generic;
using System.Resources;

namespace System.Reflection
{
    public static class TypeExtensions
    {
        private static void AggerateBaseTypes(Type type, List<Type> types)
        {
            // Recurses until BaseType is null, and the list starts with the type itself. For
            // example, string gives string, then object.
            if (type != null)
            {
                types.Add(type);
                AggerateBaseTypes(type.BaseType, types);
            }
        }

        public static bool CanBeCastTo<T>(this Type type)
        {
            return typeof (T).IsAssignableFrom(type);
        }

        public static bool Closes(this Type type, Type target)
        {
            // target must be the open generic definition. For example, List<int> closes
            // typeof(List<>).
            return type.IsGenericType && type.GetGenericTypeDefinition() == target;
        }

        public static IEnumerable<Type> GetBaseTypes(this Type type)
        {
            var types = new List<Type>();
            AggerateBaseTypes(type, types);

            return types;
        }

        public static string GetResourceKey(this Type type, string name)
        {
            // For example, type A.B with name Title gives A.B_Title before sanitizing.
            return (type.FullName + "_" + name).SanitizeResourceKey();
        }
    }
}
