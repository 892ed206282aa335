using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The module's "Basic Settings" pane: the switches of EndpointUtilitySettings.
    /// </summary>
    public interface IBasicSettingsPane : IChildView
    {
        bool AddHeader { get; set; }

        bool UseOldCsvFormat { get; set; }

        bool ActivateViaIR { get; set; }

        event EventHandler SettingsChanged;
    }
}
