using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// A list of registrations, compiled into the container in the order they were made.
    /// Registries are configurations of their own, included where they are named.
    /// </summary>
    public class ConfigurationExpression : ICompilationItem
    {
        private readonly List<ICompilationItem> items = new List<ICompilationItem>();

        public ConfigureInstanceFactoryExpression<T> For<T>()
        {
            var expression = new ConfigureInstanceFactoryExpression<T>();
            items.Add(expression);
            return expression;
        }

        public ConfigurationExpression Registry<T>() where T : ConfigurationExpression, new()
        {
            items.Add(new T());
            return this;
        }

        /// <summary>
        /// Includes the registry of the given type name, looked up in every loaded assembly.
        /// </summary>
        public ConfigurationExpression Registry(string typeName)
        {
            Type type = Type.GetType(typeName) ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(typeName))
                .FirstOrDefault(item => item != null);
            if (type == null)
            {
                throw new TypeLoadException(typeName);
            }
            items.Add((ICompilationItem)Activator.CreateInstance(type));
            return this;
        }

        void ICompilationItem.CompileTo(Cache<Type, InstanceFactory> model)
        {
            items.ForEach(item => item.CompileTo(model));
        }
    }
}
