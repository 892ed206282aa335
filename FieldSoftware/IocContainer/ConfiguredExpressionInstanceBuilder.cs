/*
 * Creates instances of T by compiling, once per type, an expression tree that calls T's public
 * constructor with the most parameters. Each constructor argument comes from a factory looked up
 * by the parameter's type and name. The compiled delegate is held in a static cache, and Build
 * passes it the container and the inherited arguments dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.IocContainer
{
    public class ConfiguredExpressionInstanceBuilder<T> : ConfiguredInstanceBuilder<T>
    {
        /// <summary>
        /// Static in a generic class, so each closed T gets its own cache.
        /// </summary>
        private static readonly Cache<Type, Func<IContainer, LazyDictionary<CacheKey, Func<IContainer, object>>, object>> builders;

        #region Static Constructors

        static ConfiguredExpressionInstanceBuilder()
        {
            builders = new Cache<Type, Func<IContainer, LazyDictionary<CacheKey, Func<IContainer, object>>, object>>();
            builders.OnMissing = type =>
            {
                // Sorting by parameter count and taking the last picks the widest constructor, so
                // with constructors of 0 and 2 parameters the 2-parameter one is used.
                var ctor = type.GetConstructors()
                    .OrderBy(item => item.GetParameters().Count())
                    .LastOrDefault();
                // Reached when the type has no public constructor; the message names T rather than
                // the looked-up type.
                if (ctor == null)
                    throw new ApplicationException(string.Format("Unable to find a sutiable constructor for Type {0}.", typeof(T).Name));

                var context = Expression.Parameter(typeof(IContainer), "context");
                var args = typeof(LazyDictionary<CacheKey, Func<IContainer, object>>);
                var arguments = Expression.Parameter(args, "arguments");
                // get_Item is the indexer getter, called below to fetch each argument's factory.
                var method = args.GetMethod("get_Item");

                var expressions = new List<Expression>();
                foreach (var parameter in ctor.GetParameters())
                {
                    var key = new CacheKey(parameter.ParameterType, parameter.Name);
                    // A parameter ILogger logger becomes arguments[new CacheKey(typeof(ILogger),
                    // "logger")](context), cast from object to ILogger.
                    expressions.Add(Expression.Convert(Expression.Invoke(Expression.Call(arguments, method, Expression.Constant(key)), context), parameter.ParameterType));
                }

                return Expression
                    .Lambda<Func<IContainer, LazyDictionary<CacheKey, Func<IContainer, object>>, object>>(Expression.New(ctor, expressions), context, arguments)
                    .Compile();
            };
        }
        #endregion Static Constructors

        #region Constructors

        public ConfiguredExpressionInstanceBuilder(Func<IContainer, T> func)
            : base(func)
        {
        }

        public ConfiguredExpressionInstanceBuilder() { }
        public ConfiguredExpressionInstanceBuilder(IList<Action<InstanceFactory>> compileActions) : base(compileActions) { }
        public ConfiguredExpressionInstanceBuilder(IList<Action<InstanceFactory>> compileActions, Func<IContainer, T> func) : base(compileActions, func) { }
        #endregion Constructors

        #region Methods

        protected override T Build(IContainer context)
        {
            return (T)builders.Get(typeof(T))(context, arguments);
        }
        #endregion Methods
    }
}
