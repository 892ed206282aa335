using System;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Status of a CE gas endpoint: its flags, the drive circle, and the button that opens the
    /// drive circle dialog.
    /// </summary>
    public class OrionCeGasStatusPanel : PlainStatusPanel, IOrionCeGasStatusPanel
    {
        public OrionCeGasStatusPanel() : base(typeof(OrionCeGasExtendedStatusViewModel))
        {
            Name = "OrionCeGasStatusPanel";
            AddFlag(Resources.Tamper, "Tamper");
            AddFlag(Resources.Leak, "Leak");
            AddFlag(Resources.No_Usage, "NoUsage");
            AddFlag(Resources.Reverse_Flow, "ReverseFlow");
            AddValue("Drive Circle:", "DriveCircleDescription");
            AddButton("Change Meter Information", null, (sender, e) =>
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
