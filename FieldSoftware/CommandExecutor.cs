/*
 * Runs a command object by calling its public Execute method with the most parameters. Each
 * argument is filled by its exact parameter type, from values the caller supplies or, failing
 * those, from the container.
 */
using  System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.IO;
using CalvaVo.FieldSoftware.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using CalvaVo.FieldSoftware.IocContainer;
using System.Reflection;

namespace CalvaVo.FieldSoftware
{
	public class CommandExecutor
	{
		private IContainer container;

		public CommandExecutor (IContainer container)
		{
			this.container = container;
		}

		public void ExecuteCommand (Type commandType, params KeyValuePair<Type,object>[] requestedParameters)
		{
			ExecuteCommand (container.GetInstance (commandType), requestedParameters);
		}

		public void ExecuteCommand (object target, params KeyValuePair<Type,object>[] requestedParameters)
		{
			// Caller values are stored over the container lookup, so an explicit value wins for
			// its type, and two parameters of the same type get the same object.
			LazyDictionary<Type, object> parameterLocator = new LazyDictionary<Type,object>((type) =>{
				return container.GetInstance(type);
			});

			foreach (var setVars in requestedParameters) {
				parameterLocator [setVars.Key] = setVars.Value;
			}

			var func = target.GetType ().GetMethods ()
				.Where ((item) => string.Equals (item.Name, "Execute"))
				.Select ((item) => new {
					MethodInfo = item,
					Parameters = item.GetParameters ()
				})
				.OrderBy ((item) => item.Parameters.Length)
				.LastOrDefault ();

			try {
				// Arguments are matched by exact ParameterType, so a value keyed under a base or
				// interface type does not fill a parameter of a derived type.
				func.MethodInfo.Invoke (target, func.Parameters.Select ((parm) => parameterLocator [parm.ParameterType]).ToArray ());
			} catch (TargetInvocationException ex) {
				//
				// since the resulting TargetInvocationException will always be wrapping the result we need to unravel it
				//
				if (ex.InnerException != null) {
					throw ex.InnerException;
				}
			}
		}
	}
}
