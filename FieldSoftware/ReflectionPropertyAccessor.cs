/*
 * Implements IPropertyAccessor over a PropertyInfo, reading and writing values by reflection.
 */
using System;
using System.Reflection;

namespace CalvaVo.FieldSoftware
{
    public class ReflectionPropertyAccessor : IPropertyAccessor
    {
        public ReflectionPropertyAccessor(PropertyInfo propertyInformation)
        {
            Info = propertyInformation;
        }

        public PropertyInfo Info { get; private set; }

        public object Get(object target)
        {
            // Passes null index arguments, so this works for non-indexed properties only.
            return Info.GetValue(target, null);
        }

        public void Set(object target, object value)
        {
            // Writes through the property's setter with no index arguments.
            Info.SetValue(target, value, null);
        }

        public string Name
        {
            get { return Info.Name; }
        }

        public Type PropertyType
        {
            get { return Info.PropertyType; }
        }
    }
}
