using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Security;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.Messages;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.View;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Shell.Model;

namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    /// <summary>
    /// Builds a page with a type and a port selection, then saves the chosen pair as a device entry
    /// in settings.
    /// </summary>
    public class AddDevicePresenter : MenuSelectionPagePresenter
    {
        IMediator mediator;
        Settings settings;
        string port;
        string type;
        List<FieldItem<string>> types;
        IMenuHost host;
        ITextDialogDisplayer textDialogDisplayer;

        /// <summary>
        /// Constructor for the add device presenter which is used to add an ORION ME and ORION CE
        /// device to the collection of supported devices.
        /// </summary>
        /// <param name="view">The view which displays the device selections.</param>
        /// <param name="mediator">Mediator to send and receive messages.</param>
        /// <param name="selectionDialogDisplayer">Interface to displaying a selection dialog.</param>
        /// <param name="textDialogDisplayer">Interface to displaying a dialog box.</param>
        /// <param name="settings">Settings which hold the configured devices.</param>
        public AddDevicePresenter(IMenuSelectionPage view, IMediator mediator, 
            ISelectionDialogDisplayer selectionDialogDisplayer, ITextDialogDisplayer textDialogDisplayer, Settings settings)
            : base(view, mediator, selectionDialogDisplayer, textDialogDisplayer, settings)
        {
            // Store associations for future use
            this.mediator = mediator;
            this.settings = settings;
            this.textDialogDisplayer = textDialogDisplayer;
            // The base class stored the view in its protected field, so it is reachable here.
            this.view.ChangeCulture(Properties.Resources.Culture);

            // Create the list of display and value pairs
            types = new List<FieldItem<string>>();
            // Field is the value persisted as "Type" and matched by DeviceMenuModel; label is only
            // display text.
            types.Add(new FieldItem<string>(field: "ORION CE", label: Properties.Resources.Device_Type_ORION_CE));
            types.Add(new FieldItem<string>(field: "ORION ME", label: Properties.Resources.Device_Type_ORION_ME));
            types.Add(new FieldItem<string>(field: "Touch", label: Properties.Resources.Device_Type_Touch));
            types.Add(new FieldItem<string>(field: "IR Head", label: Properties.Resources.Device_Type_IR_Head));
            types.Add(new FieldItem<string>(field: "GPS", label: Properties.Resources.Device_Type_GPS));
            // Types already configured are hidden from selection, so each type can be added at
            // most once.
            types.Add(new FieldItem<string>(field: "ORION CE Repeater", label: Properties.Resources.ORION_CE_Repeater));

            // type selection
            AddItem(new SelectionSettingFieldModel<FieldItem<string>>(Properties.Resources.Type,
                Properties.Resources.Select_type_of_device, selectionDialogDisplayer,
                () => DetermineAllableDeviceTypeSelections(), view, null, value => Type = value.Value));

            // port selection
            AddItem(new SelectionSettingFieldModel<string>(Properties.Resources.Port,
                Properties.Resources.Select_port_device_is_on, selectionDialogDisplayer,
                () => DetermineAllablePortSelections(settings, type), view, null, value => Port = value));
        }

        /// <summary>
        /// Device type.
        /// </summary>
        string Type
        {
            // Setter requires Attach to have run, because it writes to host.
            get { return type; }
            set
            {
                // Save is enabled only once both type and port are non-empty.
                type = value;

                // A port chosen before the type may be taken by the counterpart reader type
                if (!string.IsNullOrEmpty(port) && !DetermineAllablePortSelections(settings, type).Contains(port))
                    port = null;

                // Enable left soft key when chain of soft satisfied
                host.LeftEnabled = !string.IsNullOrEmpty(port) && !string.IsNullOrEmpty(type);
            }
        }

        /// <summary>
        /// Serial port to which device is attached.
        /// </summary>
        string Port
        {
            get { return port; }
            set
            {
                // Mirrors the Type setter so Save unlocks whichever of the two is chosen last.
                port = value;

                // Enable the left soft key when chain of state satisfied
                host.LeftEnabled = !string.IsNullOrEmpty(port) && !string.IsNullOrEmpty(type);

            }
        }

        /// <summary>
        /// Get the list of selections for available device types.
        /// </summary>
        /// <returns>The device types which have not yet been configured.</returns>
        IEnumerable<FieldItem<string>> DetermineAllableDeviceTypeSelections()
        {
            // Store the device types are already configured
            var configuredDevices = settings.DeviceSettings.Select(item => item["Type"]).ToList();

            // Determine devices which have not yet been configured
            return types.Where(item => !configuredDevices.Contains(item.Value)).ToList();
        }

        /// <summary>
        /// Get the list of available port selections for the current configuration.
        /// </summary>
        /// <returns>The list of available port selections.</returns>
        public static IEnumerable<string> DetermineAllablePortSelections(Settings settings, string deviceType)
        {
            // Sorted by name, so "COM10" comes before "COM2".
            var ports = SerialPort.GetPortNames().OrderBy(item => item).ToList();

            // When the device is already ORION ME and we are attempting to add the ORION CE,
            // remove the already selected port from the port selection since they must be unique
            if (string.Equals(deviceType, "ORION ME"))
            {
                // ORION ME and ORION CE may not share a port; other types face no such
                // restriction.
                var orionCE = settings.DeviceSettings.FirstOrDefault(item => string.Equals(item["Type"], "ORION CE"));
                if (orionCE != null)
                    ports.Remove(orionCE["Port"]);
            }

            // When the device is already ORION CE and we are attempting to add the ORION ME,
            // remove the already selected port from the port selection since they must be unique
            else if (string.Equals(deviceType, "ORION CE"))
            {
                // Mirror of the case above, with the roles of the two reader types swapped.
                var orionME = settings.DeviceSettings.FirstOrDefault(item => string.Equals(item["Type"], "ORION ME"));
                if (orionME != null)
                    ports.Remove(orionME["Port"]);
            }

            // An unknown or null deviceType gets every port present on the system.
            return ports;
        }

        /// <summary>
        /// Attach detailed menu presenter associations to host and view.
        /// </summary>
        public override void Attach(IMenuHost host)
        {
            // Store off the host for later usage
            this.host = host;

            // Set before base.Attach so a hostConfiguration callback can still change it.
            this.host.Title = Properties.Resources.Add_Device;

            // Call base
            base.Attach(host);

            // Update title and make left soft-key usage save on success
            host.LeftEnabled = false;
            // base.Attach enabled the left key, so it is disabled again until a type and port are
            // picked.
            host.LeftText = Properties.Resources.Save;
        }

        /// <summary>
        /// Cancel is set first so the base Select handling does not run; Save is only reachable
        /// once both values are set.
        /// </summary>
        protected override void OnLeftSoftKeyPressed(LeftSoftKeyPressed msg)
        {
            msg.Cancel = true;

            // Add the meter type and port to the set of settings. This only supports two instances of the device
            // type. If port selection from a group of many meters to be identified is desired, serial numbers
            // and more elaborate search selection would need to be implemented...
            var device = new LazyDictionary<string, string>(key => string.Empty);
            // Keys missing from the dictionary read as empty strings rather than throwing.
            device["Type"] = Type;
            device["Port"] = Port;
            settings.DeviceSettings.Add(device);

            // Save the revised settings
            settings.Save();

            // Move back
            mediator.Publish(new BackPage());
        }

        /// <summary>
        /// With nothing chosen, leaving happens at once; otherwise answering No keeps the page
        /// open.
        /// </summary>
        protected override void OnRightSoftKeyPressed(RightSoftKeyPressed msg)
        {
            if (!string.IsNullOrEmpty(Type) || !string.IsNullOrEmpty(Port))
            {
                msg.Cancel = textDialogDisplayer.ShowOn(view, Properties.Resources.Discard_Changes_Text,
                    Properties.Resources.Discard_Changes_Caption, TextDialogButtons.YesNo) == TextDialogResult.No;
            }
        }
    }
}
