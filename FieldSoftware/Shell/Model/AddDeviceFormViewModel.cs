using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;


namespace CalvaVo.FieldSoftware.Shell.Model
{
    /// <summary>
    /// View model used for the add/remove device form
    /// </summary>
    public class AddDeviceFormViewModel : SynchronizedBaseEntity
    {
        /// <summary>
        /// Each setter passes its property name to Set, and that name must match the property.
        /// </summary>
        private FieldItem<string> deviceType;
        private List<FieldItem<string>> deviceTypes;
        private string port;
        private List<string> ports;

        public AddDeviceFormViewModel()
        {
            // Ports are listed once, at construction. A port attached later appears only after
            // Ports is set again.
            ports = SerialPortExtensions.GetSerialPortNames().ToList();

            deviceTypes = new List<FieldItem<string>>();
            deviceTypes.Add(new FieldItem<string>("IR Head", "IR Head"));
            deviceTypes.Add(new FieldItem<string>("ORION CE", "ORION CE Receiver"));
            deviceTypes.Add(new FieldItem<string>("ORION ME", "ORION ME Transceiver"));
            // DeviceType defaults to the first entry, "IR Head", but Port stays null until one is
            // chosen.
            deviceType = deviceTypes.FirstOrDefault();
        }

        /// <summary>
        /// Gets or sets the device type
        /// </summary>
        public FieldItem<string> DeviceType
        {
            get
            {
                return deviceType;
            }

            set
            {
                Set(ref deviceType, value, "DeviceType");
            }
        }

        /// <summary>
        /// Gets or sets a list of device types to choose from
        /// </summary>
        public List<FieldItem<string>> DeviceTypes
        {
            get
            {
                return deviceTypes;
            }

            set
            {
                Set(ref deviceTypes, value, "DeviceTypes");
            }
        }

        /// <summary>
        /// Gets or sets the name of the port the device is connected to
        /// </summary>
        public string Port
        {
            get
            {
                return port;
            }

            set
            {
                Set(ref port, value, "Port");
            }
        }

        /// <summary>
        /// Gets or sets a list of ports to choose from
        /// </summary>
        public List<string> Ports
        {
            get
            {
                return ports;
            }

            set
            {
                Set(ref ports, value, "Ports");
            }
        }
    }
}
