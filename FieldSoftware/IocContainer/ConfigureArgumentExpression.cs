using System;

namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// Says how one constructor argument is built; without a Use the container resolves it.
    /// </summary>
    public class ConfigureArgumentExpression<T>
    {
        private Func<IContainer, T> builder = context => context.GetInstance<T>();

        public ConfigureArgumentExpression<T> Use<ConcreteType>(ConcreteType literal) where ConcreteType : T
        {
            builder = context => literal;
            return this;
        }

        public ConfigureArgumentExpression<T> Use<ConcreteType>(Func<ConcreteType> function) where ConcreteType : T
        {
            builder = context => function();
            return this;
        }

        public object Build(IContainer context)
        {
            return builder(context);
        }
    }
}
