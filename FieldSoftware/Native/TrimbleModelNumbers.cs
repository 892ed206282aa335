/*
 * Device model codes; two entries share the value 14, so converting 14 to text can return either
 * name.
 */
namespace CalvaVo.FieldSoftware.Native
{
    public enum TrimbleModelNumbers
    {
        UNKNOWN = 0,
        TRIMBLE_MODEL_RECON = 4,
        TRIMBLE_MODEL_RANGERX = 6,
        TRIMBLE_MODEL_NOMAD = 8,
        TRIMBLE_MODEL_RANGER_3 = 11,
        TRIMBLE_MODEL_JUNO_T41 = 14,
        TRIMBLE_MODEL_JUNO_SERIES5 = 14
    }
}
