/*
 * Builds the status panel for an ME RTR endpoint. It passes the extended status view-model type to
 * the base panel. It then registers seven flags, two labelled values and one button with the base
 * panel in a fixed order.
 */
using System;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Status of an ME RTR endpoint.
    /// </summary>
    public class OrionMeRtrStatusPanel : PlainStatusPanel, IOrionMeRtrStatusPanel
    {
        public OrionMeRtrStatusPanel() : base(typeof(OrionMeRtrExtendedStatusViewModel))
        {
            Name = "OrionMeRtrStatusPanel";
            AddFlag(Resources.Tamper, "Tamper");
            AddFlag(Resources.Leak, "Leak");
            AddFlag(Resources.No_Usage, "NoUsage");
            AddFlag(Resources.Low_Battery, "LowBattery");
            AddFlag(Resources.Index_Changed, "IndexChanged");
            AddFlag(Resources.Programmed, "EndpointProgrammed");
            AddFlag("Mobile Mode", "MobileMode");
            AddValue("Meter Size and Type:", "MeterSizeType");
            AddValue("Unit of Measure:", "UnitOfMeasure");
            AddButton("Change Meter Information", "ActionsVisible", (sender, e) =>
            {
                // The handler is copied to a local first, so an unsubscribe between the null check
                // and the call cannot leave a null delegate to invoke.
                var handler = ChangeMeterInformation;
                if (handler != null)
                {
                    // The panel, not the inner button, is passed as sender, so subscribers see the
                    // panel raising ChangeMeterInformation.
                    handler(this, e);
                }
            });
        }

        public event EventHandler ChangeMeterInformation;
    }
}
