using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.View;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.AdvancedFunctions
{
    /// <summary>
    /// The ME advanced functions (flow-rate study, endpoint time, GPS location, Make ADE/ELCD,
    /// meter type and units) through their presenters against the ME endpoint stand-in.
    /// </summary>
    public class AdvancedFunctionsTests
    {
        [Fact]
        public void StartGetAndSaveFlowRateStudyOfBothUnits()
        {
            var state = MeEndpointState.CreateDefault((int)EndpointType.DualADE, 40123456, 45678);
            var mediator = new Mediator();
            var view = new FakeAdvancedView();
            var coms = Coms(state);
            using (var presenter = new OrionMeIRProgrammingAdvancedFunctionPresenter(view, coms, () => null, mediator))
            {
                presenter.Attach(Read(coms));

                Answering("OK", () => view.Raise("StartFlowRateStudy"));
                Assert.NotEqual(0u, BitConverter.ToUInt32(state.Registers["FlowStudyStart"], 0));

                // An hour and a bit into the study: four 15-minute intervals.
                var start = BitConverter.ToUInt32(state.Registers["FlowStudyStart"], 0) - 3700;
                state.Registers["FlowStudyStart"] = BitConverter.GetBytes(start);
                view.Raise("GetFlowRateStudy");

                var first = view.Model.FirstFlowStudyResult;
                var second = view.Model.SecondFlowStudyResult;
                Assert.True(view.Model.FlowRateVisible);
                Assert.True(view.Model.SecondFlowRateVisible);
                Assert.Equal(40123456u, first.SerialNumber);
                Assert.Equal((ushort)4, first.Intervals);
                Assert.Equal(new uint[] { 1, 3, 8 }, new[] { first.MinimumRead, first.MaximumRead, first.TotalRead });
                Assert.Equal(new uint[] { 2, 6, 16 }, new[] { second.MinimumRead, second.MaximumRead, second.TotalRead });
                Assert.Equal(new DateTime(2000, 1, 1).AddSeconds(start), first.StartTime);
                Assert.True(view.Model.SaveFlowRateStudyEnabled);

                // The save goes to Personal\ORION\RecFlowStudy.xml: Personal is HOME, here a
                // temporary one. Mono reads HOME once per process, so where Personal does not move
                // the file found there (if any) is put back as it was afterwards.
                var home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                var oldHome = Environment.GetEnvironmentVariable("HOME");
                Environment.SetEnvironmentVariable("HOME", home);
                var folder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ORION"));
                var file = new FileInfo(Path.Combine(folder.FullName, "RecFlowStudy.xml"));
                var folderExisted = folder.Exists;
                var kept = file.Exists ? File.ReadAllBytes(file.FullName) : null;
                try
                {
                    var before = kept != null ? System.Xml.Linq.XElement.Load(file.FullName).Elements("FlowRateStudy").Count() : 0;
                    Answering("OK", () => view.Raise("SaveFlowRateStudy"));
                    file.Refresh();
                    Assert.Equal(before + 2, System.Xml.Linq.XElement.Load(file.FullName).Elements("FlowRateStudy").Count());
                    Assert.False(view.Model.SaveFlowRateStudyEnabled);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("HOME", oldHome);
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
                file.AppendFile(results, null);
                file.Refresh();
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
            state.ClockOffsetSeconds = -3600;
            var view = new FakeAdvancedView();
            var coms = Coms(state);
            using (var presenter = new OrionMeIRProgrammingAdvancedFunctionPresenter(view, coms, () => null, new Mediator()))
            {
                var data = Read(coms);
                presenter.Attach(data);
                Assert.False(view.Model.EndpointTimeSynchronized);

                view.Raise("SetCurrentTime");
                Assert.True(Math.Abs(state.ClockOffsetSeconds) < 5);
                Assert.True(Math.Abs((data.Time - DateTime.UtcNow).TotalSeconds) < 5);
                Assert.True(view.Model.EndpointTimeSynchronized);

                // Within 15 minutes either way counts as synchronized; 16 does not.
                foreach (var minutes in new[] { -14, 14, -16, 16 })
                {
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
                    dialog.Model.Longitude = null;
                    dialog.RaiseOK();
                    Assert.Equal(0, dialog.Closed);
                    Assert.Equal(0xAA, state.Registers["Location"][0]);

                    dialog.Model.Longitude = -93.5;
                    dialog.RaiseOK();
                    Assert.Equal(1, dialog.Closed);
                };
                Assert.True(presenter.Display(position));
            }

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
            mediator.Subscribe<CalvaVo.FieldSoftware.OrionEndpointUtility.Messages.ExtendedStatusChanged>(m => published.Add(null));
            var view = new FakeAdvancedView();
            var coms = Coms(state);
            using (var presenter = new OrionMeIRProgrammingAdvancedFunctionPresenter(view, coms, () => null, mediator))
            {
                presenter.Attach(Read(coms));
                Assert.True(view.Model.MakeElcdVisible);
                Assert.False(view.Model.MakeAdeVisible);

                Answering("No", () => view.Raise("MakeElcd"));
                Assert.Equal((byte)EndpointType.ADE, state.Units[0].ExtendedStatus[1]);
                Assert.Empty(published);

                Answering("Yes", () => view.Raise("MakeElcd"));
                Assert.Equal((byte)EndpointType.ELCD, state.Units[0].ExtendedStatus[1]);
                Assert.Single(published);

                presenter.Attach(Read(coms));
                Assert.True(view.Model.MakeAdeVisible);
                Answering("Yes", () => view.Raise("MakeAde"));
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
                    Assert.Equal(MeterSizeAndType.LP, dialog.Model.SelectedMeterSizeAndType.Value);
                    dialog.Model.SelectedMeterSizeAndType = dialog.Model.MeterSizeAndTypeDataSource.First(i => i.Value == MeterSizeAndType.DiscModel25);
                    dialog.Model.SelectedUnitOfMeasure = dialog.Model.UnitOfMeasureDataSource.First(i => i.Value == UnitOfMeasure.CubicMeters);
                    dialog.RaiseProgram();
                };
                panel.Raise();
                Assert.True(dialog.Accepted);
                Assert.Equal(dialog.Model.SelectedMeterSizeAndType.DisplayName, panel.Model.MeterSizeAndType);
            }

            var status = (ADEExtendedStatus)Read(coms).Status;
            Assert.Equal(MeterSizeAndType.DiscModel25, status.MeterSizeAndType);
            Assert.Equal(UnitOfMeasure.CubicMeters, status.UnitOfMeasure);
        }

        #region Rig

        private static Func<IOrionMeIRCommunications> Coms(MeEndpointState state)
        {
            var endpoint = new MeEndpoint(state);
            return () => new OrionMeIRCommunications(new ProcessLink(endpoint));
        }

        private static OrionIRData Read(Func<IOrionMeIRCommunications> coms)
        {
            var data = new OrionIRData();
            using (var c = coms())
            {
                OrionMeIRProgrammingPresenter.Read(c, data);
            }
            return data;
        }

        /// <summary>
        /// Runs action; each TextDialog it shows is answered with the button of that text.
        /// </summary>
        private static void Answering(string button, Action action)
        {
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (var dialog in Application.OpenForms.OfType<TextDialog>().ToList())
                    {
                        var target = Find(dialog).FirstOrDefault(b => b.Text == button);
                        if (target != null)
                        {
                            target.PerformClick();
                        }
                    }
                };
                timer.Start();
                action();
            }
        }

        private static IEnumerable<Button> Find(Control control)
        {
            foreach (Control child in control.Controls)
            {
                var button = child as Button;
                if (button != null) yield return button;
                foreach (var inner in Find(child)) yield return inner;
            }
        }

        /// <summary>The program's side of the IR head, answered in-process by the stand-in's core.</summary>
        private sealed class ProcessLink : ISuspendedCommunications
        {
            private readonly MeEndpoint endpoint;
            private readonly BlockingCollection<byte> incoming = new BlockingCollection<byte>();
            private readonly object locker = new object();

            public ProcessLink(MeEndpoint endpoint)
            {
                this.endpoint = endpoint;
            }

            public string Address { get { return "process"; } }
            public object Locker { get { return locker; } }
            public int WakeupDelay { get; set; }
            public IWakupSender WakeupSender { set { } }

            public int ReadByte()
            {
                byte b;
                if (!incoming.TryTake(out b, 1000)) throw new TimeoutException();
                return b;
            }

            public int Read(byte[] buffer, int offset, int count)
            {
                int n = 0;
                byte b;
                if (count == 0) return 0;
                if (!incoming.TryTake(out b, 1000)) throw new TimeoutException();
                buffer[offset + n++] = b;
                while (n < count && incoming.TryTake(out b)) buffer[offset + n++] = b;
                return n;
            }

            public void Write(byte[] buffer)
            {
                int i = Array.IndexOf(buffer, (byte)0xB4);
                if (i < 0)
                {
                    if (buffer.Length > 0 && buffer[buffer.Length - 1] == 0x95) Reply(MeIRFrame.BuildReply(0, new byte[0]));
                    return;
                }
                var body = buffer.Skip(i + 3).Take(buffer[i + 1] - 2).ToArray();
                var reply = endpoint.Process(buffer[i + 2], body);
                if (reply != null) Reply(MeIRFrame.BuildReply(buffer[i + 2], reply));
            }

            private void Reply(byte[] bytes)
            {
                foreach (var b in bytes) incoming.Add(b);
            }

            public event EventHandler ConnectionClosed { add { } remove { } }
            public event EventHandler<EventArgs<byte[]>> DataReceived { add { } remove { } }

            public void Dispose() { }
        }

        private class FakeView : IChildView
        {
            public void Invoke(Action action) { action(); }
            public void Add(IList controls) { }
            public void Remove() { }
            public void Dispose() { }
            public void AddKeyHandler(KeyHandlerType type, Func<bool> action, int keyCount, params char[] keysPressed) { }
            public void AddKeyHandler(KeyHandlerType type, Func<bool> action, params char[] keysPressed) { }
            public void AddKeyHandler(KeyHandlerType type, Action action, int keyCount, params char[] keysPressed) { }
            public void AddKeyHandler(KeyHandlerType type, Action action, params char[] keysPressed) { }
            public void ChangeCulture(CultureInfo culture) { }
        }

        private sealed class FakeAdvancedView : FakeView, IOrionMeIRProgrammingAdvancedFunctionUserControl
        {
            private readonly Dictionary<string, EventHandler> handlers = new Dictionary<string, EventHandler>();

            public OrionMeIRProgrammingAdvancedFunctionViewModel Model { get; private set; }
            public object DataContext { set { Model = value as OrionMeIRProgrammingAdvancedFunctionViewModel ?? Model; } }
            public bool Visible { get { return true; } }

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

        private sealed class FakeGpsDialog : IGPSInputDialog
        {
            public GPSInputViewModel Model { get; private set; }
            public Action OnDisplay { get; set; }
            public int Closed { get; private set; }
            public object DataContext { set { Model = value as GPSInputViewModel ?? Model; } }
            public void Invoke(Action action) { action(); }
            public bool Display() { OnDisplay(); return Closed > 0; }
            public void Close() { Closed++; }
            public void RaiseOK() { OK(this, EventArgs.Empty); }
            public event EventHandler OK;
            public void Dispose() { }
        }

        private sealed class FakeAdePanel : FakeView, IOrionMeAdeStatusPanel
        {
            public OrionMeAdeExtendedStatusViewModel Model { get; private set; }
            public object DataContext { set { Model = value as OrionMeAdeExtendedStatusViewModel ?? Model; } }
            public void Raise() { ChangeMeterInformation(this, EventArgs.Empty); }
            public event EventHandler ChangeMeterInformation;
        }

        private sealed class FakeMeterTypeDialog : IChangeMeterTypeAndUnitsDialog
        {
            public ChangeMeterTypeAndUnitsViewModel Model { get; private set; }
            public Action OnDisplay { get; set; }
            public bool Accepted { get; private set; }
            public object DataContext { set { Model = value as ChangeMeterTypeAndUnitsViewModel ?? Model; } }
            public void Invoke(Action action) { action(); }
            public bool Display() { OnDisplay(); return Accepted; }
            public void Ok() { Accepted = true; }
            public void RaiseProgram() { Program(this, EventArgs.Empty); }
            public event EventHandler Program;
            public void Dispose() { }
        }

        #endregion
    }
}
