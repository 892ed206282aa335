/*
 * Manages the connection lifecycle of one transceiver device. The protocol lives in a shared cache
 * under a fixed key, and connection state is simply whether that entry exists. Connect runs a
 * device-specific startup sequence, Disconnect disposes and removes the cached protocol, and
 * Execute connects on demand before handing commands to the executor. Failures are returned as
 * Error lists rather than thrown, and connect events are published through the mediator.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Messages;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.FieldSoftware.Shell;
using System.IO;
using System.Threading;

namespace CalvaVo.FieldSoftware.Orion
{
    public class TransceiverProtocolDeviceManager : IDeviceManager
    {
        private Cache<CacheKey, object> cache;
        private CommandExecutor commandExecutor;
        private string cacheKey;
        /// <summary>
        /// Runs once on every successful connect, for example channel setup for ME and nothing for
        /// CE.
        /// </summary>
        private Action<ITransceiverProtocol> startupSequence;
        private IMediator mediator;
        private string deviceType;

        public TransceiverProtocolDeviceManager(
            Cache<CacheKey, object> cache,
            CommandExecutor commandExecutor, 
            string cacheKey,
            string deviceType,
            IMediator mediator,
            Action<ITransceiverProtocol> startupSequence)
        {
            this.cache = cache;
            this.commandExecutor = commandExecutor;
            this.cacheKey = cacheKey;
            this.deviceType = deviceType;
            this.mediator = mediator;
            this.startupSequence = startupSequence;
        }

        public bool IsConnected
        {
            get
            {
                // True once the cache holds a protocol under the key, even if its startup sequence
                // has not yet run.
                return cache.ContainsEntry<ITransceiverProtocol>(cacheKey);
            }
        }

        /// <summary>
        /// Any failure disconnects first, so no cached protocol is left behind and the next Execute
        /// call tries to connect again.
        /// </summary>
        public IList<Error> Connect()
        {
            var errors = new List<Error>();
            try
            {
                var protocol = cache.Get<ITransceiverProtocol>(cacheKey);
                try
                {
                    startupSequence.Invoke(protocol);
                }
                catch (Exception)
                {
                    Thread.Sleep(1000);
                    // Need to retry in case the device left the radio in a bad state when we last were connected
                    startupSequence.Invoke(protocol);
                }

                // Published only after the startup sequence succeeds.
                mediator.Publish(new DeviceConnected(this, deviceType));
            }
            catch (UnauthorizedAccessException)
            {
                this.Disconnect();
                errors.Add(new Error(ErrorType.Fatal, Resources.Unable_to_open_RF_communications_because_port_is_being_used_by_another_application));
            }
            catch (TimeoutException)
            {
                this.Disconnect();
                errors.Add(new Error(ErrorType.Fatal, Resources.Device_not_responding_please_reset_device_and_try_again));
            }
            catch (ApplicationException ex)
            {
                this.Disconnect();
                // ApplicationException messages, such as the not-configured messages thrown by the
                // protocol factories in OrionConfiguration, are shown unchanged.
                errors.Add(new Error(ErrorType.Fatal, ex.Message));
            }
            catch (IOException)
            {
                this.Disconnect();
                errors.Add(new Error(ErrorType.Fatal, Resources.Device_not_responding_please_reset_device_and_try_again));
            }
            catch (Exception ex)
            {
                this.Disconnect();
                errors.Add(new Error(ErrorType.Fatal, string.Format(Resources.An_unexpected_error_was_encountered_while_connecting_with_device, System.Environment.NewLine, ex.Message, ex.StackTrace)));
            }
            return errors;
        }

        /// <summary>
        /// Does nothing when no protocol is cached, so it can be called repeatedly.
        /// </summary>
        public void Disconnect()
        {
            if (cache.ContainsEntry<ITransceiverProtocol>(cacheKey))
            {
                // The event is published before the protocol is disposed and removed, so
                // subscribers still find it in the cache.
                mediator.Publish(new DeviceDisconnected(this, deviceType));
                cache.Get<ITransceiverProtocol>(cacheKey).SafeDispose();
                cache.Remove<ITransceiverProtocol>(cacheKey);
            }
        }

        public IList<Error> Execute(object command)
        {
            IList<Error> errors;            
            // A failed connect returns its errors without running the command.
            if (IsConnected)
            {
                errors = new List<Error>();
            }
            else
            {
                errors = this.Connect();
            }
            
            if (errors.Count == 0)
            {
                var protocol = cache.Get<ITransceiverProtocol>(cacheKey);

                try
                {
                    // Passes the cached protocol to the executor as the value for
                    // ITransceiverProtocol. A failing command adds an error but does not
                    // disconnect, so the protocol stays cached.
                    commandExecutor.ExecuteCommand(command, new KeyValuePair<Type, object>(typeof(ITransceiverProtocol), protocol));
                }
                catch (ApplicationException ex)
                {
                    errors.Add(new Error(ErrorType.Fatal, ex.Message));
                }
                catch (Exception ex)
                {
                    errors.Add(new Error(ErrorType.Fatal, string.Format(Resources.An_unexpected_error_was_encountered_executing_radio_command, command.GetType().Name, Environment.NewLine, ex.Message, ex.StackTrace)));
                }
            }
            return errors;
        }
    }
}
