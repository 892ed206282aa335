/*
 * Sixteen-bit Aquarius response codes; OK is zero and is also the default value.
 */
namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    public enum AquariusResponseCode : ushort
    {
        OK = 0x0000,
        IntegrityError = 0x000B,
        ServerError = 0x0100,
        PacketFormatError = 0x0101,
    }
}
