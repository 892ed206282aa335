/*
 * Builds the wM-Bus SCR status layout on PlainStatusPanel: eight flag boxes in two columns, then
 * five value rows, then a button, each bound by property name to
 * OrionwMBusSCRExtendedStatusViewModel.
 */
using System;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Status of a wM-Bus SCR (encoder) endpoint.
    /// </summary>
    public class OrionwMBusSCRStatusPanel : PlainStatusPanel, IOrionwMBusSCRStatusPanel
    {
        public OrionwMBusSCRStatusPanel() : base(typeof(OrionwMBusSCRExtendedStatusViewModel))
        {
            Name = "OrionwMBusSCRStatusPanel";
            AddFlag(Resources.Tamper, "Tamper");
            AddFlag(Resources.Reverse_Flow, "ReverseFlow");
            AddFlag(Resources.Leak, "Leak");
            AddFlag(Resources.No_Usage, "NoUsage");
            AddFlag(Resources.Low_Battery, "LowBattery");
            AddFlag(Resources.Encoder_Error, "EncoderError");
            // Unlike the flags above, these two captions are literal text rather than Resources
            // entries.
            AddFlag("Bad Encoder", "BadEncoder");
            AddFlag("Broken Pipe", "BrokenPipe");
            // Values come after all the flags because AddFlag sets the top of the value rows from
            // the flag count.
            AddValue("Meter Size and Type:", "MeterSizeAndType");
            AddValue("Unit of Measure:", "UnitOfMeasure");
            AddValue("Encoder Type:", "EncoderType");
            AddValue("Encoder Protocol:", "EncoderProtocol");
            AddValue("Medium:", "Medium");
            // Shown only while ActionsVisible is true; a click re-raises ChangeMeterInformation
            // with the panel as sender.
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
