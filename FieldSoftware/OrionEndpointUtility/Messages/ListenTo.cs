/*
 * Carries a serial number and a technology type string, both fixed at construction and read-only
 * from outside.
 */
namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Messages
{
    public class ListenTo
    {
        public ListenTo(uint serialNumber, string technologyType)
        {
            SerialNumber = serialNumber;
            TechnologyType = technologyType;
        }

        public uint SerialNumber { get; private set; }

        public string TechnologyType { get; private set; }
    }
}
