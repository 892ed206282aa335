/*
 * Reads and writes one named property on any target object, and exposes its type and reflection
 * info.
 */
using System;
using System.Reflection;

namespace CalvaVo.FieldSoftware
{
    public interface IPropertyAccessor
    {
        object Get(object target);
        void Set(object target, object value);
        string Name { get; }
        Type PropertyType { get; }
        PropertyInfo Info { get; }
    }
}
