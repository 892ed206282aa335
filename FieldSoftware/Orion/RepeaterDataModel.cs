/*
 * Holds a repeater's firmware version, serial number, transmitter entries and frequency-hopping
 * flag. All four properties have private setters and are set only by the constructor.
 */
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    public class RepeaterDataModel
    {
        public RepeaterDataModel(string firmwareVersion, string repeaterSerialNumber, List<OrionSerialRepeaterEntry> list, bool isFrequencyHopping)
        {
            this.RepeaterFirmwareVersion = firmwareVersion;
            this.RepeaterSerialNumber = repeaterSerialNumber;
            // The list reference is stored as given, so later changes to the caller's list show
            // through Transmitters.
            this.Transmitters = list;
            this.IsFrequencyHopping = isFrequencyHopping;
        }

        public string RepeaterFirmwareVersion { get; private set; }

        public string RepeaterSerialNumber { get; private set; }

        public List<OrionSerialRepeaterEntry> Transmitters { get; private set; }

        public bool IsFrequencyHopping { get; private set; }
    }
}
