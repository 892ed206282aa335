/*
 * Records registrations for service type T as deferred actions and applies them to the
 * InstanceFactory for T only when CompileTo runs. Each Use and Add overload creates a
 * ConfiguredInstanceBuilder and hands it this expression's action list. Use also queues an action
 * that sets the factory's Default. The actions run in the order they were added.
 */
namespace CalvaVo.FieldSoftware.IocContainer
{
    using System;
    using System.Collections.Generic;
    using Collections;

    public class ConfigureInstanceFactoryExpression<T> : ICompilationItem
    {
        private readonly Type targetType;
        /// <summary>
        /// Shared with every builder this expression creates. The order of its entries is the order
        /// in which CompileTo applies them.
        /// </summary>
        private readonly List<Action<InstanceFactory>> compileActions;

        public ConfigureInstanceFactoryExpression()
        {
            this.targetType = typeof(T);
            this.compileActions = new List<Action<InstanceFactory>>();
        }

        public ConfigureInstanceFactoryExpression<T> OnMissing(Func<string, T> onMissing)
        {
            // The key is passed through for each lookup, so every missing key gets a builder that
            // calls onMissing with that same key.
            compileActions.Add((factory => factory.OnMissing = ((string key) => new FuncInstanceBuilder<T>(() => onMissing(key)))));
            return this;
        }

        public ConfiguredInstanceBuilder<ConcreteType> Use<ConcreteType>() where ConcreteType : T
        {
            var instance = this.Add<ConcreteType>();
            // Add only creates the builder; this queued Default assignment is what sets Use apart
            // from Add.
            compileActions.Add((model => model.Default = instance));
            return instance;
        }

        public ConfigureInstanceFactoryExpression<T> Use(string name)
        {
            // Default points at another registration by name instead of at a builder created here.
            compileActions.Add((model => model.Default = new NamedReferencedInstanceBuilder<T>(name)));
            return this;
        }

        public ConfiguredInstanceBuilder<ConcreteType> Use<ConcreteType>(ConcreteType literal) where ConcreteType : T
        {
            var instance = this.Add<ConcreteType>((IContainer context) => literal);
            compileActions.Add((model => model.Default = instance));
            return instance;
        }

        public ConfiguredInstanceBuilder<ConcreteType> Use<ConcreteType>(Func<ConcreteType> function) where ConcreteType : T
        {
            // Wraps the parameterless function in a delegate that ignores the container argument.
            return this.Use<ConcreteType>((IContainer context) => function());
        }

        public ConfiguredInstanceBuilder<ConcreteType> Use<ConcreteType>(Func<IContainer, ConcreteType> function) where ConcreteType : T
        {
            var instance = this.Add<ConcreteType>(function);
            compileActions.Add((model => model.Default = instance));
            return instance;
        }

        public ConfiguredInstanceBuilder<ConcreteType> Add<ConcreteType>() where ConcreteType : T
        {
            return new ConfiguredInstanceBuilder<ConcreteType>(compileActions);
        }

        public ConfiguredInstanceBuilder<ConcreteType> Add<ConcreteType>(ConcreteType literal) where ConcreteType : T
        {
            return new ConfiguredInstanceBuilder<ConcreteType>(compileActions, (IContainer context) => literal);
        }

        public ConfiguredInstanceBuilder<ConcreteType> Add<ConcreteType>(Func<ConcreteType> function) where ConcreteType : T
        {
            return this.Add<ConcreteType>((IContainer context) => function());
        }

        public ConfiguredInstanceBuilder<ConcreteType> Add<ConcreteType>(Func<IContainer, ConcreteType> function) where ConcreteType : T
        {
            return new ConfiguredInstanceBuilder<ConcreteType>(compileActions, function);
        }

        void ICompilationItem.CompileTo(Cache<Type, InstanceFactory> model)
        {
            var factory = model.Get(targetType);
            // Because actions run in insertion order, a later Use call overwrites the Default set
            // by an earlier one.
            foreach (var action in compileActions)
            {
                action(factory);
            }
        }
    }
}
