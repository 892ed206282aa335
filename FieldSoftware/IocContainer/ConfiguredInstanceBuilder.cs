/*
 * Builds instances of T for the container, either from a supplied factory or by reflecting over
 * T's constructors. A fluent API sets constructor arguments, a name, a creation hook and singleton
 * caching. Each build passes through the caching function first and the creation hook second. The
 * constructor that takes compile actions adds one that registers this builder under its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Properties;

namespace CalvaVo.FieldSoftware.IocContainer
{
    public class ConfiguredInstanceBuilder<T> : IInstanceBuilder
    {
        /// <summary>
        /// Defaults to a fresh GUID so that unnamed builders get distinct keys. The compile action
        /// reads it only when it runs, so Named called after construction still takes effect.
        /// </summary>
        private string name;
        private Type targetType;
        private Func<IContainer, object> func;
        private Func<IContainer, Func<IContainer, T>, object> cachingFunc;
        private Func<IContainer, T, T> onCreation;

        protected LazyDictionary<CacheKey, Func<IContainer, object>> arguments;

        public ConfiguredInstanceBuilder(Func<IContainer, T> func)
        {
            name = Guid.NewGuid().ToString();
            targetType = typeof (T);
            cachingFunc = (context, createFunc) => createFunc.Invoke(context);
            // The lambda reads cachingFunc at call time, so a later Singleton call changes caching
            // for this builder. When no factory is given, the reflection-based Build is used.
            this.func = (context => cachingFunc.Invoke(context, func ?? Build));
            onCreation = (context, instance) => instance;
            // Arguments not set through Ctor fall back to this OnMissing resolver. It asks the
            // container for the key's type and ignores the parameter name.
            arguments = new LazyDictionary<CacheKey, Func<IContainer, object>>
                            {
                                OnMissing = key => context => context.GetInstance(key.Type)
                            };
        }

        public ConfiguredInstanceBuilder() : this((Func<IContainer, T>)null)
        {
        }

        public ConfiguredInstanceBuilder(IList<Action<InstanceFactory>> compileActions) : this(compileActions, null)
        {
        }

        public ConfiguredInstanceBuilder(IList<Action<InstanceFactory>> compileActions, Func<IContainer, T> func)
            : this(func)
        {
            compileActions.Add(model => model[name] = this);
        }

        protected virtual T Build(IContainer context)
        {
            // Chooses the constructor with the most parameters. For equal counts, the stable sort
            // keeps GetConstructors order and the last one is taken. Example: constructors with 0,
            // 2 and 1 parameters give the 2-parameter one.
            ConstructorInfo constructor = typeof(T).GetConstructors()
                                                   .OrderBy(item => item.GetParameters().Count())
                                                   .LastOrDefault();
            if (constructor == null)
            {
                throw new ApplicationException(
                    string.Format(Resources.Unable_to_find_a_sutiable_constructor_for_Type, typeof (T).Name));
            }
            // Each parameter is looked up by exact type and parameter name, so a Ctor registration
            // under another name or a base type is not used for it.
            object[] arguments = constructor.GetParameters().Select(parm => this.arguments[
                new CacheKey(parm.ParameterType, parm.Name)](context)).ToArray();
            return (T) constructor.Invoke(arguments);
        }

        public ConfiguredInstanceBuilder<T> Ctor<ArgumentType>(string name, 
                                                               Action<ConfigureArgumentExpression<ArgumentType>> configExp)
        {
            var argument = new ConfigureArgumentExpression<ArgumentType>();
            configExp(argument);
            // configExp runs now, but argument.Build runs on each creation, so argument values are
            // resolved per instance.
            arguments[new CacheKey(typeof (ArgumentType), name)] = context => argument.Build(context);
            return this;
        }

        public ConfiguredInstanceBuilder<T> Named(string name)
        {
            this.name = name;
            return this;
        }

        public ConfiguredInstanceBuilder<T> OnCreation(Action<T> onCreation)
        {
            return OnCreation((context, instance) => onCreation(instance));
        }

        public ConfiguredInstanceBuilder<T> OnCreation(Action<IContainer, T> onCreation)
        {
            // Each OnCreation overload replaces any earlier hook rather than chaining to it. The
            // Action forms return the built instance unchanged.
            this.onCreation = (context, instance) =>
                               {
                                   onCreation(context, instance);
                                   return instance;
                               };
            return this;
        }

        public ConfiguredInstanceBuilder<T> OnCreation(Func<T, T> onCreation)
        {
            // The Func forms may return a different object, which then becomes the built result.
            this.onCreation = (context, instance) => onCreation(instance);
            return this;
        }

        public ConfiguredInstanceBuilder<T> OnCreation(Func<IContainer, T, T> onCreation)
        {
            this.onCreation = onCreation;
            return this;
        }

        public ConfiguredInstanceBuilder<T> Singleton()
        {
            // The cache lives in this closure, one per Singleton call. A null result is not
            // cached, so createFunc runs again on the next build.
            object value = null;
            cachingFunc = (context, createFunc) => value ?? (value = createFunc(context));
            return this;
        }

        object IInstanceBuilder.Build(IContainer context)
        {
            // The creation hook runs on every build, even when Singleton returns the cached
            // instance.
            return onCreation(context, (T) func(context));
        }
    }
}
