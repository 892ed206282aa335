/*
 * Builds the ME ELCD status view on PlainStatusPanel from fifteen flags and five values, each
 * named by a property of OrionMeElcdExtendedStatusViewModel; unlike the ADE panel it adds no
 * button and raises no events.
 */
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Status of an ME ELCD endpoint; the encoder removal and tamper captions follow the model
    /// (they read "empty pipe" and "sensor error" on electronic meters).
    /// </summary>
    public class OrionMeElcdStatusPanel : PlainStatusPanel, IOrionMeElcdStatusPanel
    {
        public OrionMeElcdStatusPanel() : base(typeof(OrionMeElcdExtendedStatusViewModel))
        {
            Name = "OrionMeElcdStatusPanel";
            AddFlag(Resources.Tamper, "Tamper");
            AddFlag(Resources.Reverse_Flow, "ReverseFlow");
            AddFlag(Resources.Leak, "Leak");
            AddFlag(Resources.No_Usage, "NoUsage");
            AddFlag(Resources.Low_Battery, "LowBattery");
            AddFlag(Resources.Encoder_Error, "EncoderError");
            // These two flags pass a caption property as a third argument; the three flags below
            // pass null there and a fourth argument naming a visibility property instead.
            AddFlag(Resources.Encoder_Removal, "EncoderRemoval", "EncoderRemovalText");
            AddFlag(Resources.Encoder_Tamper, "EncoderTamper", "EncoderTamperText");
            AddFlag("Encoder End of Life", "EncoderEndOfLife");
            AddFlag("Encoder Temperature", "EncoderTemperature");
            AddFlag("Encoder Programmed", "EncoderProgrammed", null, "EncoderProgrammedVisible");
            AddFlag("Exceeding Max Flow", "ExceedingMaxFlow", null, "ExceedingMaxFlowVisible");
            AddFlag("Pressure", "Pressure", null, "PressureVisible");
            AddFlag(Resources.Programmed, "EndpointProgrammed");
            AddFlag("Mobile Mode", "MobileMode");
            // The property is MeterSizeType here but MeterSizeAndType in the ADE panel; each name
            // must match its own view model.
            AddValue("Meter Size and Type:", "MeterSizeType");
            AddValue("Unit of Measure:", "UnitOfMeasure");
            AddValue("Encoder Protocol:", "EncoderProtocol");
            AddValue("Dials:", "Dials");
            AddValue("Reverse Flow Total:", "ReverseFlowTotal");
        }
    }
}
