using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.View;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.CeProgramming
{
    public class CeProgrammingTests
    {
        /// <summary>
        /// IR Programming for a CE gas endpoint, as the page does it: Read falls through the ME
        /// family to CE and asks for the "CE Gas Integral" panel; Program clears the tamper flag
        /// and writes the typed reading (a second read shows it); High Power writes the endpoint's
        /// high power byte; Stop, Pause and Start change its radio mode, read back.
        /// </summary>
        [Fact]
        public void ReadProgramHighPowerStopPauseStartACeEndpoint()
        {
            var state = CeEndpointState.CreateDefault((int)EndpointType.GasIntegral, 70123456, 12345);
            state.Status |= 0x80; // tamper
            var settings = new Settings(new Mediator());
            var endpointSettings = new EndpointUtilitySettings(settings, new GasDriveCircle[0], new TestCircle[0]);
            var panels = new List<string>();
            var view = new FakePage();

            using (var rig = new StandInRig(state))
            using (var page = new OrionIRProgrammingPagePresenter(view, new Mediator(),
                () => { throw new TimeoutException("no ME endpoint here"); },
                () => new OrionCeIRCommunications(rig.CreateLink()),
                () => { throw new TimeoutException("no V5 endpoint here"); },
                () => { throw new TimeoutException("no wM-Bus endpoint here"); },
                name => { panels.Add(name); return new FakeStatusPanel(); },
                endpointSettings, null, null, null))
            {
                view.RaiseRead();
                var data = view.DetailsView.Data;
                Assert.Equal(70123456u, data.SerialNumber);
                Assert.Equal(12345u, data.Reading);
                Assert.Equal("CE Gas Integral", data.EndpointType);
                var status = Assert.IsType<CeGasStatus>(data.Status);
                Assert.True(status.Tamper);
                Assert.Equal(new[] { "CE Gas Integral" }, panels);
                Assert.True(data.HighPowerVisible);
                Assert.False(data.ReadingReadOnly);

                data.Reading = 4321;
                view.DetailsView.Raise("Program");
                Assert.Equal(4321u, state.Reading);
                Assert.Equal(0x02, state.Status);
                Assert.NotSame(data, view.DetailsView.Data);
                Assert.Equal(4321u, view.DetailsView.Data.Reading);
                Assert.False(view.DetailsView.Data.Status.Tamper);

                // The confirmation dialog is closed by a timer running in its modal loop.
                using (var closer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    closer.Tick += (sender, e) =>
                    {
                        foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.DialogResult = DialogResult.OK;
                    };
                    closer.Start();
                    view.DetailsView.Raise("HighPower");
                }
                Assert.Equal(0x23, state.Memory[CeEndpointState.HighPowerAddress]);

                view.DetailsView.Raise("Stop");
                Assert.Equal(0x0F, state.Mode);
                Assert.Equal("Sleep Mode", view.DetailsView.Data.RadioStatus);
                view.DetailsView.Raise("Pause");
                Assert.Equal(0x88, state.Mode);
                view.DetailsView.Raise("Start");
                Assert.Equal(0x00, state.Mode);
                Assert.Equal("Mobile Mode", view.DetailsView.Data.RadioStatus);
            }
        }

        /// <summary>
        /// The CE gas panel's Change Meter Information: the dialog lists the circles that pass
        /// every filter (type, units, dials, resolution, each replaced by key), and its Program
        /// writes the chosen circle's ratio and its rollover divided by the pressure factor, which
        /// the next status read shows; a cancelled dialog writes nothing.
        /// </summary>
        [Fact]
        public void DriveCircleFilterAndProgramming()
        {
            var circles = new[]
            {
                Circle(1, "ft3", 100, 4, 10000, 1, 50),
                Circle(2, "ft3", 100, 5, 100000, 1, 20),
                Circle(3, "m3", 1000, 5, 100000, 2, 5),
                Circle(4, "ft3", 1000, 6, 1000000, 3, 7),
            };
            var state = CeEndpointState.CreateDefault((int)EndpointType.GasIntegral, 70123456, 12345);
            var settings = new EndpointUtilitySettings(new Settings(new Mediator()), circles, new TestCircle[0]);
            var dialog = new FakeDriveCircleDialog();
            var panel = new FakeGasPanel();

            using (var rig = new StandInRig(state))
            {
                var data = new OrionIRData();
                using (var coms = new OrionCeIRCommunications(rig.CreateLink()))
                {
                    OrionCeIRProgrammingPresenter.Read(coms, data);
                }

                using (var presenter = new OrionCeGasStatusPanelPresenter(panel, new Mediator(),
                    () => new DriveCircleSelectionDialogPresenter(dialog, circles),
                    () => new OrionCeIRCommunications(rig.CreateLink()), settings))
                {
                    presenter.Attach(data, new FakePage());

                    dialog.OnDisplay = d =>
                    {
                        Assert.Equal(new[] { 1, 2, 3, 4 }, d.Listed.Select(c => c.ID));
                        d.Filter("units", c => c.IsCubicFoot);
                        d.Filter("dials", c => c.DialsQuantity == 5);
                        Assert.Equal(new[] { 2 }, d.Listed.Select(c => c.ID));
                        d.Filter("dials", c => c.DialsQuantity >= 5);
                        d.Filter("Resolution", c => c.Resolution == 1000);
                        Assert.Equal(new[] { 4 }, d.Listed.Select(c => c.ID));
                        d.Model.GasDriveCircle = d.Listed.Single();
                        d.Model.PressureFactor = 2.0F;
                        d.RaiseSelect();
                    };
                    panel.RaiseChangeMeterInformation();
                    Assert.True(dialog.Accepted);
                    Assert.Equal(circles[3], data.GasDriveCircle);
                    Assert.Equal(2.0F, data.PressureFactor);

                    dialog.OnDisplay = d => { d.Model.GasDriveCircle = circles[0]; };
                    panel.RaiseChangeMeterInformation();
                    Assert.Equal(circles[3], data.GasDriveCircle);
                }

                var again = new OrionIRData();
                using (var coms = new OrionCeIRCommunications(rig.CreateLink()))
                {
                    OrionCeIRProgrammingPresenter.Read(coms, again);
                }
                var status = Assert.IsType<CeGasStatus>(again.Status);
                Assert.Equal(7, status.CounterDenominator);
                Assert.Equal(3, status.CounterNumerator);
                Assert.Equal(500000u, status.Rollover);
            }
        }

        private static GasDriveCircle Circle(int id, string units, double resolution, uint dials, uint rollover, byte counts, byte pulses)
        {
            return new GasDriveCircle
            {
                ID = id, Description = "Circle " + id, Units = units, Resolution = resolution, DialsQuantity = dials,
                Rollover = rollover, IndexIncrementCounts = counts, MeterPulsesPerIndexIncrement = pulses,
            };
        }

        #region Fakes

        private sealed class FakeDriveCircleDialog : FakeView, IDriveCircleSelectionDialog
        {
            public Action<FakeDriveCircleDialog> OnDisplay;
            public DriveCircleSelectionDialogViewModel Model { get; private set; }
            public List<GasDriveCircle> Listed { get; private set; }
            public bool Accepted { get; private set; }
            public object DataContext { set { Model = value as DriveCircleSelectionDialogViewModel; } }
            public object DriveCircleDataSource { set { Listed = ((IEnumerable<GasDriveCircle>)value).ToList(); } }
            public bool Display() { Accepted = false; OnDisplay(this); return Accepted; }
            public void Ok() { Accepted = true; }
            public void Filter(string key, Func<GasDriveCircle, bool> predicate)
            {
                ChangeFilter(this, new EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>>(filters => filters[key] = predicate));
            }
            public void RaiseSelect() { Select(this, EventArgs.Empty); }
            public event EventHandler<EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>>> ChangeFilter;
            public event EventHandler Select;
            public event EventHandler SelectMeterDirection { add { } remove { } }
        }

        private sealed class FakeGasPanel : FakeView, IOrionCeGasStatusPanel
        {
            public object DataContext { set { } }
            public void RaiseChangeMeterInformation() { ChangeMeterInformation(this, EventArgs.Empty); }
            public event EventHandler ChangeMeterInformation;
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

        private sealed class FakePage : FakeView, IOrionIRProgrammingPage, IParentView
        {
            private readonly FakeDetails details = new FakeDetails();
            public object DataContext { set { } }
            public IOrionIRProgrammingDetailsUserControl Details { get { return details; } }
            public IParentView StatusPanelHost { get { return null; } }
            public IParentView AdvancedFunctionsHost { get { return null; } }
            public void Attach(IChildView child) { }
            public event EventHandler Read;
            public void RaiseRead() { Read(this, EventArgs.Empty); }
            public FakeDetails DetailsView { get { return details; } }
        }

        private sealed class FakeDetails : FakeView, IOrionIRProgrammingDetailsUserControl
        {
            private readonly Dictionary<string, EventHandler> handlers = new Dictionary<string, EventHandler>();
            public OrionIRData Data { get; private set; }
            public object DataContext { set { Data = value as OrionIRData; } }
            public void SetReadingInputBackColor(Color color) { }
            public void Raise(string name) { handlers[name](this, EventArgs.Empty); }
            private void On(string name, EventHandler value) { EventHandler h; handlers.TryGetValue(name, out h); handlers[name] = (EventHandler)Delegate.Combine(h, value); }
            private void Off(string name, EventHandler value) { EventHandler h; if (handlers.TryGetValue(name, out h)) handlers[name] = (EventHandler)Delegate.Remove(h, value); }
            public event EventHandler Read { add { On("Read", value); } remove { Off("Read", value); } }
            public event EventHandler Program { add { On("Program", value); } remove { Off("Program", value); } }
            public event EventHandler Start { add { On("Start", value); } remove { Off("Start", value); } }
            public event EventHandler Stop { add { On("Stop", value); } remove { Off("Stop", value); } }
            public event EventHandler Pause { add { On("Pause", value); } remove { Off("Pause", value); } }
            public event EventHandler Listen { add { On("Listen", value); } remove { Off("Listen", value); } }
            public event EventHandler HighPower { add { On("HighPower", value); } remove { Off("HighPower", value); } }
            public event EventHandler ToggleUnit { add { On("ToggleUnit", value); } remove { Off("ToggleUnit", value); } }
            public event EventHandler RawReadingChanged { add { On("RawReadingChanged", value); } remove { Off("RawReadingChanged", value); } }
        }

        private sealed class FakeStatusPanel : IStatusPanelPresenter
        {
            public void Attach(OrionIRData data, IParentView parent) { }
            public void Attach(Status status, IParentView parent) { }
            public void Dispose() { }
        }

        /// <summary>The CE stand-in core on a thread, joined to the program by an in-memory pipe.</summary>
        private sealed class StandInRig : IDisposable
        {
            private readonly CeEndpoint endpoint;
            private readonly BlockingCollection<byte> toEndpoint = new BlockingCollection<byte>();
            private readonly BlockingCollection<byte> fromEndpoint = new BlockingCollection<byte>();
            private readonly Thread thread;

            public StandInRig(CeEndpointState state)
            {
                endpoint = new CeEndpoint(state) { RequireWakeup = true, FrameGap = TimeSpan.FromMilliseconds(20) };
                var stream = new PipeStream(toEndpoint, fromEndpoint);
                thread = new Thread(() => endpoint.Run(stream, stream)) { IsBackground = true };
                thread.Start();
                Link = new PipeLink(fromEndpoint, toEndpoint);
            }

            public PipeLink Link { get; private set; }

            /// <summary>A fresh link per IR session, as the program opens the port per action.</summary>
            public ISuspendedCommunications CreateLink()
            {
                return new PipeLink(fromEndpoint, toEndpoint);
            }

            public void Dispose()
            {
                endpoint.Stop();
                toEndpoint.CompleteAdding();
                thread.Join(2000);
            }
        }

        /// <summary>The program's side: reads time out as a serial port's do; wakes the endpoint before the first write.</summary>
        private sealed class PipeLink : ISuspendedCommunications
        {
            private readonly BlockingCollection<byte> incoming;
            private readonly BlockingCollection<byte> outgoing;
            private readonly object locker = new object();
            private IWakupSender wakeupSender;
            private bool awake;

            public PipeLink(BlockingCollection<byte> incoming, BlockingCollection<byte> outgoing)
            {
                this.incoming = incoming;
                this.outgoing = outgoing;
            }

            public string Address { get { return "pipe"; } }
            public object Locker { get { return locker; } }
            public int WakeupDelay { get; set; }
            public IWakupSender WakeupSender { set { wakeupSender = value; awake = false; } }

            public int ReadByte()
            {
                byte b;
                if (!incoming.TryTake(out b, 1500)) throw new TimeoutException();
                return b;
            }

            public int Read(byte[] buffer, int offset, int count)
            {
                int n = 0;
                byte b;
                if (count == 0) return 0;
                if (!incoming.TryTake(out b, 1500)) throw new TimeoutException();
                buffer[offset + n++] = b;
                while (n < count && incoming.TryTake(out b)) buffer[offset + n++] = b;
                return n;
            }

            public void Write(byte[] buffer)
            {
                if (!awake && wakeupSender != null)
                {
                    awake = true;
                    if (!wakeupSender.Wakeup(this)) throw new ApplicationException("no reply to the wake-up");
                }
                foreach (var b in buffer) outgoing.Add(b);
            }

            public event EventHandler ConnectionClosed { add { } remove { } }
            public event EventHandler<EventArgs<byte[]>> DataReceived { add { } remove { } }

            public void Dispose() { }
        }

        /// <summary>The stand-in's side of the pipe.</summary>
        private sealed class PipeStream : Stream
        {
            private readonly BlockingCollection<byte> incoming;
            private readonly BlockingCollection<byte> outgoing;

            public PipeStream(BlockingCollection<byte> incoming, BlockingCollection<byte> outgoing)
            {
                this.incoming = incoming;
                this.outgoing = outgoing;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int n = 0;
                byte b;
                try { buffer[offset + n++] = incoming.Take(); }
                catch (InvalidOperationException) { return 0; }
                while (n < count && incoming.TryTake(out b)) buffer[offset + n++] = b;
                return n;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                for (int i = 0; i < count; i++) outgoing.Add(buffer[offset + i]);
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }

        #endregion
    }
}
