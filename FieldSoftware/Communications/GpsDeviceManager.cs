/*
 * Manages a GPS device connection kept in a shared cache and reports failures as lists of Error
 * instead of throwing. The device counts as connected exactly while the cache holds an
 * IGpsCommunication entry. Connect obtains that entry and Disconnect disposes and removes it, and
 * each one announces the change through the mediator. Execute connects on demand and then hands
 * the cached communication object to the command executor.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Messages;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Native;
using CalvaVo.FieldSoftware.Properties;


namespace CalvaVo.FieldSoftware.Communications
{
    public class GpsDeviceManager : IDeviceManager
    {
        #region Fields (3)

        private Cache<CacheKey, object> cache;

        private CommandExecutor commandExecutor;

        private IMediator mediator;

        #endregion Fields

        #region Constructors (1)

        public GpsDeviceManager(Cache<CacheKey, object> cache, CommandExecutor commandExecutor, IMediator mediator)
        {
            this.cache = cache;
            this.commandExecutor = commandExecutor;
            this.mediator = mediator;
        }

        #endregion Constructors

        #region Properties (1)

        public bool IsConnected
        {
            get
            {
                // No separate flag is kept, so if anything else removes this cache entry, the
                // manager also reads as disconnected.
                return cache.ContainsEntry<IGpsCommunication>();
            }
        }

        #endregion Properties

        #region Methods (3)

        // Public Methods (3) 

        public IList<Error> Connect()
        {
            List<Error> errors = new List<Error>();
            try
            {
                // The returned object is discarded, and any exception from obtaining it is turned
                // into an error below; DeviceConnected is published only when no exception occurs.
                cache.Get<IGpsCommunication>();
                mediator.Publish(new DeviceConnected(this, "GPS"));
            }
            catch (UnauthorizedAccessException)
            {
                errors.Add(new Error(ErrorType.GenericError, Resources.Unable_to_open_GPS_communications));
            }
            catch (TimeoutException)
            {
                errors.Add(new Error(ErrorType.GenericError, Resources.GPS_Device_not_responding));
            }
            catch (ApplicationException aex)
            {
                errors.Add(new Error(ErrorType.GenericError, aex.Message));
            }
            catch (Exception ex)
            {
                errors.Add(new Error(ErrorType.GenericError, string.Format(Resources.An_unexpected_error_was_encountered_while_connecting_with_device,
                    Environment.NewLine, ex.Message,ex.StackTrace)));
            }
            // An empty list means success.
            return errors;
        }

        public void Disconnect()
        {
            if (IsConnected)
            {
                mediator.Publish(new DeviceDisconnected(this, "GPS"));
                var gpsDevice = cache.Get<IGpsCommunication>();
                gpsDevice.SafeDispose();

                // Removing the entry is what makes IsConnected false; disposing the device alone
                // would leave it reporting connected.
                cache.Remove<IGpsCommunication>();
            }
        }

        public IList<Error> Execute(object command)
        {

            // When already connected the list starts empty; otherwise Connect's errors are reused,
            // so a failed connect returns them and the command never runs.
            IList<Error> errors = IsConnected ? new List<Error>() : Connect();
            if (errors.Count == 0)
            {
                IGpsCommunication communication = cache.Get<IGpsCommunication>();
                try
                {
                    commandExecutor.ExecuteCommand(command, 
                        new KeyValuePair<Type,object>(typeof(IGpsCommunication),communication));
                }
                catch (ApplicationException ex)
                {
                    errors.Add(new Error(ErrorType.GenericError, ex.Message));
                }
                catch (TimeoutException)
                {
                    errors.Add(new Error(ErrorType.GenericError, Resources.An_unexpected_error_was_encountered_during_GPS));
                }
                catch (Exception ex)
                {
                    // The format arguments are the command's type name, a newline, the exception
                    // message and the stack trace.
                    errors.Add(new Error(ErrorType.GenericError, string.Format(Resources.Touch_device_is_not_configured,
                        command.GetType().Name,Environment.NewLine,ex.Message, ex.StackTrace)));
                }
            }
            return errors;
        }

        #endregion Methods
    }
}
