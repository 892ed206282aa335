namespace CalvaVo.FieldSoftware
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Runs the action registered for an object's runtime type. When no action is registered for
    /// that type, the base types are tried in turn, so an action for ADEStatus also serves an
    /// ADEExtendedStatus. Objects of an unregistered type are left alone.
    /// </summary>
    public class ActionTypeWalker
    {
        private readonly Dictionary<Type, Action<object>> actions = new Dictionary<Type, Action<object>>();

        public void Add<T>(Action<T> action)
        {
            actions[typeof(T)] = value => action((T)value);
        }

        /// <summary>
        /// Returns true when an action ran.
        /// </summary>
        public bool Apply(object value)
        {
            if (value == null)
            {
                return false;
            }

            for (var type = value.GetType(); type != null; type = type.BaseType)
            {
                Action<object> action;
                if (actions.TryGetValue(type, out action))
                {
                    action(value);
                    return true;
                }
            }

            return false;
        }
    }
}
