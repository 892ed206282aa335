/*
 * Runs commands against an IR head whose connection is kept in a shared cache under one fixed key.
 * Connect fetches the ISuspendedCommunications entry and turns any exception from that fetch into
 * an Error instead of throwing. Execute connects, passes the connection to the CommandExecutor,
 * maps failures to errors and then disconnects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Properties;

namespace CalvaVo.FieldSoftware.Communications
{
    public class IRDeviceManager : IDeviceManager
    {
        private readonly Cache<CacheKey, object> cache;
        private readonly CommandExecutor commandExecutor;
        private readonly string cacheKey;

        public IRDeviceManager(Cache<CacheKey, object> cache, CommandExecutor commandExecutor)
        {
            this.cache = cache;
            this.commandExecutor = commandExecutor;
            this.cacheKey = "IR Head";
        }

        #region IDeviceManager Members

        public bool IsConnected
        {
            // Connected only means the cache holds an entry under the key; the port itself is not
            // checked.
            get { return cache.ContainsEntry<ISuspendedCommunications>(cacheKey); }
        }

        public IList<Error> Connect()
        {
            var errors = new List<Error>();
            try
            {
                // The fetched value is discarded; only whether the fetch throws matters here.
                cache.Get<ISuspendedCommunications>(cacheKey);
            }
            catch (UnauthorizedAccessException)
            {
                errors.Add(new Error(ErrorType.GenericError, Resources.Unable_to_open_communications_ensure_other_application_are_not_using_the_same_port));
            }
            catch (IOException)
            {
                errors.Add(new Error(ErrorType.GenericError, Resources.Unable_to_open_communications));
            }
            catch (ApplicationException ex)
            {
                errors.Add(new Error(ErrorType.GenericError, ex.Message));
            }
            catch (Exception ex)
            {
                // The newline, the message and the stack trace are passed as format arguments 0, 1
                // and 2.
                errors.Add(new Error(ErrorType.GenericError, string.Format(Resources.An_unexpected_error_was_encountered_connecting_to_IR_head, Environment.NewLine, ex.Message, ex.StackTrace)));
            }
            return errors;
        }

        public void Disconnect()
        {
            if (IsConnected)
            {
                // The entry is disposed before it is removed, so IsConnected turns false only
                // after the connection has been released.
                cache.Get<ISuspendedCommunications>(cacheKey).SafeDispose();
                cache.Remove<ISuspendedCommunications>(cacheKey);
            }
        }

        public IList<Error> Execute(object command)
        {
            // If connecting fails, execution is skipped, but the call still reaches Disconnect and
            // returns those errors.
            var errors = this.Connect();

            if (errors.Count == 0)
            {
                var communications = cache.Get<ISuspendedCommunications>(cacheKey);
                try
                {
                    // The connection is handed over as a pair of the ISuspendedCommunications type
                    // and the instance.
                    commandExecutor.ExecuteCommand(command, new KeyValuePair<Type, object>(typeof(ISuspendedCommunications), communications));
                }
                catch (ApplicationException ex)
                {
                    // An ApplicationException message is passed through SanitizeResourceKey and
                    // looked up as a resource key; when no localized string is found, the raw
                    // message is used.
                    var error = Resources.ResourceManager.GetString(ex.Message.SanitizeResourceKey(), Resources.Culture);
                    errors.Add(new Error(ErrorType.GenericError, String.IsNullOrEmpty(error) ? ex.Message : error));
                }
                catch (TimeoutException)
                {
                    errors.Add(new Error(ErrorType.GenericError, Resources.An_unexpected_error_was_encountered_during_IR_communications_Please_realign_the_IR_head));
                }
                catch (Exception e)
                {
                    // The command's type name comes first in the format arguments, ahead of the
                    // newline, the message and the stack trace.
                    errors.Add(new Error(ErrorType.GenericError, string.Format(Resources.An_unexpected_error_was_encountered_executing_IR_command, command.GetType().Name, Environment.NewLine, e.Message, e.StackTrace)));
                }
            }
            // Runs after success and after caught failures alike; Disconnect does nothing when no
            // entry is cached.
            this.Disconnect();
            return errors;
        }

        #endregion
    }
}
