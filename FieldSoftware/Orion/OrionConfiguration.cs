/*
 * Registers the Orion services with the container: IR and RF communication classes, a device
 * manager and a transceiver protocol for each of the ME and CE devices, a Touch probe connection,
 * bootloader file parsers and extended status presenters. Each device manager fetches its protocol
 * from the shared cache under a key ("OrionMe" or "OrionCe") that matches the name of a protocol
 * registration, so the two strings must stay in step. Protocols and the probe connection are built
 * only when resolved, from the device entries in Settings, and a protocol uses TCP or serial
 * depending on the configured Port value.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Model;
using System.Net;
using System.IO.Ports;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Orion.TransceiverCommands;
using System.Linq;
using CalvaVo.FieldSoftware.Orion.Presenter;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionConfiguration : ConfigurationExpression
    {
        public OrionConfiguration()
        {
            // Keeps this assembly's localized resources on the same culture as the rest of the
            // application, so the exception and error texts used below follow culture changes.
            GlobalResources.OnCultureChangedActions.Add(value => Resources.Culture = value);

            // Each IR interface maps to exactly one concrete class.
            For<IOrionCeIRCommunications>().Use<OrionCeIRCommunications>();
            For<IOrionMeIRCommunications>().Use<OrionMeIRCommunications>();
            For<IOrionWMBusIRCommunications>().Use<OrionWMBusIRCommunications>();
            For<IOrionCellularV5IRCommunications>().Use<OrionCellularV5IRCommunications>();
            
            // The cache key "OrionMe" is the name of the ME protocol registration below, while
            // "ORION ME" is the device type carried in the connect and disconnect events.
            For<IDeviceManager>()
                .Add(context => new TransceiverProtocolDeviceManager(
                                    context.GetInstance<Cache<CacheKey, object>>(), 
                                    context.GetInstance<CommandExecutor>(),
                                    "OrionMe", 
                                    "ORION ME",
                                    context.GetInstance<IMediator>(),
                                    protocol =>
                                    {
                                        // The ME startup sequence configures the radio channels;
                                        // the device manager retries it once after a one-second
                                        // pause if it throws.
                                        new ChannelSetupCommand(protocol).SetupChannels();
                                    }))
                .Named("ORION ME");

            // The CE startup sequence does nothing, so connecting a CE only fetches the protocol
            // and publishes DeviceConnected.
            For<IDeviceManager>()
                .Add(context => new TransceiverProtocolDeviceManager(
                                    context.GetInstance<Cache<CacheKey, object>>(),
                                    context.GetInstance<CommandExecutor>(),
                                    "OrionCe",
                                    "ORION CE",
                                    context.GetInstance<IMediator>(),
                                    protocol => {  }))
                .Named("ORION CE");

            // The argument is the settings "Type" value to look up ("ORION ME"), while the
            // registration name "OrionMe" is what the device manager uses as its cache key.
            For<ITransceiverProtocol>()
                .Add<ITransceiverProtocol>(this.CreateTransceiverProtocol("ORION ME"))
                .Named("OrionMe");

            For<ITransceiverProtocol>()
                .Add<ITransceiverProtocol>(this.CreateTransceiverProtocol("ORION CE"))
                .Named("OrionCe");

            For<IOrionMeRFCommunications>()
                .Use<OrionMeRFCommunications>(context =>
                {
                    var cache = context.GetInstance<Cache<CacheKey, object>>();
                    // Takes the ME protocol from the shared cache, so the RF communications use
                    // the same connection object the ME device manager holds.
                    return new OrionMeRFCommunications(cache.Get<ITransceiverProtocol>("OrionMe"));
                });

            For<IVersaProbeCommunications>()
                .Use<VersaProbeCommunications>(context =>
                {
                    // Takes the first settings entry whose Type is exactly "Touch"
                    // (case-sensitive); if none exists, resolution fails with a localized
                    // ApplicationException.
                    var deviceSettings = context.GetInstance<Model.Settings>().DeviceSettings.FirstOrDefault(item => item.ContainsKey("Type") && string.Equals(item["Type"], "Touch"));

                    if (deviceSettings == null)
                    {
                        throw new ApplicationException(Resources.Touch_device_is_not_configured_Please_configure_device_in_settings);
                    }
                    var port = deviceSettings["Port"];
                    
                    // The second argument is false only for COM1, compared ignoring case: "com1"
                    // gives false, "COM3" gives true.
                    return new VersaProbeCommunications(port, !string.Equals("COM1", port, StringComparison.OrdinalIgnoreCase));
                });

            For<IBootloaderFileParser>().Add<GwbinBootloaderFileParser>().Named("gwbin");
            For<IBootloaderFileParser>().Add<FwbinBootloaderFileParser>().Named("fwbin");
            // Keys other than "gwbin" and "fwbin" get an InvalidBootloaderFileParser instead of a
            // registered parser.
            For<IBootloaderFileParser>().OnMissing(key => new InvalidBootloaderFileParser());

            // Several variant names share one presenter: the ENC and HRE names use the Ade
            // presenter, the RTR, C700D and LTE NUP names use Rtr, and the ELCD and Valve names
            // use Elcd.
            For<ISpecificExtendedStatusDisplay>().Add<AdeExtendedStatusControlPresenter>().Named("ME ENC");
            For<ISpecificExtendedStatusDisplay>().Add<AdeExtendedStatusControlPresenter>().Named("ME Dual ENC");
            For<ISpecificExtendedStatusDisplay>().Add<AdeExtendedStatusControlPresenter>().Named("ME HRE");
            For<ISpecificExtendedStatusDisplay>().Add<AdeExtendedStatusControlPresenter>().Named("ME Dual HRE");
            For<ISpecificExtendedStatusDisplay>().Add<RtrExtendedStatusControlPresenter>().Named("ME RTR");
            For<ISpecificExtendedStatusDisplay>().Add<RtrExtendedStatusControlPresenter>().Named("ME Dual RTR");
            For<ISpecificExtendedStatusDisplay>().Add<ElcdExtendedStatusControlPresenter>().Named("ME ELCD");
            For<ISpecificExtendedStatusDisplay>().Add<ElcdExtendedStatusControlPresenter>().Named("ME Dual ELCD");
            For<ISpecificExtendedStatusDisplay>().Add<MagMeterExtendedStatusControlPresenter>().Named("ME Mag Meter");
            For<ISpecificExtendedStatusDisplay>().Add<GasExtendedStatusControlPresenter>().Named("ME Gas Integral");
            For<ISpecificExtendedStatusDisplay>().Add<GasExtendedStatusControlPresenter>().Named("ME Gas Remote");
            For<ISpecificExtendedStatusDisplay>().Add<GasExtendedStatusControlPresenter>().Named("ME Dual Gas Remote");
            For<ISpecificExtendedStatusDisplay>().Add<PermalogExtendedStatusControlPresenter>().Named("ME Permalog");
            For<ISpecificExtendedStatusDisplay>().Add<PermalogExtendedStatusControlPresenter>().Named("ME Dual Permalog");
            For<ISpecificExtendedStatusDisplay>().Add<RtrExtendedStatusControlPresenter>().Named("ME C700D");
            For<ISpecificExtendedStatusDisplay>().Add<RtrExtendedStatusControlPresenter>().Named("ME Dual C700D");
            For<ISpecificExtendedStatusDisplay>().Add<AdeExtendedStatusControlPresenter>().Named("LTE ENC");
            For<ISpecificExtendedStatusDisplay>().Add<AdeExtendedStatusControlPresenter>().Named("LTE HRE");
            For<ISpecificExtendedStatusDisplay>().Add<RtrExtendedStatusControlPresenter>().Named("LTE NUP");
            For<ISpecificExtendedStatusDisplay>().Add<ElcdExtendedStatusControlPresenter>().Named("LTE ELCD");
            For<ISpecificExtendedStatusDisplay>().Add<MagMeterExtendedStatusControlPresenter>().Named("LTE Mag Meter");
            For<ISpecificExtendedStatusDisplay>().Add<PermalogExtendedStatusControlPresenter>().Named("LTE Permalog");
            For<ISpecificExtendedStatusDisplay>().Add<ElcdExtendedStatusControlPresenter>().Named("ME Valve");
            For<ISpecificExtendedStatusDisplay>().Add<ElcdExtendedStatusControlPresenter>().Named("LTE Valve");
        }

        /// <summary>
        /// Returns a factory rather than a protocol, so settings are read each time the container
        /// builds the protocol, not when this configuration is created.
        /// </summary>
        private Func<IContainer, ITransceiverProtocol> CreateTransceiverProtocol(string name)
        {
            return context => {
                var settings = context.GetInstance<Model.Settings>();
                // Matches the Type value exactly (case-sensitive); if there is no match, an
                // ApplicationException names the missing device type.
                var deviceSettings = settings.DeviceSettings.FirstOrDefault(item => item.ContainsKey("Type") && string.Equals(item["Type"], name));
                
                if (deviceSettings == null)
                {
                    throw new ApplicationException(string.Format(Resources.Device_is_not_configured_Please_configure_device_in_settings, name));
                }

                var port = deviceSettings["Port"];

                IRawCommunications communications = null;
                try
                {
                    // The Port value is first tried as an IP literal and, if it parses, used as a
                    // TCP address on port 1533. A parse or connection failure is swallowed and
                    // leaves communications null, so the next options are tried.
                    var ipAddress = IPAddress.Parse(port);
                    communications = new TcpCommunications(ipAddress, 1533);
                }
                catch { }
                
                // A Port that is not an IP literal is used as a host name for TCP only when
                // ResolveDNS is "true" in any letter case; failure here is also swallowed.
                if (communications == null && deviceSettings.ContainsKey("ResolveDNS") && deviceSettings["ResolveDNS"].Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        communications = new TcpCommunications(port, 1533);
                    }
                    catch { }
                }

                if (communications == null)
                {
                    // Serial is the fallback, with Port as the port name. A missing or non-numeric
                    // BaudRate or DataBits becomes 115200 or 8, and Parity and StopBits are looked
                    // up by their trimmed text. For example, Port "COM4" fails IP parsing and,
                    // without ResolveDNS, ends up here.
                    communications = new AutoRecoverableSerialCommunications(
                    context.GetInstance<IMediator>(),
                    port,
                    deviceSettings["BaudRate"].ToInt32() ?? 115200,
                    context.GetInstance<LazyDictionary<string, Parity>>()[deviceSettings["Parity"].NullableTrim()],
                    deviceSettings["DataBits"].ToInt32() ?? 8,
                    context.GetInstance<LazyDictionary<string, StopBits>>()[deviceSettings["StopBits"].NullableTrim()]
                    );
                }

                return new TransceiverProtocol(communications);
            };
        }
    }
}
