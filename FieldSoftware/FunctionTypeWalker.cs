namespace CalvaVo.FieldSoftware
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Runs the function registered for an object's runtime type (or, failing that, its nearest
    /// base type, as ActionTypeWalker does) and returns its result. An object of an unregistered
    /// type gives no result.
    /// </summary>
    public class FunctionTypeWalker<TResult>
    {
        private readonly Dictionary<Type, Func<object, TResult>> functions = new Dictionary<Type, Func<object, TResult>>();

        public void Add<T>(Func<T, TResult> function)
        {
            functions[typeof(T)] = value => function((T)value);
        }

        public IEnumerable<TResult> Apply(object value)
        {
            if (value == null)
            {
                yield break;
            }

            for (var type = value.GetType(); type != null; type = type.BaseType)
            {
                Func<object, TResult> function;
                if (functions.TryGetValue(type, out function))
                {
                    yield return function(value);
                    yield break;
                }
            }
        }
    }
}
