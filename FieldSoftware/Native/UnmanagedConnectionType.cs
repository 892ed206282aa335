/*
 * Connection type codes from the native connection manager, stored as unsigned values 0 to 7, with
 * unknown at 0.
 */
namespace CalvaVo.FieldSoftware.Native
{
    public enum UnmanagedConnectionType : uint
    {
        CM_CONNTYPE_UNKNOWN = 0U,
        CM_CONNTYPE_CELLULAR = 1U,
        CM_CONNTYPE_NIC = 2U,
        CM_CONNTYPE_BLUETOOTH = 3U,
        CM_CONNTYPE_UNIMODEM = 4U,
        CM_CONNTYPE_VPN = 5U,
        CM_CONNTYPE_PROXY = 6U,
        CM_CONNTYPE_PC = 7U
    }
}
