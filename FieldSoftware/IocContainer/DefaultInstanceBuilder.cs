/*
 * Chooses, on first use, a specialised builder for the factory's type and then forwards every
 * build to it. Func<T> gets a lazy builder for T, Func<String, T> gets a named lazy builder for T,
 * IList<T> or IEnumerable<T> gets a list builder for T, and any other type gets a configured
 * builder for that type itself. The chosen builder is kept in a field and also stored in the
 * factory, so the type inspection happens once per instance.
 */
namespace CalvaVo.FieldSoftware.IocContainer
{
    using System;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Defines a default instance builder.
    /// </summary>
    public class DefaultInstanceBuilder : IInstanceBuilder
    {
        /// <summary>
        /// The instance factory.
        /// </summary>
        private InstanceFactory instanceFactory;

        /// <summary>
        /// The cached builder.
        /// </summary>
        private IInstanceBuilder cachedBuilder;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultInstanceBuilder"/> class. 
        /// </summary>
        /// <param name="instanceFactory">
        /// The instance factory.
        /// </param>
        public DefaultInstanceBuilder(InstanceFactory instanceFactory)
        {
            this.instanceFactory = instanceFactory;
        }

        /// <summary>
        /// Builds the instance.
        /// </summary>
        /// <param name="context">
        /// The container.
        /// </param>
        /// <returns>
        /// The instance.
        /// </returns>
        public object Build(IContainer context)
        {
            // Selection runs only while no builder is cached; later calls skip straight to the
            // delegated Build.
            if (cachedBuilder == null)
            {
                Type type = this.instanceFactory.Type;
                Type instanceBuilderType = null;
                if (type.Closes(typeof(Func<>)))
                {
                    Type[] arguments = type.GetGenericArguments();
                    instanceBuilderType = typeof(LazyInstanceBuilder<>).MakeGenericType(
                            arguments.First());
                }
                else if (type.Closes(typeof(Func<,>)))
                {
                    Type[] arguments = type.GetGenericArguments();
                    // Only a String first argument selects the named builder; for example,
                    // Func<String, IFoo> yields NamedLazyInstanceBuilder<IFoo>.
                    if (arguments[0] == typeof(String))
                    {
                        instanceBuilderType = typeof(NamedLazyInstanceBuilder<>).MakeGenericType(
                            arguments[1]);
                    }
                }
                else if (type.Closes(typeof(System.Collections.Generic.IList<>)) ||
                    type.Closes(typeof(System.Collections.Generic.IEnumerable<>)))
                {
                    Type[] arguments = type.GetGenericArguments();
                    instanceBuilderType = typeof(ListInstanceBuilder<>).MakeGenericType(
                            arguments.First());
                }
                else
                {
                    // The fallback closes ConfiguredInstanceBuilder over the requested type itself
                    // rather than over a generic argument.
                    instanceBuilderType = typeof(ConfiguredInstanceBuilder<>).MakeGenericType(type);
                }

                this.cachedBuilder = Activator.CreateInstance(instanceBuilderType) as IInstanceBuilder;
                // Each registration uses a freshly generated GUID string as its key.
                this.instanceFactory[Guid.NewGuid().ToString()] = this.cachedBuilder;
            }

            return this.cachedBuilder.Build(context);
        }
    }
}
