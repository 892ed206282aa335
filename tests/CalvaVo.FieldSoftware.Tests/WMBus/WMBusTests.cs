using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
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

namespace CalvaVo.FieldSoftware.Tests.WMBus
{
    public class WMBusTests
    {
        /// <summary>
        /// IR Programming for a wM-Bus endpoint through the page: Read passes over the ME family
        /// to the wM-Bus one and asks for the panel of "wM-Bus ADE" (SCR) with its low-battery
        /// flag; Program writes the typed reading; Pause and Start change the mode; Stop asks
        /// for confirmation (No leaves the mode, Yes stops) unless the firmware is ACS.
        /// </summary>
        [Fact]
        public void ReadProgramPauseStartStopAWMBusEndpoint()
        {
            var state = WMBusProgram.CreateDefault((int)EndpointType.ADE, 50123456, 12345, false, true);
            var settings = new Settings(new Mediator());
            var endpointSettings = new EndpointUtilitySettings(settings, new GasDriveCircle[0], new TestCircle[0]);
            var panels = new List<string>();
            var view = new FakePage();

            using (var rig = new MeRig(state))
            using (var page = new OrionIRProgrammingPagePresenter(view, new Mediator(),
                () => new OrionMeIRCommunications(rig.CreateLink()),
                () => { throw new TimeoutException("no CE endpoint here"); },
                () => { throw new TimeoutException("no V5 endpoint here"); },
                () => new OrionWMBusIRCommunications(rig.CreateLink()),
                name => { panels.Add(name); return new FakeStatusPanel(); },
                endpointSettings, null, null, null))
            {
                view.RaiseRead();
                var data = view.DetailsView.Data;
                Assert.Equal(50123456u, data.SerialNumber);
                Assert.Equal(12345u, data.Reading);
                Assert.Equal("wM-Bus ADE", data.EndpointType);
                Assert.Equal(new[] { "wM-Bus ADE" }, panels);
                var status = Assert.IsType<SCRWMBusExtendedStatus>(data.Status);
                Assert.True(status.LowBattery);
                Assert.True(data.ActionsEnabled);

                data.Reading = 23456;
                view.DetailsView.Raise("Program");
                Assert.Equal(23456u, state.Units[0].Reading);
                Assert.Equal(23456u, view.DetailsView.Data.Reading);

                view.DetailsView.Raise("Pause");
                Assert.Equal((byte)OperatingMode.WakeOnComsumption, state.OperatingMode);
                view.DetailsView.Raise("Start");
                Assert.Equal((byte)OperatingMode.MobileMode, state.OperatingMode);

                Assert.True(Answer("No", () => view.DetailsView.Raise("Stop")));
                Assert.Equal((byte)OperatingMode.MobileMode, state.OperatingMode);
                Assert.True(Answer("Yes", () => view.DetailsView.Raise("Stop")));
                Assert.Equal((byte)OperatingMode.SleepMode, state.OperatingMode);

                // ACS firmware: Stop with no question.
                view.DetailsView.Raise("Start");
                state.FirmwareVersion = new byte[] { 1, 4, 0, WMBusProgram.Acs };
                view.RaiseRead();
                Assert.Equal(FirmwareType.ACS, view.DetailsView.Data.FirmwareVersion.Type);
                Assert.False(Answer("Yes", () => view.DetailsView.Raise("Stop")));
                Assert.Equal((byte)OperatingMode.SleepMode, state.OperatingMode);
            }
        }

