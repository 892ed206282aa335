namespace CalvaVo.FieldSoftware.View
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Gas extended status: the status values, the filter and the meter direction.
    /// </summary>
    public class GasExtendedStatusControl : PropertyGridStatusControl, IGasExtendedStatusControl
    {
        private const string changeFilterKey = "GasExtendedStatusControl.ChangeFilter";
        private const string selectMeterDirectionKey = "GasExtendedStatusControl.SelectMeterDirection";

        public GasExtendedStatusControl()
        {
            AddButton("Change Filter", changeFilterKey);
            AddButton("Select Meter Direction", selectMeterDirectionKey);
        }

        /// <summary>
        /// The drive circles are chosen in the presenter's dialog; this panel only keeps them.
        /// </summary>
        public object GasDriveCircleDataSource { private get; set; }

        public event EventHandler ChangeFilter
        {
            add { Events.AddHandler(changeFilterKey, value); }
            remove { Events.RemoveHandler(changeFilterKey, value); }
        }

        public event EventHandler SelectMeterDirection
        {
            add { Events.AddHandler(selectMeterDirectionKey, value); }
            remove { Events.RemoveHandler(selectMeterDirectionKey, value); }
        }
    }
}
