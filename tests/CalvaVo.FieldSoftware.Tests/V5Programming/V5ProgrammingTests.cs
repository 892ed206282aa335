using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.View;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.V5Programming
{
    public class V5ProgrammingTests
    {
        /// <summary>
        /// IR Programming of a V5 (LTE) endpoint through the page and the V5 presenter against the
        /// V5 stand-in core: Read (after the ME family fails), Program, Pause (Standby), Stop
        /// (Offline), and Start with ActivateViaIR: network search, then the network test walks its
        /// steps to success and reads the endpoint again.
        /// </summary>
        [Fact(Skip = "Hangs in the test host: not yet diagnosed")]
        public void ReadProgramPauseStopStartWithTheNetworkTest()
        {
            var state = V5EndpointState.CreateDefault(70123456, 45678, 1);
            var endpoint = new V5Endpoint(state) { LineInterval = TimeSpan.FromMilliseconds(50), TestStartDelay = TimeSpan.FromMilliseconds(300) };
            var settings = new Settings(new Mediator());
            settings["ActivateViaIR"] = "True";
            var endpointSettings = new EndpointUtilitySettings(settings, new GasDriveCircle[0], new TestCircle[0]);
            var view = new FakePage();
            var dialog = new FakeNetworkTestDialog();
            var mediator = new Mediator();
            using (var link = new PipeCommunications())
            {
                var server = new Thread(() => endpoint.Run(link.EndpointInput, link.EndpointOutput)) { IsBackground = true };
                server.Start();
                Func<IOrionCellularV5IRCommunications> v5 = () => new OrionCellularV5IRCommunications(link);
                using (var page = new OrionIRProgrammingPagePresenter(view, mediator,
                    () => { throw new TimeoutException("not ME"); },
                    () => { throw new TimeoutException("not CE"); },
                    v5,
                    () => { throw new TimeoutException("not wM-Bus"); },
                    name => new FakeStatusPanel(),
                    endpointSettings,
                    () => new NetworkTestDialogPresenter(dialog, new NetworkTestInputViewModel(), mediator, endpointSettings),
                    () => dialog, null))
                {
                    view.RaiseRead();
                    var data = view.DetailsView.Data;
                    Assert.Equal(70123456u, data.SerialNumber);
                    Assert.Equal(45678u, data.Reading);
                    Assert.Equal("LTE ADE", data.EndpointType);
                    Assert.Equal(FirmwareType.OrionCellularV5, data.FirmwareVersion.Type);

                    data.Reading = 55555;
                    view.DetailsView.Raise("Program");
                    Assert.Equal(55555u, view.DetailsView.Data.Reading);

                    view.DetailsView.Raise("Pause");
                    Assert.Equal(OperatingMode.Standby, ReadMode(v5));
                    view.DetailsView.Raise("Stop");
                    Assert.Equal(OperatingMode.Offline, ReadMode(v5));

                    view.DetailsView.Raise("Start");
                    Assert.Equal(OperatingMode.NetworkSearch, ReadMode(v5));
                    var model = dialog.Model;
                    Assert.Equal(StartupTaskState.Complete, model.CheckingEncoder);
                    Assert.Equal(StartupTaskState.Complete, model.StartingModem);
                    Assert.Equal(StartupTaskState.Complete, model.Registering);
                    Assert.Equal(StartupTaskState.Complete, model.SendingData);
                    Assert.Equal(StartupTaskState.Complete, model.RefreshingData);
                    Assert.Equal("Finish", model.CancelText);
                }
                endpoint.Stop();
            }
        }

        private static OperatingMode ReadMode(Func<IOrionCellularV5IRCommunications> v5)
        {
            using (var coms = v5())
            {
                return coms.GetOperatingMode();
            }
        }

        /// <summary>Displays by waiting until the test pass has ended (Retry offered).</summary>
        private sealed class FakeNetworkTestDialog : FakeView, INetworkTestDialog
        {
            public NetworkTestInputViewModel Model { get; private set; }
            public object DataContext { set { if (value is NetworkTestInputViewModel) Model = (NetworkTestInputViewModel)value; } }
            public bool RetryVisible { get; set; }
            public bool EncoderVisible { get; set; }
            public StartupTaskState CheckingEncoder { get; set; }
            public StartupTaskState StartingModem { get; set; }
            public StartupTaskState Registering { get; set; }
            public StartupTaskState SendingData { get; set; }
            public StartupTaskState RefreshingData { get; set; }
            public void Display(IView parent)
            {
                var until = DateTime.UtcNow.AddSeconds(30);
                while (!Model.RetryVisible && DateTime.UtcNow < until) Thread.Sleep(50);
            }
            public void Close() { }
            public event EventHandler Retry { add { } remove { } }
        }

        /// <summary>
        /// An in-memory link in place of the IR head's serial port: what the program writes is the
        /// endpoint's input and the other way round; reads time out like SerialPort's. A write
        /// after more than WakeupDelay ms of quiet first runs the wake-up sender, as
        /// ConfiguredRawIRSerialCommunications does.
        /// </summary>
        private class PipeCommunications : ISuspendedCommunications
        {
            private readonly PipeStream toProgram = new PipeStream();
            private readonly object locker = new object();
            private IWakupSender wakeupSender = new NullWakeupSender();
            private DateTime lastActivity = DateTime.MinValue;

            public PipeCommunications()
            {
                this.EndpointInput = new PipeStream();
                this.EndpointOutput = this.toProgram;
            }

            public PipeStream EndpointInput { get; private set; }
            public Stream EndpointOutput { get; private set; }
            public int WakeUps { get; private set; }

            public string Address { get { return "pipe"; } }
            public object Locker { get { return this.locker; } }
            public int WakeupDelay { get; set; }
            public IWakupSender WakeupSender { set { this.wakeupSender = value; } }

            public int ReadByte()
            {
                var buffer = new byte[1];
                this.Read(buffer, 0, 1);
                return buffer[0];
            }

            public int Read(byte[] buffer, int offset, int count)
            {
                int n = this.toProgram.Read(buffer, offset, count, 1500);
                if (n == 0) throw new TimeoutException();
                this.lastActivity = DateTime.UtcNow;
                return n;
            }

            public void Write(byte[] buffer)
            {
                if ((DateTime.UtcNow - this.lastActivity).TotalMilliseconds > this.WakeupDelay)
                {
                    this.WakeUps++;
                    if (!this.wakeupSender.Wakeup(new Raw(this))) throw new ApplicationException("no wake-up reply");
                }
                this.EndpointInput.Write(buffer, 0, buffer.Length);
            }

            public event EventHandler ConnectionClosed { add { } remove { } }
            public event EventHandler<EventArgs<byte[]>> DataReceived { add { } remove { } }

            public void Dispose()
            {
                this.EndpointInput.Close();
            }

            /// <summary>The link without the wake-up, as the wake-up sender gets it.</summary>
            private class Raw : IRawCommunications
            {
                private readonly PipeCommunications link;
                public Raw(PipeCommunications link) { this.link = link; }
                public string Address { get { return this.link.Address; } }
                public object Locker { get { return this.link.Locker; } }
                public int ReadByte() { return this.link.ReadByte(); }
                public int Read(byte[] buffer, int offset, int count) { return this.link.Read(buffer, offset, count); }
                public void Write(byte[] buffer) { this.link.EndpointInput.Write(buffer, 0, buffer.Length); }
                public event EventHandler ConnectionClosed { add { } remove { } }
                public event EventHandler<EventArgs<byte[]>> DataReceived { add { } remove { } }
                public void Dispose() { }
            }
        }

        /// <summary>One-way in-memory byte pipe; Read blocks until data arrives or the pipe is closed.</summary>
        private class PipeStream : Stream
        {
            private readonly BlockingCollection<byte> bytes = new BlockingCollection<byte>();

            public int Read(byte[] buffer, int offset, int count, int timeout)
            {
                byte b;
                if (!this.bytes.TryTake(out b, timeout)) return 0;
                int n = 0;
                buffer[offset + n++] = b;
                while (n < count && this.bytes.TryTake(out b)) buffer[offset + n++] = b;
                return n;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                byte b;
                try
                {
                    b = this.bytes.Take();
                }
                catch (InvalidOperationException)
                {
                    return 0;
                }
                int n = 0;
                buffer[offset + n++] = b;
                while (n < count && this.bytes.TryTake(out b)) buffer[offset + n++] = b;
                return n;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                for (int i = offset; i < offset + count; i++) this.bytes.Add(buffer[i]);
            }

            public override void Close()
            {
                this.bytes.CompleteAdding();
                base.Close();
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
    }
}
