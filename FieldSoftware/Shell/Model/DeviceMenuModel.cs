using System.Collections.Generic;
using System.Resources;
using CalvaVo.FieldSoftware.Shell.Properties;

namespace CalvaVo.FieldSoftware.Shell.Model
{
    /// <summary>
    /// Provide a convenient type for displaying detailed information about available devices.
    /// </summary>
    public class DeviceMenuModel : DetailedMenuModel
    {
        /// <summary>
        /// Constructor for DeviceMenuModel.
        /// </summary>
        /// <param name="device">The device which provides the detailed information.</param>
        public DeviceMenuModel(IDictionary<string, string> device) : base()
        {
            // Device must contain "Type" and "Port" keys, because Update indexes both directly.
            Device = device;
            Update();
        }

        /// <summary>
        /// Gets and sets the detail of the selected menu item.
        /// </summary>
        public IDictionary<string, string> Device { get; set; }

        /// <summary>
        /// Update meter information such as soft-key status and detail based on the associated device.
        /// </summary>
        public void Update()
        {
            // Meter type is normally ORION ME or ORION CE.
            var type = Device["Type"];
            // The key is sanitised because the device type may hold spaces, as in "ORION ME",
            // which a resource name cannot contain.
            var deviceDataType = Resources.ResourceManager.GetString(("Device_Type_" + type).SanitizeResourceKey(), Resources.Culture);
            // Falls back to the raw type when no localized name exists, so an unknown device still
            // gets a title.
            if (deviceDataType == null)
                deviceDataType = type;

            // Indicate the meter type on the selected port
            Title = string.Format("{0} ({1})", deviceDataType, Device["Port"]);
        }
    }
}
