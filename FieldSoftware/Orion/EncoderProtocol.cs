/*
 * Numbers protocols implicitly from zero, so NotSet is the default value.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public enum EncoderProtocol
    {
        NotSet,
        SensusProtocol,
        NeptuneProRead,
        ElsterAMCO,
        NeptuneARBV,
        INVISION,
        OldSensus
    }
}
