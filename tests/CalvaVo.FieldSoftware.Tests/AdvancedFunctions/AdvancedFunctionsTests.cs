/*
 * Runs the ME advanced-function presenters (flow-rate study, endpoint time, GPS, Make ADE/ELCD,
 * meter type and units) against an in-process ME endpoint whose MeEndpointState the tests read and
 * change directly. Coms wraps a state in a rig and returns a factory that opens a new IR session
 * on each call; Read does one full read into an OrionIRData, which is then handed to a presenter's
 * Attach. The fake views store each subscribed handler under its event name so a test can raise
 * it, and Dialogs.Answering supplies the message-box answer. The rigs a test creates are disposed
 * when xUnit disposes the test class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.AdvancedFunctions
{
    /// <summary>
    /// The ME advanced functions (flow-rate study, endpoint time, GPS location, Make ADE/ELCD,
    /// meter type and units) through their presenters against the ME endpoint stand-in.
    /// </summary>
    public class AdvancedFunctionsTests : IDisposable
    {
        /// <summary>
        /// Every rig Coms creates, kept so Dispose can close them all after the test.
        /// </summary>
        private readonly List<MeEndpointRig> rigs = new List<MeEndpointRig>();

        public void Dispose()
        {
            foreach (var rig in rigs) rig.Dispose();
        }

        [Fact]
        public void StartGetAndSaveFlowRateStudyOfBothUnits()
        {
            var state = MeEndpointState.CreateDefault((int)EndpointType.DualADE, 40123456, 45678);
            var mediator = new Mediator();
            var view = new FakeAdvancedView();
            var coms = Coms(state);
            using (var presenter = new OrionMeIRProgrammingAdvancedFunctionPresenter(view, coms, () => null, mediator))
            {
                // Attach needs a completed read, because the presenter builds its view model from
                // that data.
                presenter.Attach(Read(coms));

                Dialogs.Answering(() => view.Raise("StartFlowRateStudy"), "OK");
                // Starting the study must write a nonzero start time into the endpoint's
                // FlowStudyStart register.
                Assert.NotEqual(0u, BitConverter.ToUInt32(state.Registers["FlowStudyStart"], 0));

                // An hour and a bit into the study: four 15-minute intervals.
                var start = BitConverter.ToUInt32(state.Registers["FlowStudyStart"], 0) - 3700;
                // Moving the start back 3700 s (61 min 40 s) makes 3700 / 900 = 4.1 elapsed
                // intervals, so the results report 4 whole 15-minute intervals.
                state.Registers["FlowStudyStart"] = BitConverter.GetBytes(start);
                view.Raise("GetFlowRateStudy");

                var first = view.Model.FirstFlowStudyResult;
                var second = view.Model.SecondFlowStudyResult;
                Assert.True(view.Model.FlowRateVisible);
                Assert.True(view.Model.SecondFlowRateVisible);
                Assert.Equal(40123456u, first.SerialNumber);
                Assert.Equal((ushort)4, first.Intervals);
                // DualADE gives two units; the second unit's expected reads (2, 6, 16) are twice
                // the first's (1, 3, 8).
                Assert.Equal(new uint[] { 1, 3, 8 }, new[] { first.MinimumRead, first.MaximumRead, first.TotalRead });
                Assert.Equal(new uint[] { 2, 6, 16 }, new[] { second.MinimumRead, second.MaximumRead, second.TotalRead });
                // The register holds seconds since 2000-01-01, so StartTime must equal that epoch
                // plus the moved-back start.
                Assert.Equal(new DateTime(2000, 1, 1).AddSeconds(start), first.StartTime);
                Assert.True(view.Model.SaveFlowRateStudyEnabled);

                // The save goes to Personal\ORION\RecFlowStudy.xml: Personal is HOME, here a
                // temporary one. Mono reads HOME once per process, so where Personal does not move
                // the file found there (if any) is put back as it was afterwards.
                var home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                // HOME is saved so the finally block can put it back for the rest of the process.
                var oldHome = Environment.GetEnvironmentVariable("HOME");
                Environment.SetEnvironmentVariable("HOME", home);
                var folder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ORION"));
                var file = new FileInfo(Path.Combine(folder.FullName, "RecFlowStudy.xml"));
                // The folder's and the file's prior state are captured so the finally block can
                // restore exactly what was there.
                var folderExisted = folder.Exists;
                var kept = file.Exists ? File.ReadAllBytes(file.FullName) : null;
                try
                {
                    // Counting the existing entries first lets the assertion hold whether or not
                    // the file already existed.
                    var before = kept != null ? System.Xml.Linq.XElement.Load(file.FullName).Elements("FlowRateStudy").Count() : 0;
                    Dialogs.Answering(() => view.Raise("SaveFlowRateStudy"), "OK");
                    file.Refresh();
                    // One FlowRateStudy element is added per unit, hence two for this DualADE
                    // endpoint.
                    Assert.Equal(before + 2, System.Xml.Linq.XElement.Load(file.FullName).Elements("FlowRateStudy").Count());
                    Assert.False(view.Model.SaveFlowRateStudyEnabled);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("HOME", oldHome);
                    // Restores the earlier file contents, or removes the file the save created.
                    if (kept != null) File.WriteAllBytes(file.FullName, kept); else file.Delete();
                    if (!folderExisted && Directory.Exists(folder.FullName)) folder.Delete(true);
                    if (Directory.Exists(home)) Directory.Delete(home, true);
                }
            }
        }

        /// <summary>
        /// The IR reply layout (time, u16 intervals, three u32 reads, little-endian) and the
        /// archive: a new file holds one FlowRateStudy per result given, later ones are appended.
        /// </summary>
        [Fact]
        public void FlowRateStudyParsingAndArchive()
        {
            // Little-endian layout: 10 00 00 00 is 16 s after 2000-01-01, 05 01 is 0x0105
            // intervals, then min 1, max 2 and total 0x12345678.
            var bytes = new byte[] { 0x10, 0, 0, 0, 0x05, 0x01, 1, 0, 0, 0, 2, 0, 0, 0, 0x78, 0x56, 0x34, 0x12 };
            var results = new FlowRateResults(new IRFlowRateResultParser(new MemoryStream(bytes)));
            Assert.Equal(new DateTime(2000, 1, 1, 0, 0, 16), results.StartTime);
            Assert.Equal((ushort)0x105, results.Intervals);
            Assert.Equal(1u, results.MinimumRead);
            Assert.Equal(2u, results.MaximumRead);
            Assert.Equal(0x12345678u, results.TotalRead);

            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml"));
            try
            {
                results.SerialNumber = 7;
                // With no second result, the new file gets exactly one FlowRateStudy.
                file.AppendFile(results, null);
                // FileInfo caches its state, so Refresh makes it reflect the file the first call
                // just created before the second call.
                file.Refresh();
                // Appending with both results adds two more, for 3 in all; studies[2] is the last
                // appended, with FlowTotal in decimal (0x12345678 = 305419896).
                file.AppendFile(results, results);
                var studies = System.Xml.Linq.XElement.Load(file.FullName).Elements("FlowRateStudy").ToList();
                Assert.Equal(3, studies.Count);
                Assert.Equal("305419896", (string)studies[2].Element("FlowTotal"));
            }
            finally
            {
                file.Delete();
            }
        }

        [Fact]
        public void SetTimeToNowAndTheFifteenMinuteWindow()
        {
            var state = MeEndpointState.CreateDefault((int)EndpointType.ADE, 40123456, 45678);
            // Puts the endpoint clock an hour off, so the first read must show it as not
            // synchronized.
            state.ClockOffsetSeconds = -3600;
            var view = new FakeAdvancedView();
            var coms = Coms(state);
            using (var presenter = new OrionMeIRProgrammingAdvancedFunctionPresenter(view, coms, () => null, new Mediator()))
            {
                var data = Read(coms);
                presenter.Attach(data);
                Assert.False(view.Model.EndpointTimeSynchronized);

                view.Raise("SetCurrentTime");
                // SetCurrentTime must both reset the endpoint's clock and update the read data's
                // Time, each within 5 s of now.
                Assert.True(Math.Abs(state.ClockOffsetSeconds) < 5);
                Assert.True(Math.Abs((data.Time - DateTime.UtcNow).TotalSeconds) < 5);
                Assert.True(view.Model.EndpointTimeSynchronized);

                // Within 15 minutes either way counts as synchronized; 16 does not.
                foreach (var minutes in new[] { -14, 14, -16, 16 })
                {
                    // SetupViewModel recomputes the flag from data.Time alone: 14 minutes off
                    // either way counts as synchronized, 16 does not. Exactly 15 is not checked.
                    data.Time = DateTime.UtcNow.AddMinutes(minutes);
                    presenter.SetupViewModel(data);
                    Assert.Equal(Math.Abs(minutes) < 15, view.Model.EndpointTimeSynchronized);
                }
            }
        }

        /// <summary>
        /// OK writes the typed location; an empty or non-numeric field (no value) writes nothing
        /// and keeps the dialog open.
        /// </summary>
        [Fact]
        public void SetGpsLocation()
        {
            var state = MeEndpointState.CreateDefault((int)EndpointType.ADE, 40123456, 45678);
            var dialog = new FakeGpsDialog();
            var coms = Coms(state);
            var position = new GPSCoordinates();
            using (var presenter = new GPSInputDialogPresenter(dialog, coms))
            {
                dialog.OnDisplay = () =>
                {
                    dialog.Model.Latitude = 44.97;
                    // A missing longitude makes the location invalid, so the first OK must neither
                    // close the dialog nor write: the register's first byte stays 0xAA.
                    dialog.Model.Longitude = null;
                    dialog.RaiseOK();
                    Assert.Equal(0, dialog.Closed);
                    Assert.Equal(0xAA, state.Registers["Location"][0]);

                    dialog.Model.Longitude = -93.5;
                    dialog.RaiseOK();
                    // Once both values are present, OK writes the location and closes the dialog
                    // once, so Display returns true.
                    Assert.Equal(1, dialog.Closed);
                };
                Assert.True(presenter.Display(position));
            }

            // Parsing the register's bytes back checks the written value to 6 decimal places; the
            // passed-in position is updated as well.
            var stored = new GPSCoordinates(new MemoryStream(state.Registers["Location"]));
            Assert.Equal(44.97, stored.Latitude.Value, 6);
            Assert.Equal(-93.5, stored.Longitude.Value, 6);
            Assert.Equal(44.97, position.Latitude.Value, 6);
        }

        [Fact]
        public void MakeElcdOnYesOnlyAndMakeAdeBack()
        {
            var state = MeEndpointState.CreateDefault((int)EndpointType.ADE, 40123456, 45678);
            var mediator = new Mediator();
            var published = new List<Status>();
            // Only the number of ExtendedStatusChanged messages matters, so a null is recorded for
            // each one.
            mediator.Subscribe<CalvaVo.FieldSoftware.OrionEndpointUtility.Messages.ExtendedStatusChanged>(m => published.Add(null));
            var view = new FakeAdvancedView();
            var coms = Coms(state);
            using (var presenter = new OrionMeIRProgrammingAdvancedFunctionPresenter(view, coms, () => null, mediator))
            {
                presenter.Attach(Read(coms));
                Assert.True(view.Model.MakeElcdVisible);
                Assert.False(view.Model.MakeAdeVisible);

                // Answering No must leave the unit's type byte (ExtendedStatus[1]) as ADE and
                // publish nothing.
                Dialogs.Answering(() => view.Raise("MakeElcd"), "No");
                Assert.Equal((byte)EndpointType.ADE, state.Units[0].ExtendedStatus[1]);
                Assert.Empty(published);

                Dialogs.Answering(() => view.Raise("MakeElcd"), "Yes");
                Assert.Equal((byte)EndpointType.ELCD, state.Units[0].ExtendedStatus[1]);
                Assert.Single(published);

                // A fresh read is needed for the view to see the ELCD type and offer Make ADE
                // instead.
                presenter.Attach(Read(coms));
                Assert.True(view.Model.MakeAdeVisible);
                Dialogs.Answering(() => view.Raise("MakeAde"), "Yes");
                Assert.Equal((byte)EndpointType.ADE, state.Units[0].ExtendedStatus[1]);
            }
        }

        /// <summary>
        /// The ADE panel's Change Meter Information opens the meter type and units dialog; its
        /// Program writes the choice into the extended status and a second read shows it.
        /// </summary>
        [Fact]
        public void ChangeMeterTypeAndUnitsFromTheAdePanel()
        {
            var state = MeEndpointState.CreateDefault((int)EndpointType.ADE, 40123456, 45678);
            var coms = Coms(state);
            var panel = new FakeAdePanel();
            var dialog = new FakeMeterTypeDialog();
            using (var presenter = new OrionMeAdeStatusPanelPresenter(panel, new Mediator(),
                () => new ChangeMeterTypeAndUnitsDialogPresenter(dialog, coms, () => null)))
            {
                presenter.Attach(Read(coms), new FakePage());
                dialog.OnDisplay = () =>
                {
                    // The default endpoint starts as LP; the test picks DiscModel25 in cubic
                    // meters, then presses Program.
                    Assert.Equal(MeterSizeAndType.LP, dialog.Model.SelectedMeterSizeAndType.Value);
                    dialog.Model.SelectedMeterSizeAndType = dialog.Model.MeterSizeAndTypeDataSource.First(i => i.Value == MeterSizeAndType.DiscModel25);
                    dialog.Model.SelectedUnitOfMeasure = dialog.Model.UnitOfMeasureDataSource.First(i => i.Value == UnitOfMeasure.CubicMeters);
                    dialog.RaiseProgram();
                };
                panel.Raise();
                // Accepted is set only by the presenter calling Ok, which shows the program step
                // completed.
                Assert.True(dialog.Accepted);
                Assert.Equal(dialog.Model.SelectedMeterSizeAndType.DisplayName, panel.Model.MeterSizeAndType);
            }

            // A new read after the presenter is disposed confirms the choice was written to the
            // endpoint, not just shown on the panel.
            var status = (ADEExtendedStatus)Read(coms).Status;
            Assert.Equal(MeterSizeAndType.DiscModel25, status.MeterSizeAndType);
            Assert.Equal(UnitOfMeasure.CubicMeters, status.UnitOfMeasure);
        }

        #region Rig

        /// <summary>The ME stand-in on a rig that lives until the test ends; a fresh IR session per call.</summary>
        private Func<IOrionMeIRCommunications> Coms(MeEndpointState state)
        {
            // The rig outlives each session; each call of the returned factory opens a new link on
            // the same endpoint state.
            var rig = new MeEndpointRig(state);
            rigs.Add(rig);
            return () => new OrionMeIRCommunications(rig.CreateLink());
        }

        private static OrionIRData Read(Func<IOrionMeIRCommunications> coms)
        {
            var data = new OrionIRData();
            // The session is disposed after each read, so every command a test sends runs on its
            // own link.
            using (var c = coms())
            {
                OrionMeIRProgrammingPresenter.Read(c, data);
            }
            return data;
        }

        private sealed class FakeAdvancedView : FakeView, IOrionMeIRProgrammingAdvancedFunctionUserControl
        {
            /// <summary>
            /// Handlers keyed by event name; adding replaces the earlier handler and removing does
            /// nothing, so Raise reaches the last one subscribed.
            /// </summary>
            private readonly Dictionary<string, EventHandler> handlers = new Dictionary<string, EventHandler>();

            public OrionMeIRProgrammingAdvancedFunctionViewModel Model { get; private set; }
            /// <summary>
            /// The as-cast yields null for any other type, and ?? then keeps the last view model
            /// bound.
            /// </summary>
            public object DataContext { set { Model = value as OrionMeIRProgrammingAdvancedFunctionViewModel ?? Model; } }
            public bool Visible { get { return true; } }

            /// <summary>
            /// Raising a name the presenter never subscribed throws KeyNotFoundException.
            /// </summary>
            public void Raise(string name) { handlers[name](this, EventArgs.Empty); }
            private void On(string name, EventHandler value) { handlers[name] = value; }

            public event EventHandler GetFlowRateStudy { add { On("GetFlowRateStudy", value); } remove { } }
            public event EventHandler MakeAde { add { On("MakeAde", value); } remove { } }
            public event EventHandler MakeElcd { add { On("MakeElcd", value); } remove { } }
            public event EventHandler SaveFlowRateStudy { add { On("SaveFlowRateStudy", value); } remove { } }
            public event EventHandler SetCurrentTime { add { On("SetCurrentTime", value); } remove { } }
            public event EventHandler SetGpsLocation { add { On("SetGpsLocation", value); } remove { } }
            public event EventHandler StartFlowRateStudy { add { On("StartFlowRateStudy", value); } remove { } }
        }

        /// <summary>A dialog's view: Display runs OnDisplay; Model is the view model the presenter bound.</summary>
        private abstract class FakeDialog<TModel> where TModel : class
        {
            public TModel Model { get; private set; }
            public Action OnDisplay { get; set; }
            public object DataContext { set { Model = value as TModel ?? Model; } }
            /// <summary>
            /// Runs the action at once on the calling thread, so presenter work marshalled through
            /// Invoke finishes before the test continues.
            /// </summary>
            public void Invoke(Action action) { action(); }
            public void Dispose() { }
        }

        private sealed class FakeGpsDialog : FakeDialog<GPSInputViewModel>, IGPSInputDialog
        {
            public int Closed { get; private set; }
            /// <summary>
            /// OnDisplay drives the dialog while it is shown; the result is true only if the
            /// presenter called Close.
            /// </summary>
            public bool Display() { OnDisplay(); return Closed > 0; }
            public void Close() { Closed++; }
            public void RaiseOK() { OK(this, EventArgs.Empty); }
            public event EventHandler OK;
        }

        private sealed class FakeAdePanel : FakeView, IOrionMeAdeStatusPanel
        {
            public OrionMeAdeExtendedStatusViewModel Model { get; private set; }
            public object DataContext { set { Model = value as OrionMeAdeExtendedStatusViewModel ?? Model; } }
            public void Raise() { ChangeMeterInformation(this, EventArgs.Empty); }
            public event EventHandler ChangeMeterInformation;
        }

        private sealed class FakeMeterTypeDialog : FakeDialog<ChangeMeterTypeAndUnitsViewModel>, IChangeMeterTypeAndUnitsDialog
        {
            public bool Accepted { get; private set; }
            /// <summary>
            /// Display returns true only if Program led the presenter to call Ok.
            /// </summary>
            public bool Display() { OnDisplay(); return Accepted; }
            public void Ok() { Accepted = true; }
            public void RaiseProgram() { Program(this, EventArgs.Empty); }
            public event EventHandler Program;
        }

        #endregion
    }
}
