/*
 * Returns a Func<T> that resolves T from the container only when invoked.
 */
using System;

namespace CalvaVo.FieldSoftware.IocContainer
{
    public class LazyInstanceBuilder<T> : IInstanceBuilder
    {
        public object Build(IContainer context)
        {
            return (Func<T>) (() => context.GetInstance<T>());
        }
    }
}
