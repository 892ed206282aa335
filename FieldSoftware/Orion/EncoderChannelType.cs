/*
 * Numbers channel kinds implicitly from zero, NotSpecified first, so reordering members changes
 * every later value.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public enum EncoderChannelType
    {
        NotSpecified,

        MagneticStandard,
        MagneticLow,
        MagneticHigh,

        NeptuneSerial,
        SensusSerial,
        AmcoSerial,
        Pulse,

        HREELCD,
        HREESeries,

        MagMeter,

        Permalog,
    }
}
