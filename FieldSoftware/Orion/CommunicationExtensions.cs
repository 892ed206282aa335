/*
 * Runs infrared and RF transceiver work inside retry loops that report problems through the
 * container's ITextDialogDisplayer on the given synchronizer. For IR work, OpenIRCommunications
 * builds the communications object, or shows a dialog and yields null. AttemptIRAction then
 * repeats the caller's action until a pass leaves no error messages or the user cancels, and
 * finally disposes the object. The TryStarting overloads fetch a transceiver from a cache and run
 * an optional startup sequence. On failure they dispose and evict the cached instance, then offer
 * Retry or Cancel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;

using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Orion
	{
	[SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Invoker will throw a plugin exception if action doesn't close the transceiver, which this method needs to do to unblock wireless communications.")]
	public static class CommunicationExtensions
		{
		/// <summary>
		/// Reads the unit's serial number before every pass and skips the action when it differs
		/// from expectedSerialNumber. A mismatch adds no message, so the loop ends without a retry
		/// prompt and onError is not called. Exceptions from GetSerialNumber are handled like those
		/// from the action.
		/// </summary>
		[Obsolete]
		public static void AttemptActionEnsureSerialNumber<T>(this Func<T> communicationsFactory, ISynchronizer synchronizer, Action<T, IList<string>> action, uint expectedSerialNumber, Unit unit, Action onError)
			where T : class, IOrionMeIRCommunications
			{
			bool displayError = false;
			communicationsFactory.AttemptIRAction(synchronizer, (coms, errors) =>
				{
				uint serialNum = coms.GetSerialNumber(unit);
				if (expectedSerialNumber == serialNum)
					{
					action(coms, errors);
					}
				else
					{
					displayError = true;
					}
				}, onError);

			// Checked only after AttemptIRAction returns, so the mismatch dialog appears once the
			// communications have been disposed.
			if (displayError)
				{
				Container.Instance.GetInstance<ITextDialogDisplayer>()
					.ShowOn(synchronizer, Properties.Resources.Serial_Number_Mismatch_Text, Properties.Resources.Serial_Number_Mismatch_Caption, TextDialogButtons.OK);
				}
			}

		/// <summary>
		/// onError runs in two cases: the factory produced no communications (its dialog has
		/// already been shown), or the user pressed Cancel in the retry dialog.
		/// </summary>
		[Obsolete]
		public static void AttemptIRAction<T>(this Func<T> communicationsFactory, ISynchronizer synchronizer, Action<T, IList<string>> action, Action onError)
			where T : class, IOrionMeIRCommunications
			{
			var communications = communicationsFactory.OpenIRCommunications(synchronizer);
			try
				{
				if (communications == null || !AttemptIRAction(communications, synchronizer, action))
					{
					if (onError != null)
						{
						onError();
						}
					}
				}
			finally
				{
				communications.SafeDispose();
				}
			}

		/// <summary>
		/// Returns true once a pass ends with an empty message list, and false only when the user
		/// cancels. The action can add its own strings to request a retry. For example, if a pass
		/// leaves two messages, they are shown joined by newlines; Retry clears them and runs
		/// again, while Cancel returns false.
		/// </summary>
		private static bool AttemptIRAction<T>(this T communications, ISynchronizer synchronizer, Action<T, IList<string>> action)
			{
			bool retry = true;
			bool abandoned = false;
			List<string> messages = new List<string>();
			while (retry)
				{
				// Cleared so each dialog lists only the current pass's problems.
				messages.Clear();

				try
					{
					PopulateIRErrorMessages(messages, (errorMessages) => action(communications, errorMessages));
					}
				catch (Exception)
					{
					// Reached only for exception types other than the two that
					// PopulateIRErrorMessages turns into messages; any messages added before the
					// throw are kept.
					messages.Add(Properties.Resources.IR_Unexpected_Exception_Message);
					}

				retry = messages.Count > 0;
				if (retry)
					{
					retry = Container.Instance.GetInstance<ITextDialogDisplayer>()
						.ShowOn(synchronizer, messages.DelimitStrings(Environment.NewLine), Properties.Resources.Retry_Action_Caption, TextDialogButtons.RetryCancel) == TextDialogResult.Retry;
					abandoned = !retry;
					}
				}

			return !abandoned;
			}

		/// <summary>
		/// Only these three exception types are turned into a dialog with a null result; any other
		/// exception from the factory propagates to the caller.
		/// </summary>
		private static T OpenIRCommunications<T>(this Func<T> communicationsFactory, ISynchronizer synchronizer)
			where T : class
			{
			T communications = null;
			try
				{
				communications = communicationsFactory();
				}
			catch (UnauthorizedAccessException)
				{
				Container.Instance
					.GetInstance<ITextDialogDisplayer>().ShowOn(synchronizer, Properties.Resources.Another_Application_Using_IR_Com_Port_Text, Properties.Resources.Another_Application_Using_Com_Port_Caption, TextDialogButtons.OK);
				}
			catch (IOException)
				{
				Container.Instance
					.GetInstance<ITextDialogDisplayer>().ShowOn(synchronizer, Properties.Resources.IO_Error_Encountered_Text, Properties.Resources.IO_Error_Encountered_Caption, TextDialogButtons.OK);
				}
			catch (ApplicationException appEx)
				{
				Container.Instance
					.GetInstance<ITextDialogDisplayer>().ShowOn(synchronizer, appEx.Message, Properties.Resources.Exception_Encountered_Caption, TextDialogButtons.OK);
				}

			return communications;
			}

		/// <summary>
		/// Turns a timeout or an ApplicationException into one formatted entry while keeping
		/// messages the action added before throwing; other exceptions pass to the caller.
		/// </summary>
		private static void PopulateIRErrorMessages(IList<string> errorMessages, Action<IList<string>> action)
			{
			try
				{
				action(errorMessages);
				}
			catch (TimeoutException)
				{
				errorMessages.Add(string.Format(Properties.Resources.IR_Unexpected_Exception_Specific_Message, Properties.Resources.Please_realign_the_IR_head_with_the_endpoint_LED_and_retry));
				}
			catch (ApplicationException appEx)
				{
				errorMessages.Add(string.Format(Properties.Resources.IR_Unexpected_Exception_Specific_Message, appEx.Message));
				}
			}

		[SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "This must be disposed of in the exception cases, and should not on success.")]
		[Obsolete]
		public static ITransceiverProtocol TryStarting(this Cache<CacheKey, object> cache, string instanceName, ISynchronizer synchronizer, Action<ITransceiverProtocol> startupSequence)
			{
			ITransceiverProtocol transceiverInstance = null;
			bool retry = true;
			while (retry)
				{
				try
					{
					// Fetched on every pass, so after a failed pass evicts the instance the cache
					// is asked again rather than reusing the disposed object.
					transceiverInstance = cache.Get<ITransceiverProtocol>(instanceName);
					if (startupSequence != null)
						{
						try
							{
							startupSequence(transceiverInstance);
							}
						catch (Exception)
							{
							// Ignore the exception: this catches a second attempt to address a Wavecard issue where the communication configuration sequence fails on the first try after opening the port.
							Thread.Sleep(1000);
							// The delayed second attempt is not guarded; if it throws, the outer
							// catch blocks choose the dialog by exception type.
							startupSequence(transceiverInstance);
							}
						}
					retry = false;
					}
				catch (UnauthorizedAccessException)
					{
					// Can't acquire a handle to the port at this point.  Options: 1) cancel the outer action, reset the form so it isn't stuck -or-  2) give the user a chance to retry or ignore.

					if (transceiverInstance != null)
						{
						// Disposed, cleared and evicted so the failed instance is neither returned
						// nor handed out by the cache again.
						transceiverInstance.SafeDispose();
						transceiverInstance = null;
						cache.Remove<ITransceiverProtocol>(instanceName);
						}

					// Retry loops back to the cache fetch; Cancel leaves the loop with
					// transceiverInstance null.
					retry = Container.Instance
						.GetInstance<ITextDialogDisplayer>().ShowOn(synchronizer, Properties.Resources.Another_Application_Using_RF_Com_Port_Text, Properties.Resources.Another_Application_Using_Com_Port_Caption, TextDialogButtons.RetryCancel) == TextDialogResult.Retry;
					}
				catch (TimeoutException)
					{
					if (transceiverInstance != null)
						{
						transceiverInstance.SafeDispose();
						transceiverInstance = null;
						cache.Remove<ITransceiverProtocol>(instanceName);
						}

					retry = Container.Instance.GetInstance<ITextDialogDisplayer>()
						.ShowOn(synchronizer, Properties.Resources.Transceiver_Communications_Timeout_Text, Properties.Resources.Transceiver_Communications_Timeout_Caption, TextDialogButtons.RetryCancel) == TextDialogResult.Retry;
					}
				catch (Exception)
					{
					// Any other failure from the fetch or startup sequence gets the same cleanup,
					// with a generic connection message.
					if (transceiverInstance != null)
						{
						transceiverInstance.SafeDispose();
						transceiverInstance = null;
						cache.Remove<ITransceiverProtocol>(instanceName);
						}

					retry = Container.Instance.GetInstance<ITextDialogDisplayer>()
						.ShowOn(synchronizer, Properties.Resources.Unexpected_Transceiver_Connection_Exception_Text, Properties.Resources.Exception_Encountered_Caption, TextDialogButtons.RetryCancel) == TextDialogResult.Retry;
					}
				}

			// The started instance after a successful pass, or null when the user cancelled.
			return transceiverInstance;
			}

		[SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "This must be disposed of in the exception cases, and should not on success.")]
		[Obsolete]
		public static ITransceiverProtocol TryStarting(this Cache<string, ITransceiverProtocol> cache, string instanceName, ISynchronizer synchronizer, Action<ITransceiverProtocol> startupSequence)
			{
			ITransceiverProtocol transceiverInstance = null;
			bool retry = true;
			while (retry)
				{
				try
					{
					transceiverInstance = cache.Get(instanceName);
					if (startupSequence != null)
						{
						try
							{
							startupSequence(transceiverInstance);
							}
						catch (Exception)
							{
							// Ignore the exception: this catches a second attempt to address a Wavecard issue where the communication configuration sequence fails on the first try after opening the port.
							Thread.Sleep(1000);
							// A second failure here escapes to the outer handlers below, which
							// dispose the instance and prompt.
							startupSequence(transceiverInstance);
							}
						}
					retry = false;
					}
				catch (UnauthorizedAccessException)
					{
					// Can't acquire a handle to the port at this point.  Options: 1) cancel the outer action, reset the form so it isn't stuck -or-  2) give the user a chance to retry or ignore.

					if (transceiverInstance != null)
						{
						transceiverInstance.SafeDispose();
						transceiverInstance = null;
						// Evicting by name means the next Retry pass asks the cache again for this
						// instanceName.
						cache.Remove(instanceName);
						}

					retry = Container.Instance
						.GetInstance<ITextDialogDisplayer>().ShowOn(synchronizer, Properties.Resources.Another_Application_Using_RF_Com_Port_Text, Properties.Resources.Another_Application_Using_Com_Port_Caption, TextDialogButtons.RetryCancel) == TextDialogResult.Retry;
					}
				catch (TimeoutException)
					{
					if (transceiverInstance != null)
						{
						transceiverInstance.SafeDispose();
						transceiverInstance = null;
						cache.Remove(instanceName);
						}

					retry = Container.Instance.GetInstance<ITextDialogDisplayer>()
						.ShowOn(synchronizer, Properties.Resources.Transceiver_Communications_Timeout_Text, Properties.Resources.Transceiver_Communications_Timeout_Caption, TextDialogButtons.RetryCancel) == TextDialogResult.Retry;
					}
				catch (Exception)
					{
					if (transceiverInstance != null)
						{
						transceiverInstance.SafeDispose();
						transceiverInstance = null;
						cache.Remove(instanceName);
						}

					retry = Container.Instance.GetInstance<ITextDialogDisplayer>()
						.ShowOn(synchronizer, Properties.Resources.Unexpected_Transceiver_Connection_Exception_Text, Properties.Resources.Exception_Encountered_Caption, TextDialogButtons.RetryCancel) == TextDialogResult.Retry;
					}
				}

			// Null here means the user chose Cancel after a failure.
			return transceiverInstance;
			}
		}
	}
