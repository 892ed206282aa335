using System;

namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// Provides the ability to build instances residing inside a container.
    /// </summary>
    /// <typeparam name="T">The type of instance to build.</typeparam>
    public class NamedLazyInstanceBuilder<T> : IInstanceBuilder
    {
        #region IInstanceBuilder Members

        /// <summary>
        /// Returns a factory rather than an instance. Each call of the Func resolves the name from
        /// the container at that moment.
        /// </summary>
        public object Build(IContainer context)
        {
            return new Func<string, T>(name => context.GetInstance<T>(name));
        }

        #endregion
    }
}
