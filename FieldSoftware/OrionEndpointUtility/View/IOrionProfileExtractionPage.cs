using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The Profile Extraction application's page: the mode, the serial number and days to read,
    /// Extract with its progress and Cancel, the endpoint's interval, unit, resolution and status
    /// flags, the consumption graph with its date navigator, Save, Clear and the saved files.
    /// </summary>
    public interface IOrionProfileExtractionPage : IChildView, ISynchronizer
    {
        object DataContext { set; }

        /// <summary>
        /// The serial number typed in (the RF mode reads the endpoint it names).
        /// </summary>
        string SerialNumberText { get; }

        /// <summary>
        /// The unit the graph shows (a DataProfileConsumption unit name).
        /// </summary>
        string GraphUnit { get; }

        void ShowGraph(ProfileDataGraph graph, string period);

        void ShowSavedFiles(FileTreeViewModel files);

        event EventHandler<EventArgs<ProfileExtractionMode>> ModeChanged;
        event EventHandler Extract;
        event EventHandler Cancel;
        event EventHandler Save;
        event EventHandler ClearData;
        event EventHandler<EventArgs<DateTime>> SelectedDateChanged;
        event EventHandler<EventArgs<string>> SelectedPeriodChanged;
        event EventHandler GraphUnitChanged;
    }
}
