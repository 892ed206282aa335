/*
 * Lays out the read-only status of an ME ADE endpoint on PlainStatusPanel: eight flags, four
 * values and one button, each tied by property name to OrionMeAdeExtendedStatusViewModel, the type
 * handed to the base.
 */
using System;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Status of an ME ADE (encoder) endpoint.
    /// </summary>
    public class OrionMeAdeStatusPanel : PlainStatusPanel, IOrionMeAdeStatusPanel
    {
        public OrionMeAdeStatusPanel() : base(typeof(OrionMeAdeExtendedStatusViewModel))
        {
            Name = "OrionMeAdeStatusPanel";
            AddFlag(Resources.Tamper, "Tamper");
            AddFlag(Resources.Reverse_Flow, "ReverseFlow");
            AddFlag(Resources.Leak, "Leak");
            AddFlag(Resources.No_Usage, "NoUsage");
            AddFlag(Resources.Low_Battery, "LowBattery");
            AddFlag(Resources.Encoder_Error, "EncoderError");
            AddFlag(Resources.Programmed, "EndpointProgrammed");
            AddFlag("Mobile Mode", "MobileMode");
            AddValue("Meter Size and Type:", "MeterSizeAndType");
            AddValue("Unit of Measure:", "UnitOfMeasure");
            AddValue("Encoder Protocol:", "EncoderProtocol");
            AddValue("Dials:", "Dials");
            // Unlike the CE gas panel, which passes null, this button names ActionsVisible as its
            // second argument. The handler is copied to a local before the null test, so an
            // unsubscribe between test and call cannot leave a null to invoke.
            AddButton("Change Meter Information", "ActionsVisible", (sender, e) =>
            {
                var handler = ChangeMeterInformation;
                if (handler != null)
                {
                    handler(this, e);
                }
            });
        }

        public event EventHandler ChangeMeterInformation;
    }
}
