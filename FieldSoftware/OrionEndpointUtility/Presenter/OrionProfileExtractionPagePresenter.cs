using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// The "Profile Extraction" application. Extract reads the endpoint's consumption profile in
    /// the chosen mode (CE over IR: profile reads; ME over IR or radio: interval history blocks),
    /// shows the endpoint's interval, unit, resolution and status flags and the consumption graph;
    /// Save writes it through LegacyCSVProfileOutputer; Clear empties an ME endpoint's interval
    /// history over IR.
    /// </summary>
    public class OrionProfileExtractionPagePresenter : BasePresenter, IChildPresenter
    {
        /// <summary>
        /// The graph's resolutions (the DateNavigator's period buttons) and the span of readings
        /// each shows: a day by hours, a month by days, a year by months, everything by years.
        /// </summary>
        private static readonly Dictionary<string, string> periodOfResolution = new Dictionary<string, string>
        {
            { "hour", "day" },
            { "day", "month" },
            { "month", "year" },
            { "year", "all" },
        };

        private static readonly Dictionary<string, string> timeFormatOfResolution = new Dictionary<string, string>
        {
            { "hour", "HH:mm" },
            { "day", "MM/dd" },
            { "month", "MMM yyyy" },
            { "year", "yyyy" },
        };

        private IOrionProfileExtractionPage view;
        private Func<IOrionCeIRCommunications> ceCommunications;
        private Func<IOrionMeIRCommunications> meCommunications;
        private Func<IOrionMeRFCommunications> meRFCommunications;
        private EndpointUtilitySettings settings;
        private OrionProfileExtractionPageViewModel model;

        private IList<OrionProfileRead> readings;
        private DataProfileConsumption profile;
        private DateTime capturedOn;
        private string resolution = "hour";

        private readonly object extractLock = new object();
        private volatile bool closed;

        public OrionProfileExtractionPagePresenter(IOrionProfileExtractionPage view,
            Func<IOrionCeIRCommunications> ceCommunications,
            Func<IOrionMeIRCommunications> meCommunications,
            Func<IOrionMeRFCommunications> meRFCommunications,
            EndpointUtilitySettings settings)
        {
            this.view = view;
            this.ceCommunications = ceCommunications;
            this.meCommunications = meCommunications;
            this.meRFCommunications = meRFCommunications;
            this.settings = settings;

            // Where Save writes and the saved files are listed: one folder per serial number.
            this.SaveFolder = new[] { Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ORION", "Profile Data" };

            model = new OrionProfileExtractionPageViewModel();
            model.Synchronizer = view;
            model.Days = 7;
            model.SelectedUnit = "Gallons";
            model.MainPanelVisible = true;
            model.ParametersVisible = true;
            ApplyMode(ProfileExtractionMode.OrionCEIR);
            view.DataContext = model;

            view.ModeChanged += OnModeChanged;
            view.Extract += OnExtract;
            view.Cancel += OnCancel;
            view.Save += OnSave;
            view.ClearData += OnClearData;
            view.SelectedDateChanged += OnSelectedDateChanged;
            view.SelectedPeriodChanged += OnSelectedPeriodChanged;
            view.GraphUnitChanged += OnGraphUnitChanged;
        }

        /// <summary>
        /// The folder (as path fragments) under which each serial number's files are saved.
        /// </summary>
        public string[] SaveFolder { get; set; }

        public OrionProfileExtractionPageViewModel Model
        {
            get { return model; }
        }

        /// <summary>
        /// The consumption read by the last extraction (null before one succeeded).
        /// </summary>
        public DataProfileConsumption Profile
        {
            get { return profile; }
        }

        private void ApplyMode(ProfileExtractionMode mode)
        {
            model.CommunicationMode = mode;
            // The RF mode names the endpoint by the serial number typed in; the IR modes read it.
            model.SerialNumberReadOnly = mode != ProfileExtractionMode.OrionMERF;
            // Only an ME endpoint at the IR head can have its interval history cleared.
            model.ClearDataVisible = mode == ProfileExtractionMode.OrionMEIR;
        }

        private void OnModeChanged(object sender, EventArgs<ProfileExtractionMode> e)
        {
            ApplyMode(e.Value);
        }

        private void OnCancel(object sender, EventArgs e)
        {
            model.Canceled = true;
            model.ProgressText = Resources.Cancel;
        }

        private void OnExtract(object sender, EventArgs e)
        {
            WhileOpen(ExtractProfile);
        }

        /// <summary>
        /// Runs the work of a view event, which comes on a worker thread. When the page is closed
        /// while it runs, its view is gone and the work's last updates of it fail; on a worker
        /// thread that would end the program, so they are dropped then.
        /// </summary>
        private void WhileOpen(Action work)
        {
            try
            {
                work();
            }
            catch (Exception)
            {
                if (!closed)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the profile in the current mode. A Cancel part way (the reads come back null)
        /// and an endpoint with no profile leave the page as it was.
        /// </summary>
        public void ExtractProfile()
        {
            // A second click while an extraction runs is dropped.
            if (!System.Threading.Monitor.TryEnter(extractLock))
            {
                return;
            }

            try
            {
                // The RF mode's serial number is the one typed in.
                var serialNumberText = model.CommunicationMode == ProfileExtractionMode.OrionMERF ? view.SerialNumberText : null;
                model.ActionsEnabled = false;
                model.Canceled = false;
                model.Progress = 0;
                model.ProgressText = Resources.Reading_Data;
                model.ProgressVisible = true;

                var days = model.Days <= 0 ? -1 : model.Days;
                ProfileExtraction result = null;
                switch (model.CommunicationMode)
                {
                    case ProfileExtractionMode.OrionCEIR:
                        result = ExtractCeIR(days);
                        break;
                    case ProfileExtractionMode.OrionMEIR:
                        result = ExtractMeIR(days);
                        break;
                    case ProfileExtractionMode.OrionMERF:
                        result = ExtractMeRF(days, serialNumberText);
                        break;
                }

                if (result != null && result.Unsupported)
                {
                    TextDialog.ShowOn(view, result.Message, Resources.Profile_Data_Warning);
                }
                else if (result != null && result.Reads != null && !model.Canceled)
                {
                    ShowExtraction(result);
                }
            }
            finally
            {
                model.ProgressVisible = false;
                model.ActionsEnabled = true;
                System.Threading.Monitor.Exit(extractLock);
            }
        }

        private ProfileExtraction ExtractCeIR(int days)
        {
            ProfileExtraction result = null;
            ceCommunications.AttemptIRAction(view, (coms, errors) =>
            {
                if (!coms.GetProfilingAbility())
                {
                    result = ProfileExtraction.NotSupported(Resources.CE_endpoint_does_not_appear_to_have_profiling_ability);
                    return;
                }

                var extraction = new ProfileExtraction();
                extraction.Status = coms.GetStatus();
                extraction.SerialNumber = coms.GetSerialNumber(extraction.Status.EndpointType);
                extraction.Interval = coms.GetProfileInterval();
                var reads = coms.GetProfileReads(days, extraction.Interval, (int)coms.GetReadingRollover(), model);
                extraction.Reads = reads == null ? null : reads.ToList();
                result = extraction;
            });
            return result;
        }

        private ProfileExtraction ExtractMeIR(int days)
        {
            ProfileExtraction result = null;
            meCommunications.AttemptIRAction(view, (coms, errors) =>
            {
                var extraction = new ProfileExtraction();
                extraction.SerialNumber = coms.GetSerialNumber(Unit.First);
                extraction.Status = coms.GetExtendedStatus(Unit.First);
                extraction.Interval = coms.GetProfileInterval();
                if (extraction.Interval == 0)
                {
                    result = ProfileExtraction.NotSupported(Resources.Endpoint_doesnt_support_profile_extraction);
                    return;
                }

                var blocks = coms.GetIntervalHistory(Unit.First, days, extraction.Interval, model);
                extraction.Reads = blocks == null ? null : ReadsOf(blocks, extraction.Status);
                result = extraction;
            });
            return result;
        }

        private ProfileExtraction ExtractMeRF(int days, string serialNumberText)
        {
            uint serialNumber;
            if (!uint.TryParse((serialNumberText ?? string.Empty).Trim(), out serialNumber))
            {
                TextDialog.ShowOn(view, Resources.Unable_to_communicate, Resources.Profile_Data_Warning);
                return null;
            }

            IOrionMeRFCommunications coms;
            try
            {
                coms = meRFCommunications();
            }
            catch (Exception)
            {
                TextDialog.ShowOn(view, Resources.Unable_to_open_RF_communications, Resources.Transceiver_Communications_Error);
                return null;
            }

            ProfileExtraction result = null;
            try
            {
                coms.AttemptRFAction(view, (rf, errors) =>
                {
                    // The wait for the status (up to 16 s) and the history read end on Cancel,
                    // which leaves the page as it was.
                    Status status = null;
                    var answered = new System.Threading.ManualResetEvent(false);
                    rf.GetExtendedStatus(serialNumber, value => { status = value; answered.Set(); }, () => answered.Set());
                    while (!answered.WaitOne(100) && !model.Canceled)
                    {
                    }
                    if (model.Canceled)
                    {
                        return;
                    }
                    if (status == null)
                    {
                        errors.Add(Resources.Unable_to_retrieve_extended_status_from_endpoint);
                        return;
                    }

                    var extraction = new ProfileExtraction();
                    extraction.SerialNumber = serialNumber;
                    extraction.Status = status;
                    // The radio gives no profile interval of its own; the one shown (or hourly).
                    extraction.Interval = model.Interval == 0 ? (ushort)60 : model.Interval;
                    var blocks = rf.GetIntervalHistory(serialNumber, days, extraction.Interval, model);
                    if (model.Canceled)
                    {
                        return;
                    }
                    if (blocks == null)
                    {
                        errors.Add(Resources.Unable_to_extract_data_from_endpoint);
                        return;
                    }
                    extraction.Reads = ReadsOf(blocks, status);
                    result = extraction;
                });
            }
            finally
            {
                coms.SafeDispose();
            }
            return result;
        }

        /// <summary>
        /// The readings of the history blocks, formatted (dated and with consumption) newest first.
        /// </summary>
        private static IList<OrionProfileRead> ReadsOf(IEnumerable<HistoryBlock> blocks, Status status)
        {
            return blocks.FormatHistoryBlocks(status).ToList()
                .OrderBy(block => block.BlockNumber)
                .SelectMany(block => block.Reads)
                .ToList();
        }

        private void ShowExtraction(ProfileExtraction result)
        {
            readings = result.Reads;
            capturedOn = DateTime.Now;

            var indicators = result.Status == null ? new List<StatusIndicator>() : result.Status.GetIndicators().ToList();
            model.Status = result.Status;
            model.SerialNumber = result.SerialNumber;
            model.Interval = result.Interval;
            // The type's display name, as the IR Programming page shows it (ToString gives any alias).
            model.EndpointType = result.Status == null ? string.Empty : Orion.Properties.Resources.ResourceManager.GetEnumString(result.Status.EndpointType, Orion.Properties.Resources.Culture);
            model.EndpointTypeVisible = true;
            model.Leak = indicators.Contains(StatusIndicator.Leak);
            model.Tamper = indicators.Contains(StatusIndicator.Tamper) || (result.Status != null && result.Status.Tamper);
            model.ReverseFlow = indicators.Contains(StatusIndicator.ReverseFlow);
            model.Programmed = indicators.Contains(StatusIndicator.Programmed);
            // A reading the endpoint does not hold (all bits set) carries every flag: only held ones count.
            model.DeviceError = readings.Any(item => item.Valid && item.DeviceError);
            model.Unit = Unit.First;
            model.UnitVisible = true;

            var adeStatus = result.Status as ADEExtendedStatus;
            model.ReadResolution = adeStatus != null && adeStatus.Resolution.HasValue ? adeStatus.Resolution.Value.ToString() : "1";

            var valid = readings.Where(item => item.Valid && item.ReadingDate.HasValue).ToList();
            model.Quantity = valid.Count;
            model.OldestReading = valid.Count == 0 ? (DateTime?)null : valid.Min(item => item.ReadingDate.Value).ToLocalTime();
            model.NewestReading = valid.Count == 0 ? (DateTime?)null : valid.Max(item => item.ReadingDate.Value).ToLocalTime();

            // The consumption in time order, in the unit the register counts (Settings' unit).
            profile = new DataProfileConsumption(model.SelectedUnit ?? "Gallons", result.SerialNumber.ToString());
            foreach (var read in valid.OrderBy(item => item.ReadingDate.Value))
            {
                profile.Add(new DataProfileConsumptionEntry(read.ReadingDate.Value.ToLocalTime(), read.Consumption ?? 0));
            }

            model.DetailsVisible = true;
            model.GraphVisible = true;
            model.SelectedDate = model.NewestReading ?? DateTime.Now;
            ShowGraph();
            ShowSavedFiles();
        }

        private void OnSelectedDateChanged(object sender, EventArgs<DateTime> e)
        {
            model.SelectedDate = e.Value;
            ShowGraph();
        }

        private void OnSelectedPeriodChanged(object sender, EventArgs<string> e)
        {
            if (e.Value != null && periodOfResolution.ContainsKey(e.Value))
            {
                resolution = e.Value;
                ShowGraph();
            }
        }

        private void OnGraphUnitChanged(object sender, EventArgs e)
        {
            ShowGraph();
        }

        /// <summary>
        /// The consumption around the selected date at the selected resolution, in the unit the
        /// view asks for.
        /// </summary>
        public ProfileDataGraph CreateGraph()
        {
            if (profile == null)
            {
                return null;
            }

            var unit = string.IsNullOrEmpty(view.GraphUnit) ? profile.Unit : view.GraphUnit;
            var date = model.SelectedDate ?? DateTime.Now;
            var data = profile.GetData(date, periodOfResolution[resolution], resolution, unit);
            var graph = new ProfileDataGraph(data, timeFormatOfResolution[resolution]);
            graph.Title = string.Format("{0} {1}", profile.SerialNumber, date.ToString(resolution == "hour" ? "d" : resolution == "day" ? "MMMM yyyy" : "yyyy"));
            graph.YAxisLabel = string.Format("{0} ({1})", Resources.Consumption, unit);
            graph.XAxisLabel = resolution;
            graph.CurrentlySelected = date;
            model.SelectedDisplayTime = graph.Title;
            return graph;
        }

        private void ShowGraph()
        {
            var graph = CreateGraph();
            if (graph != null)
            {
                view.ShowGraph(graph, resolution);
            }
        }

        private void OnSave(object sender, EventArgs e)
        {
            WhileOpen(() => SaveProfile());
        }

        /// <summary>
        /// Writes the last extraction as "&lt;serial&gt; yyyyMMdd HHmmss.csv" under SaveFolder\serial
        /// in the format the settings choose. Returns the file, or null when nothing was saved.
        /// </summary>
        public FileInfo SaveProfile()
        {
            if (readings == null)
            {
                return null;
            }

            try
            {
                // The extracted endpoint's serial number: in RF mode the box may hold a newer one.
                var outputer = new LegacyCSVProfileOutputer();
                outputer.SerialNumber = profile.SerialNumber;
                outputer.Interval = model.Interval.ToString();
                outputer.Status = model.Status;
                outputer.ReadResolutionCode = model.ReadResolution;
                outputer.ReadResolutionDescription = model.ReadResolution;
                outputer.UserPin = string.Empty;
                outputer.CapturedOn = capturedOn;
                outputer.PressureFactor = model.PressureFactor;
                outputer.Readings = readings;

                var file = outputer.Save(settings.UseOldCsvFormat, SaveFolder.Concat(new[] { outputer.SerialNumber }).ToArray());
                TextDialog.ShowOn(view, string.Format("{0}: {1}", Resources.Your_profile_interval_data_has_been_saved_to_the_file, file.FullName), Resources.Interval_Data_Saved);
                ShowSavedFiles();
                return file;
            }
            catch (Exception exception)
            {
                TextDialog.ShowOn(view, string.Format("{0}: {1}", Resources.An_unexpected_error_was_encountered_saving_your_profile_data, exception.Message), Resources.Exception_Encountered);
                return null;
            }
        }

        /// <summary>
        /// The files saved for the extracted endpoint's serial number, newest first.
        /// </summary>
        public FileTreeViewModel GetSavedFiles()
        {
            if (profile == null)
            {
                return null;
            }

            var serialNumber = profile.SerialNumber;
            var files = new FileTreeViewModel(serialNumber);
            var folder = new DirectoryInfo(Path.Combine(SaveFolder.Concat(new[] { serialNumber }).ToArray()));
            if (folder.Exists)
            {
                foreach (var file in folder.GetFiles(serialNumber + " *.csv").OrderByDescending(item => item.Name))
                {
                    files.AddValue(file, file.LastWriteTime.ToString());
                }
            }
            return files;
        }

        private void ShowSavedFiles()
        {
            var files = GetSavedFiles();
            if (files != null)
            {
                view.ShowSavedFiles(files);
            }
        }

        private void OnClearData(object sender, EventArgs e)
        {
            WhileOpen(ClearIntervalHistory);
        }

        /// <summary>
        /// After the user confirms, clears the ME endpoint's interval history over IR.
        /// </summary>
        public void ClearIntervalHistory()
        {
            if (TextDialog.ShowOn(view, Resources.Clearing_the_interval_data_from_an_endpoint_is_an_ireversible_operation,
                    Resources.Are_You_Sure, TextDialogButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            model.ActionsEnabled = false;
            try
            {
                var response = SetResponse.CommandFailed;
                meCommunications.AttemptIRAction(view, (coms, errors) =>
                {
                    response = coms.ClearIntervalHistory(Unit.First);
                });

                if (response == SetResponse.Ok)
                {
                    TextDialog.ShowOn(view, Resources.Endpoint_profile_data_successfully_cleared, Resources.Profile_Data_Cleared);
                }
                else
                {
                    TextDialog.ShowOn(view, Resources.Unable_to_clear_endpoint_interval_history, Resources.Profile_Data_Warning);
                }
            }
            finally
            {
                model.ActionsEnabled = true;
            }
        }

        public void Attach(IParentView parentView)
        {
            parentView.Attach(view);
        }

        protected override void DisposeManaged()
        {
            // A running extraction stops at its next read.
            closed = true;
            model.Canceled = true;
            if (view != null)
            {
                view.ModeChanged -= OnModeChanged;
                view.Extract -= OnExtract;
                view.Cancel -= OnCancel;
                view.Save -= OnSave;
                view.ClearData -= OnClearData;
                view.SelectedDateChanged -= OnSelectedDateChanged;
                view.SelectedPeriodChanged -= OnSelectedPeriodChanged;
                view.GraphUnitChanged -= OnGraphUnitChanged;
                view.Remove();
                view.SafeDispose();
                view = null;
            }
        }

        /// <summary>
        /// What one extraction read.
        /// </summary>
        private class ProfileExtraction
        {
            public static ProfileExtraction NotSupported(string message)
            {
                return new ProfileExtraction { Unsupported = true, Message = message };
            }

            public bool Unsupported { get; private set; }
            public string Message { get; private set; }
            public uint SerialNumber { get; set; }
            public ushort Interval { get; set; }
            public Status Status { get; set; }
            public IList<OrionProfileRead> Reads { get; set; }
        }
    }
}
