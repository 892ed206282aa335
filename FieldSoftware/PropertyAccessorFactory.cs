using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Hands out the property accessors of a type, built once per type and shared.
    /// </summary>
    public class PropertyAccessorFactory
    {
        private static readonly PropertyAccessorFactory instance = new PropertyAccessorFactory();

        private readonly Dictionary<Type, IList<IPropertyAccessor>> accessors = new Dictionary<Type, IList<IPropertyAccessor>>();

        private PropertyAccessorFactory()
        {
        }

        public static PropertyAccessorFactory Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Returns the accessors of the type's public instance properties without index parameters
        /// that pass the filter.
        /// </summary>
        public IEnumerable<IPropertyAccessor> RequestAccessorsFor(Type type, Func<IPropertyAccessor, bool> filter)
        {
            IList<IPropertyAccessor> typeAccessors;
            lock (accessors)
            {
                if (!accessors.TryGetValue(type, out typeAccessors))
                {
                    typeAccessors = type.GetProperties()
                        .Where(item => item.GetIndexParameters().Length == 0)
                        .Select(item => (IPropertyAccessor)new ReflectionPropertyAccessor(item))
                        .ToList();
                    accessors[type] = typeAccessors;
                }
            }
            return filter == null ? typeAccessors : typeAccessors.Where(filter).ToList();
        }
    }
}
