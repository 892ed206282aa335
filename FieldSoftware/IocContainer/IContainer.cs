/*
 * Container contract that resolves instances by type and optional name and lists all instances for
 * a type. It exposes the per-type factory model and accepts configuration and injected instances.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.IocContainer
{
    public interface IContainer : IServiceProvider
    {
        Cache<Type, InstanceFactory> Model { get; }

        void Configure(Action<ConfigurationExpression> configExp);

        T GetInstance<T>();

        T GetInstance<T>(string name);

        IList<T> GetAllInstances<T>();

        object GetInstance(Type type);

        object GetInstance(Type type, string name);

        void Inject<T>(T instance);
    }
}
