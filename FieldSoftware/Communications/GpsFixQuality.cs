/*
 * Fix quality values in the order of the GGA quality digit, with Invalid at zero.
 */
namespace CalvaVo.FieldSoftware.Communications
{
    public enum GpsFixQuality
    {
        Invalid,
        GPSFix,
        DGPSFix,
        PPSFix,
        RealTimeKinematic,
        FloatRTK,
        Estimated,
        ManualInputMode,
        SimulationMode
    }
}
