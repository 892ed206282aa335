/*
 * AC power state in one byte, with 0xFF meaning unknown.
 */
namespace CalvaVo.FieldSoftware.Native
{
    public enum PowerLineStatus : byte
    {
        Offline = 0x00,
        Online = 0x01,
        BackupPower = 0x02,
        Unknown = 0xFF
    }
}