        /// <summary>
        /// The wM-Bus status layout (Status.Parse868): ADE gives the SCR status, ELCD the ELCD
        /// one, with the flags of byte 0, the encoder type, meter, unit, medium and protocol;
        /// Format writes changed flags back over the same bytes; the panel keys are "wM-Bus "
        /// plus the type; a status of another length is refused.
        /// </summary>
        [Fact]
        public void WMBusStatusParsing()
        {
            var wmbus = new FirmwareVersion(new MemoryStream(new byte[] { 1, 4, 0, 2 }));
            var raw = new byte[] { 0xA6, (byte)((int)EndpointType.ADE | (1 << 5)), 0x01, 0x13, 0x08, 0, 0, 0, 0, 0 };
            var scr = Assert.IsType<SCRWMBusExtendedStatus>(Status.Parse868((byte[])raw.Clone()));
            Assert.False(scr.BadEncoder);
            Assert.True(scr.EncoderError);
            Assert.True(scr.Tamper);
            Assert.False(scr.ReverseFlow);
            Assert.False(scr.NoUsage);
            Assert.True(scr.Leak);
            Assert.False(scr.Overflow);
            Assert.True(scr.LowBattery);
            Assert.Equal(WMBusEncoderType.SCR, scr.EncoderType);
            Assert.Equal(MeterSizeAndType.LP, scr.MeterSizeAndType);
            Assert.Equal(WMBusUnitOfMeasure.Volume1l, scr.UnitOfMeasure);
            Assert.Equal(WMBusMedium.Water, scr.Medium);
            Assert.Equal(WMBUsEncoderProtocol.OMS, scr.EncoderProtocol);
            Assert.Equal("wM-Bus ADE", scr.GetEndpointTypeString(wmbus, 50123456));

            scr.Tamper = false;
            scr.Overflow = true;
            var written = scr.ToArray();
            Assert.Equal((byte)0xE2, written[0]);
            Assert.Equal(raw.Skip(1).ToArray(), written.Skip(1).ToArray());

            var elcd = Status.Parse868(new byte[] { 0x80, (byte)EndpointType.ELCD, 0, 0, 0, 0, 0, 0, 0, 0 });
            Assert.True(Assert.IsType<ELCDWMBusExtendedStatus>(elcd).LowBattery);
            Assert.Equal("wM-Bus ELCD", elcd.GetEndpointTypeString(wmbus, 50123456));

            Assert.ThrowsAny<ArgumentException>(() => Status.Parse868(new byte[9]));
        }

        /// <summary>
        /// Runs action, answering a confirmation dialog that appears with the named button;
        /// true when one appeared.
        /// </summary>
        private static bool Answer(string button, Action action)
        {
            var shown = false;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
                    {
                        var dialog = form as TextDialog;
                        if (dialog == null) continue;
                        var match = FindButton(dialog, button);
                        if (match == null) continue;
                        shown = true;
                        match.PerformClick();
                        return;
                    }
                };
                timer.Start();
                action();
                timer.Stop();
            }
            return shown;
        }

        private static System.Windows.Forms.Button FindButton(System.Windows.Forms.Control parent, string text)
        {
            foreach (System.Windows.Forms.Control control in parent.Controls)
            {
                var button = control as System.Windows.Forms.Button;
                if (button != null && button.Text.Replace("&", "") == text) return button;
                var inner = FindButton(control, text);
                if (inner != null) return inner;
            }
            return null;
        }

        #region Rig and fakes

        /// <summary>The ME stand-in core on an in-memory pipe.</summary>
        private sealed class MeRig : IDisposable
        {
            private readonly MeEndpoint endpoint;
            private readonly BlockingCollection<byte> toEndpoint = new BlockingCollection<byte>();
            private readonly BlockingCollection<byte> fromEndpoint = new BlockingCollection<byte>();
            private readonly Thread thread;

            public MeRig(MeEndpointState state)
            {
                endpoint = new MeEndpoint(state) { RequireWakeup = true };
                var stream = new PipeStream(toEndpoint, fromEndpoint);
                thread = new Thread(() => endpoint.Run(stream, stream)) { IsBackground = true };
                thread.Start();
            }

            /// <summary>A fresh IR session, as each CreateIRSerialCommunications is.</summary>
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

        private sealed class FakePage : FakeView, IOrionIRProgrammingPage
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

        #endregion
    }
}
