/*
 * Registers this module's parts with the IoC container. The module is registered by name, then the
 * settings type, then an IR serial link built by a factory. Child presenters are registered under
 * page names, and status panel presenters under endpoint type names. A fallback panel covers any
 * endpoint type name that has no registration. Each view interface is bound to its concrete
 * control. The IR link factory looks up the first "IR Head" device settings entry and resolves its
 * parity and stop bits through container dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using System.IO.Ports;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility
{
    public class OrionEndpointUtilityConfiguration : ConfigurationExpression
    {
        public OrionEndpointUtilityConfiguration()
        {
            // Keeps this module's resource culture in step with the application-wide culture.
            GlobalResources.OnCultureChangedActions.Add(value => Properties.Resources.Culture = value);

            // The module is registered under a name so that the shell can find it among other
            // IModule registrations.
            For<CalvaVo.FieldSoftware.Shell.IModule>().Add<OrionEndpointUtilityModule>().Named("OrionEndpointUtility");
            // The settings type is resolved to itself, so the container builds it directly.
            For<EndpointUtilitySettings>().Use<EndpointUtilitySettings>();

            // The IR head: a fresh serial link per IR session, from the "IR Head" device settings.
            For<ISuspendedCommunications>().Use<ConfiguredRawIRSerialCommunications>(CreateIRSerialCommunications);

            // The module's applications by the names the module configures them under.
            For<IChildPresenter>().Add<OrionIRProgrammingPagePresenter>().Named("IR Programming");
            // Pages are told apart only by their registered names.
            For<IChildPresenter>().Add<OrionQuickReadTabPagePresenter>().Named("Quick Read");
            For<IChildPresenter>().Add<OrionRadioRawTabPagePresenter>().Named("Radio Raw");
            For<IChildPresenter>().Add<OrionProfileExtractionPagePresenter>().Named("Profile Extraction");

            // Status panels by endpoint type name (StatusExtensions.GetEndpointTypeString).
            For<IStatusPanelPresenter>().Add<OrionMeAdeStatusPanelPresenter>().Named("ME ADE");
            // Several type names share one presenter; for example, single and dual ADE and HRE
            // endpoints use the same ADE panel.
            For<IStatusPanelPresenter>().Add<OrionMeAdeStatusPanelPresenter>().Named("ME Dual ADE");
            For<IStatusPanelPresenter>().Add<OrionMeAdeStatusPanelPresenter>().Named("ME HRE");
            For<IStatusPanelPresenter>().Add<OrionMeAdeStatusPanelPresenter>().Named("ME Dual HRE");
            For<IStatusPanelPresenter>().Add<OrionMeRtrStatusPanelPresenter>().Named("ME RTR");
            For<IStatusPanelPresenter>().Add<OrionMeRtrStatusPanelPresenter>().Named("ME Dual RTR");
            For<IStatusPanelPresenter>().Add<OrionMeELCDStatusPanelPresenter>().Named("ME ELCD");
            For<IStatusPanelPresenter>().Add<OrionMeELCDStatusPanelPresenter>().Named("ME Dual ELCD");
            // The Valve endpoint type uses the ELCD panel.
            For<IStatusPanelPresenter>().Add<OrionMeELCDStatusPanelPresenter>().Named("ME Valve");
            For<IStatusPanelPresenter>().Add<OrionMeMagMeterStatusPanelPresenter>().Named("ME Mag Meter");
            For<IStatusPanelPresenter>().Add<OrionMeMagMeterStatusPanelPresenter>().Named("ME Dual Mag Meter");
            For<IStatusPanelPresenter>().Add<OrionCeGasStatusPanelPresenter>().Named("CE Gas Integral");
            // The wM-Bus ADE endpoint type uses the SCR panel, not an ADE one.
            For<IStatusPanelPresenter>().Add<OrionwMBusSCRStatusPanelPresenter>().Named("wM-Bus ADE");
            For<IStatusPanelPresenter>().Add<OrionwMBusELCDStatusPanelPresenter>().Named("wM-Bus ELCD");
            // The LTE names reuse the ME panels. LTE Reed Switch is shown with the RTR panel.
            For<IStatusPanelPresenter>().Add<OrionMeAdeStatusPanelPresenter>().Named("LTE ADE");
            For<IStatusPanelPresenter>().Add<OrionMeAdeStatusPanelPresenter>().Named("LTE HRE");
            For<IStatusPanelPresenter>().Add<OrionMeRtrStatusPanelPresenter>().Named("LTE RTR");
            For<IStatusPanelPresenter>().Add<OrionMeMagMeterStatusPanelPresenter>().Named("LTE Mag Meter");
            For<IStatusPanelPresenter>().Add<OrionMeRtrStatusPanelPresenter>().Named("LTE Reed Switch");
            // Any name with no registration above resolves through
            // CreateUnknownStatusPanelPresenter instead of failing.
            For<IStatusPanelPresenter>().OnMissing(CreateUnknownStatusPanelPresenter);

            // Views.
            For<IOrionIRProgrammingPage>().Use<OrionIRProgrammingPage>();
            // Each view interface maps to one concrete control.
            For<IOrionQuickReadTabPage>().Use<OrionQuickReadTabPage>();
            For<IOrionRadioRawTabPage>().Use<OrionRadioRawTabPage>();
            For<IOrionMeRFAdvancedEndpointDetailsDialog>().Use<OrionMeRFAdvancedEndpointDetailsDialog>();
            For<IOrionProfileExtractionPage>().Use<OrionProfileExtractionPage>();
            For<IOrionMeAdeStatusPanel>().Use<OrionMeAdeStatusPanel>();
            For<IOrionMeRtrStatusPanel>().Use<OrionMeRtrStatusPanel>();
            For<IOrionMeElcdStatusPanel>().Use<OrionMeElcdStatusPanel>();
            For<IOrionMeMagMeterStatusPanel>().Use<OrionMeMagMeterStatusPanel>();
            For<IOrionwMBusSCRStatusPanel>().Use<OrionwMBusSCRStatusPanel>();
            For<IOrionwMBusELCDStatusPanel>().Use<OrionwMBusELCDStatusPanel>();
            For<IBasicSettingsPane>().Use<BasicSettingsPane>();
            For<IChangeMeterTypeAndUnitsDialog>().Use<ChangeMeterTypeAndUnitsDialog>();
            For<IOrionCeGasStatusPanel>().Use<OrionCeGasStatusPanel>();
            // The drive circle selection dialog is bound to its Gas variant.
            For<IDriveCircleSelectionDialog>().Use<GasDriveCircleSelectionDialog>();
            For<IOrionMeIRProgrammingAdvancedFunctionUserControl>().Use<OrionMeIRProgrammingAdvancedFunctionUserControl>();
            For<IGPSInputDialog>().Use<GPSInputDialog>();
            For<INetworkTestDialog>().Use<NetworkTestDialog>();
            For<IOrionV5CellularAdvancedIrView>().Use<OrionV5CellularAdvancedIrView>();
        }

        /// <summary>
        /// Status panel shown for endpoints without a dedicated panel.
        /// </summary>
        private static IStatusPanelPresenter CreateUnknownStatusPanelPresenter(string key)
        {
            // The key is ignored. Each call returns a new empty panel with the same fixed message.
            return new EmptyStatusPanelPresenter("Unable to display status for Unknown endpoint.");
        }

        /// <summary>
        /// Resource manager of this application.
        /// </summary>
        private static ResourceManager GetResourceManager()
        {
            // Returns the resource manager of this module's Properties.Resources.
            return Properties.Resources.ResourceManager;
        }

        /// <summary>
        /// Creates the IR head communications from the configured device settings.
        /// </summary>
        private static ConfiguredRawIRSerialCommunications CreateIRSerialCommunications(IContainer context)
        {
            // Takes the first device settings dictionary whose Type is "IR Head". string.Equals
            // with two strings compares ordinally, so the match is case-sensitive. Entries without
            // a Type key are skipped before the indexer is used, so they cannot throw.
            IDictionary<string, string> settings = context.GetInstance<CalvaVo.FieldSoftware.Model.Settings>().DeviceSettings
                .FirstOrDefault(item => item.ContainsKey("Type") && string.Equals(item["Type"], "IR Head"));

            if (settings == null)
            {
                // Without an IR Head entry the factory throws, so the communications cannot be
                // resolved.
                throw new ApplicationException("Error");
            }

            // The Port key must be present in the entry.
            string port = settings["Port"];
            // When ToInt32 gives null, the baud rate falls back to 9600. For example, "19200"
            // gives 19200.
            int baudRate = settings["BaudRate"].ToInt32() ?? 9600;
            // The parity name is trimmed and then looked up in a container-supplied dictionary of
            // Parity values.
            Parity parity = context.GetInstance<LazyDictionary<string, Parity>>()[settings["Parity"].NullableTrim()];
            // When ToInt32 gives null, the data bits fall back to 8.
            int dataBits = settings["DataBits"].ToInt32() ?? 8;

            // The stop bits are resolved from their trimmed name in the same way as the parity.
            return new ConfiguredRawIRSerialCommunications(port, baudRate, parity, dataBits,
                context.GetInstance<LazyDictionary<string, StopBits>>()[settings["StopBits"].NullableTrim()]);
        }
    }
}
