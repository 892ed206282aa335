/*
 * Wraps an Action<T> as an ICallback, so it can be invoked with an untyped argument. References
 * are compared by the delegate they hold.
 */
using System;

namespace CalvaVo.FieldSoftware
{
    public class ActionReference<T> : ICallback
    {
        public ActionReference()
        {
        }

        public ActionReference(Action<T> value)
        {
            Value = value;
        }

        /// <summary>
        /// Always false here. It is virtual, so derived types can override it.
        /// </summary>
        public virtual bool IsStale
        {
            get { return false; }
        }

        public Action<T> Value { get; set; }

        public override bool Equals(object obj)
        {
            var isEqual = false;

            // The runtime types must match exactly, so a derived reference never equals a base
            // one, even when both hold the same delegate.
            if (!ReferenceEquals(obj, null) && ReferenceEquals(obj.GetType(), GetType()))
            {
                isEqual = Equals((ActionReference<T>) obj);
            }

            return isEqual;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public bool Equals(ActionReference<T> other)
        {
            // Delegate == compares target and method, so two references built from the same method
            // on the same object are equal.
            return ReferenceEquals(other, this) || !ReferenceEquals(other, null) && other.Value == Value;
        }

        public void Call(object argument)
        {
            // The argument is cast to T, so a value of another type throws InvalidCastException.
            Value.Invoke((T) argument);
        }
    }
}
