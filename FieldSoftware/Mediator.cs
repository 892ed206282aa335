/*
 * Routes published messages to the actions subscribed for their type. A subscriber to a base type
 * or interface also receives messages of derived types, matched against the static type T.
 */
using System;
using System.Linq;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware
{
    public class Mediator : IMediator
    {
        private readonly MultiDictionary<Type, ICallback> callbacks;

        public Mediator()
        {
            callbacks = new MultiDictionary<Type, ICallback>();
        }

        public virtual void Publish<T>(T message)
        {
            // The callback list is copied before any callback runs, so the set called for this
            // publish is fixed in advance.
            var actions = callbacks.Keys.Where(type => type.IsAssignableFrom(typeof (T)))
                                   .SelectMany(type => callbacks[type])
                                   .ToList();
            foreach (ICallback callback in actions)
            {
                callback.Call(message);
            }
        }

        public void Subscribe<T>(Action<T> callback)
        {
            callbacks.AddValue(typeof (T), new ActionReference<T>(callback));
        }

        public void Unsubscribe<T>(Action<T> callback)
        {
            // Removal passes a newly built ActionReference, so matching depends on how
            // ActionReference compares instances.
            callbacks.RemoveValue(typeof (T), new ActionReference<T>(callback));
        }
    }
}
