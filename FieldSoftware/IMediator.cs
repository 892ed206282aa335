/*
 * Message hub that publishes values of type T to callbacks subscribed for T.
 */
using System;

namespace CalvaVo.FieldSoftware
{
    public interface IMediator
    {
        void Publish<T>(T message);
        void Subscribe<T>(Action<T> callback);
        void Unsubscribe<T>(Action<T> callback);
    }
}
