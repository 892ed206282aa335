/*
 * Calls the supplied parameterless factory on every build and ignores the container it is given.
 */
using System;

namespace CalvaVo.FieldSoftware.IocContainer
{
    public class FuncInstanceBuilder<T> : IInstanceBuilder
    {
        private Func<T> func;

        public FuncInstanceBuilder(Func<T> func)
        {
            this.func = func;
        }

        public object Build(IContainer context)
        {
            return func();
        }
    }
}
