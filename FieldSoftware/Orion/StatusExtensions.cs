/*
 * Classifies endpoint types and builds display names for endpoints. Three membership tests report
 * whether a type is gas, allows its reading to be edited, or needs a forced read; each is a fixed
 * list, so a new type must be added by hand. Two GetEndpointTypeString overloads choose a family
 * prefix, one from the status class and serial number, one from the firmware version, and append
 * the name from GetShortName.
 */
using System.Resources;

namespace CalvaVo.FieldSoftware.Orion
{
    using CalvaVo.FieldSoftware.Orion.Properties;

    public static class StatusExtensions
    {
        public static bool IsGas(this EndpointType endpointType)
        {
            return endpointType == EndpointType.DualGasRemote ||
                   endpointType == EndpointType.GasIntegral ||
                   endpointType == EndpointType.GasRemote ||
                   endpointType == EndpointType.RepeatedGas ||
                   endpointType == EndpointType.Gas;
        }

        public static bool CanEditReading(this EndpointType endpointType)
        {
            return endpointType == EndpointType.RTR ||
                   endpointType == EndpointType.DualRTR ||
                   endpointType == EndpointType.GasIntegral ||
                   endpointType == EndpointType.GasRemote ||
                   endpointType == EndpointType.DualGasRemote ||
                   endpointType == EndpointType.Gas ||
                   endpointType == EndpointType.WMM ||
                   endpointType == EndpointType.ReedSwitch ||
                   endpointType == EndpointType.DualReedSwitch;
        }

        public static bool RequiresForceRead(this EndpointType endpointType)
        {
            return endpointType == EndpointType.ADE ||
                   endpointType == EndpointType.DualADE ||
                   endpointType == EndpointType.ELCD ||
                   endpointType == EndpointType.Valve ||
                   endpointType == EndpointType.DualELCD ||
                   endpointType == EndpointType.Permalog ||
                   endpointType == EndpointType.DualPermalog ||
                   endpointType == EndpointType.MagMeter ||
                   endpointType == EndpointType.DualMagMeter ||
                   endpointType == EndpointType.HRE ||
                   endpointType == EndpointType.DualHRE;
        }

        /// <summary>
        /// Creates a string based on the endpoint type and serial number, ex. ME ADE 01234567
        /// </summary>
        /// <param name="status">Status class used to build string portion.</param>
        /// <param name="serialNumber">The endpoints serial number.</param>
        /// <returns>The endpoint type string.</returns>
        public static string GetEndpointTypeString(this Status status, uint serialNumber)
        {
            // The checks run in order and the first match wins; a status that is neither CeStatus
            // nor MeStatus keeps the Unknown prefix.
            string familyType = "Unknown ";
            if (status is CeStatus)
            {
                familyType = "CE ";
            }
            else if (status is MeStatus)
            {
                // An ME serial above 99999999 counts as LTE: 123456789 with an ADE status gives
                // "LTE " followed by the localized ADE name, while 12345678 gives "ME " followed
                // by it.
                familyType = serialNumber > 99999999 ? "LTE " : "ME ";
            }

            return familyType + GetShortName(status, serialNumber);
        }

        public static string GetEndpointTypeString(this Status status, FirmwareVersion firmwareVersion, uint serialNumber)
        {
            // Here the prefix comes from the firmware version alone, so the serial number affects
            // only the short name; a firmware version matching none of the four checks keeps
            // Unknown.
            string familyType = "Unknown ";
            if (firmwareVersion.Type == FirmwareType.OrionCE)
            {
                familyType = "CE ";
            }
            else if (firmwareVersion.IsOrionME)
            {
                familyType = "ME ";
            }
            else if (firmwareVersion.IsOrionWMBus)
            {
                familyType = "wM-Bus ";
            }
            else if (firmwareVersion.Type == FirmwareType.OrionCellularV5)
            {
                familyType = "LTE ";
            }

            return familyType + GetShortName(status, serialNumber);
        }

        private static string GetShortName(Status status, uint serialNumber)
        {
            // This means the serial number we attempted to read is invalid, return NUP as a fallback
            if(serialNumber > 99999999 && status.EndpointType == EndpointType.Unknown)
            {
                return "NUP";
            }
            else
            {
                // The enum value is looked up in the resource manager for the resource culture, so
                // the name follows the UI language.
                return Resources.ResourceManager.GetEnumString(status.EndpointType, Resources.Culture);
            }
        }

        public static bool IsCellular(this Status status)
        {
            MeStatus me = status as MeStatus;
            // A status that is not an MeStatus, including null, reports false.
            return me != null && me.IsCellular;
        }
    }
}
