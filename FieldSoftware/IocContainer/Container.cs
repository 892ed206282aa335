/*
 * Resolves objects per type from a cache of InstanceFactory entries, each created by the cache's
 * lambda for its type. Configure compiles a configuration's registrations into that cache, and
 * GetInstance asks a type's Default builder, or a named builder, to build with this container as
 * context, so builders can resolve their own dependencies through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// Resolves instances from the builders that configurations register per type. An unnamed
    /// request takes the type's default, or builds the type itself when none is registered.
    /// </summary>
    public class Container : IContainer
    {
        public static IContainer Instance { get; set; }

        public Container(Action<ConfigurationExpression> configExp)
        {
            Model = new Cache<Type, InstanceFactory>(type => new InstanceFactory(type));
            // Injected before the configuration runs, so that a request for IContainer returns
            // this container instead of building a new one.
            Inject<IContainer>(this);
            Configure(configExp);
        }

        public Cache<Type, InstanceFactory> Model { get; private set; }

        public void Configure(Action<ConfigurationExpression> configExp)
        {
            var expression = new ConfigurationExpression();
            configExp(expression);
            ((ICompilationItem)expression).CompileTo(Model);
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T));
        }

        public T GetInstance<T>(string name)
        {
            return (T)GetInstance(typeof(T), name);
        }

        public IList<T> GetAllInstances<T>()
        {
            // Builds one instance per named builder. Default is a separate property, not a
            // dictionary value, so an injected or implicit default is left out.
            return Model.Get(typeof(T)).Values.ToList().Select(builder => (T)builder.Build(this)).ToList();
        }

        public object GetInstance(Type type)
        {
            var factory = Model.Get(type);
            // With no default registered, a DefaultInstanceBuilder over the type's factory is
            // stored as Default, so it is created once and reused by later unnamed requests.
            if (factory.Default == null)
            {
                factory.Default = new DefaultInstanceBuilder(factory);
            }
            return factory.Default.Build(this);
        }

        public object GetInstance(Type type, string name)
        {
            return Model.Get(type)[name].Build(this);
        }

        public void Inject<T>(T instance)
        {
            Model.Get(typeof(T)).Default = new LiteralInstanceBuilder(instance);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetInstance(serviceType);
        }
    }
}
