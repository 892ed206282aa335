/*
 * Wraps infrared and radio endpoint exchanges in retry loops that report errors through TextDialog
 * on the given synchronizer. The factory-based AttemptIRAction opens communications, runs the
 * action through the per-instance AttemptIRAction loop and disposes the connection. It calls
 * onError when opening fails or when the user cancels after an error. The serial-number variants
 * build on it: they read the endpoint's serial inside the action, run the caller's action only on
 * a match, and report a mismatch after the connection is closed. Actions signal failure by adding
 * strings to the list they are given, and any string or caught exception triggers a Retry/Cancel
 * prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility
{
    public static class CommunicationExtensions
    {
        /// <summary>
        /// Reads the status first because the serial lookup needs status.EndpointType. A mismatch
        /// adds no error string, so the loop ends without a retry prompt. AttemptIRAction then
        /// reports success and onError is not called, so only the mismatch dialog appears.
        /// </summary>
        public static void AttemptActionEnsureSerialNumber<T>(
            this Func<T> communicationsFactory,
            ISynchronizer synchronizer,
            Action<T, IList<string>> action,
            uint expectedSerialNumber,
            Action onError = null)
            where T : class, IOrionCeIRCommunications
        {
            // Captured by the lambda so that the mismatch can be reported once the connection has
            // been disposed.
            var displayError = false;

            communicationsFactory.AttemptIRAction(
                synchronizer,
                (coms, errors) =>
                    {
                        var status = coms.GetStatus();
                        var serialNumber = coms.GetSerialNumber(status.EndpointType);

                        if (expectedSerialNumber == serialNumber)
                        {
                            action(coms, errors);
                        }
                        else
                        {
                            displayError = true;
                        }
                    },
                onError);

            if (displayError)
            {
                TextDialog.ShowOn(
                    synchronizer,
                    Resources.Serial_number_does_not_match_initial_reading,
                    Resources.Serial_Number_Mismatch);
            }
        }

        /// <summary>
        /// Same flow as the overload above, but the serial is read directly for the caller's unit,
        /// with no status read.
        /// </summary>
        public static void AttemptActionEnsureSerialNumber<T>(
            this Func<T> communicationsFactory,
            ISynchronizer synchronizer,
            Action<T, IList<string>> action,
            uint expectedSerialNumber,
            Unit unit,
            Action onError = null)
            where T : class, IOrionMeIRBaseCommunications
        {
            var displayError = false;

            communicationsFactory.AttemptIRAction(
                synchronizer,
                (coms, errors) =>
                    {
                        var serialNumber = coms.GetSerialNumber(unit);

                        if (expectedSerialNumber == serialNumber)
                        {
                            action(coms, errors);
                        }
                        else
                        {
                            displayError = true;
                        }
                    },
                onError);

            if (displayError)
            {
                TextDialog.ShowOn(
                    synchronizer,
                    Resources.Serial_number_does_not_match_initial_reading,
                    Resources.Serial_Number_Mismatch);
            }
        }

        public static void AttemptIRAction<T>(
            this Func<T> communicationsFactory,
            ISynchronizer synchronizer,
            Action<T, IList<string>> action,
            Action onError = null)
            where T : class
        {
            // Returns null when opening failed and a dialog has already been shown. Exceptions it
            // does not catch leave before the try, so nothing is disposed and onError does not
            // run.
            var communications = communicationsFactory.OpenIRCommunications(synchronizer);
            try
            {
                // onError runs when opening failed or when the user chose Cancel after an error.
                if (communications == null || !communications.AttemptIRAction(synchronizer, action))
                {
                    if (onError != null)
                    {
                        onError();
                    }
                }
            }
            finally
            {
                (communications as IDisposable).SafeDispose();
            }
        }

        /// <summary>
        /// Returns true when the last attempt produced no error strings. Example: the first attempt
        /// times out and the user presses Retry. The second attempt adds nothing, so retry and
        /// failure both end false and the result is true.
        /// </summary>
        public static bool AttemptIRAction<T>(
            this T communications,
            ISynchronizer synchronizer,
            Action<T, IList<string>> action)
        {
            var retry = true;
            var failure = false;
            var errorMessages = new List<string>();

            while (retry)
            {
                Cursor.Current = Cursors.WaitCursor;

                // Cleared on each pass so that the prompt shows only the latest attempt's errors.
                errorMessages.Clear();
                try
                {
                    PopulateIRErrorMessages(errorMessages, messages => action(communications, messages));
                }
                catch (Exception)
                {
                    // Reached for exceptions that PopulateIRErrorMessages does not translate, such
                    // as a failed uint.Parse in AttemptActionEnsureSerialNumberOrionCellularV5.
                    errorMessages.Add(Resources.An_unexpected_error_was_encountered_during_IR_communications);
                }

                retry = errorMessages.Any();
                if (retry)
                {
                    // The wait cursor is dropped before the prompt so that the user sees a normal
                    // pointer while choosing.
                    Cursor.Current = Cursors.Default;

                    retry = TextDialog.ShowOn(synchronizer,
                                              errorMessages.DelimitStrings(Environment.NewLine),
                                              Resources.Do_you_want_to_retry,
                                              TextDialogButtons.RetryCancel) == DialogResult.Retry;
                    failure = !retry;
                }
            }

            // Restored on every way out of the loop, including a first-pass success with no
            // prompt.
            Cursor.Current = Cursors.Default;

            return !failure;
        }

        /// <summary>
        /// Same retry loop for radio work, but with no cursor changes and no return value. Every
        /// exception becomes the generic RF message rather than a specific one.
        /// </summary>
        public static void AttemptRFAction(
            this IOrionMeRFCommunications communications,
            ISynchronizer synchronizer,
            Action<IOrionMeRFCommunications, IList<string>> action)
        {
            var retry = true;
            var errorMessages = new List<string>();

            while (retry)
            {
                errorMessages.Clear();
                try
                {
                    action(communications, errorMessages);
                }
                catch (Exception)
                {
                    errorMessages.Add(Resources.An_unexpected_error_was_encountered_during_RF_communications);
                }

                retry = errorMessages.Any();
                if (retry)
                {
                    retry = TextDialog.ShowOn(synchronizer,
                                              errorMessages.DelimitStrings(Environment.NewLine),
                                              Resources.Do_you_want_to_retry,
                                              TextDialogButtons.RetryCancel) == DialogResult.Retry;
                }
            }
        }

        /// <summary>
        /// Only the three listed exception kinds are turned into a dialog and a null result.
        /// Anything else thrown by the factory propagates to the caller.
        /// </summary>
        private static T OpenIRCommunications<T>(this Func<T> communicationsFactory, ISynchronizer synchronizer)
            where T : class
        {
            var communications = default(T);

            try
            {
                communications = communicationsFactory();
            }
            catch (UnauthorizedAccessException)
            {
                TextDialog.ShowOn(
                    synchronizer,
                    Resources.Unable_to_open_communications__Ensure_other_applications_are_not_using_the_same_port,
                    Resources.IO_Error_Encountered);
            }
            catch (System.IO.IOException)
            {
                TextDialog.ShowOn(
                    synchronizer,
                    Resources.Unable_to_Open_Communications,
                    Resources.IO_Error_Encountered);
            }
            catch (ApplicationException exception)
            {
                TextDialog.ShowOn(
                    synchronizer,
                    exception.Message,
                    Resources.Exception_Encountered);
            }

            return communications;
        }

        /// <summary>
        /// The action may add its own messages to flag failure. A timeout adds the realign hint and
        /// an ApplicationException adds its own message, both through the specific-format resource.
        /// Messages added before an exception stay in the list, and other exception types
        /// propagate.
        /// </summary>
        private static void PopulateIRErrorMessages(IList<string> errorMessages, Action<IList<string>> action)
        {
            try
            {
                action(errorMessages);
            }
            catch (TimeoutException)
            {
                errorMessages.Add(
                    string.Format(
                        Resources.An_unexpected_error_was_encountered_during_IR_communications_specific,
                        Resources.Please_realign_the_IR_head_with_the_endpoint_LED_and_retry));
            }
            catch (ApplicationException exception)
            {
                errorMessages.Add(
                    string.Format(
                        Resources.An_unexpected_error_was_encountered_during_IR_communications_specific,
                        exception.Message));
            }
        }

        /// <summary>
        /// Runs the actions in order until one produces no messages, and returns its index. If all
        /// fail, it returns actions.Length and copies only the last action's messages into
        /// errorMessages. Example: with three actions where the first fails and the second
        /// succeeds, it returns 1 and adds nothing; if all three fail, it returns 3. With no
        /// actions it returns 0 and adds nothing.
        /// </summary>
        public static int ShortCircuitIRActions(this IList<string> errorMessages, params Action<IList<string>>[] actions)
        {
            var success = false;
            var index = 0;
            var messages = new List<string>();
            foreach (var action in actions)
            {
                messages.Clear();
                PopulateIRErrorMessages(messages, action);
                success = messages.Count == 0;
                if (success)
                {
                    break;
                }

                index++;
            }

            if (!success)
            {
                messages.ForEach(errorMessages.Add);
            }

            return index;
        }

        public static void AttemptActionEnsureSerialNumberOrionCellularV5<T>(
            this Func<T> communicationsFactory,
            ISynchronizer synchronizer,
            Action<T, IList<string>> action,
            uint expectedSerialNumber,
            Action onError = null)
            where T : class, IOrionCellularV5IRCommunications
        {
            var displayError = false;

            communicationsFactory.AttemptIRAction(
                synchronizer,
                (coms, errors) =>
                    {
                        // The serial arrives as a string and is parsed here. A parse failure is
                        // not caught in this lambda and becomes the generic IR error with a retry
                        // prompt.
                        var serialNumber = uint.Parse(coms.GetSerialNumber(Unit.Unit1));

                        if (expectedSerialNumber == serialNumber)
                        {
                            action(coms, errors);
                        }
                        else
                        {
                            displayError = true;
                        }
                    },
                onError);

            if (displayError)
            {
                TextDialog.ShowOn(
                    synchronizer,
                    Resources.Serial_number_does_not_match_initial_reading,
                    Resources.Serial_Number_Mismatch);
            }
        }

        /// <summary>
        /// True for serials of nine or more decimal digits: 99999999 gives false and 100000000
        /// gives true.
        /// </summary>
        public static bool IsV5SerialNumber(this uint serialNumber)
        {
            return serialNumber > 99999999;
        }
    }
}
