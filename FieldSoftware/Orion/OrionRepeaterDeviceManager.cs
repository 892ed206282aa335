/*
 * Runs one command per call against repeater communications taken from a shared cache, connecting
 * before and disconnecting after every execution. Failures come back as a list of fatal Error
 * entries rather than as thrown exceptions.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.Orion
{
	using CalvaVo.FieldSoftware.Shell;

	public class OrionRepeaterDeviceManager : IDeviceManager
	{
		private readonly Cache<CacheKey, object> cache;

		private readonly CommandExecutor executor;

		private IOrionRepeaterCommunications communications;

		public OrionRepeaterDeviceManager(Cache<CacheKey, object> cache, CommandExecutor executor)
		{
			this.cache = cache;

			this.executor = executor;
		}

		public IList<Error> Connect()
		{
			try
			{
				this.communications = this.cache.Get<IOrionRepeaterCommunications>();
			}
			catch(Exception exception)
			{
				var errors = new List<Error>();

				errors.Add(new Error(CalvaVo.FieldSoftware.Shell.ErrorType.Fatal, exception.Message));

				return errors;
			}

			// Null, not an empty list, signals a successful connect.
			return null;
		}

		public void Disconnect()
		{
			// The entry is removed from the cache as well as disposed, so the cache no longer
			// holds this instance once it is released.
			this.cache.Remove<IOrionRepeaterCommunications>();

			this.communications.SafeDispose();

			this.communications = null;
		}

		public IList<Error> Execute(object command)
		{
			var errors = new List<Error>();

			try
			{
				this.Connect();

				this.executor.ExecuteCommand(command,
					new KeyValuePair<Type, object>(typeof(IOrionRepeaterCommunications), this.communications));
			}
			catch(Exception exception)
			{
				errors.Add(new Error(ErrorType.Fatal, exception.Message));
			}
			finally
			{
				// Runs whether or not the command threw, so each Execute releases the
				// communications it connected.
				this.Disconnect();
			}

			return errors;
		}

		public bool IsConnected
		{
			get
			{
				return true;
			}
		}
	}
}
