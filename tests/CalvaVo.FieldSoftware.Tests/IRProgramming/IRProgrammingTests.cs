using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Orion.MeIRCommands;
using CalvaVo.FieldSoftware.OrionEndpointUtility;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.IRProgramming
{
    public class IRProgrammingTests
    {
        /// <summary>
        /// IR Programming for an ME endpoint, as the page does it: Read finds the ME family and
        /// the RTR status panel, Program writes the typed reading (a second read shows it), Pause
        /// and Start change the endpoint's mode, and each action adds a row to QK_Log.csv.
        /// </summary>
        [Fact]
        public void ReadProgramPauseStartAnMeEndpoint()
        {
            var log = Path.Combine(Directory.GetCurrentDirectory(), "Log Files", "QK_Log.csv");
            if (File.Exists(log)) File.Delete(log);

            var state = MeEndpointState.CreateDefault((int)EndpointType.RTR, 40123456, 45678);
            var settings = new Settings(new Mediator());
            settings["UseIRProgrammingFileHeader"] = "True";
            var endpointSettings = new EndpointUtilitySettings(settings, new GasDriveCircle[0], new TestCircle[0]);
            var panels = new List<string>();
            var view = new FakePage();

            using (var rig = new MeEndpointRig(state))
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
                Assert.Equal(40123456u, data.SerialNumber);
                Assert.Equal(45678u, data.Reading);
                Assert.Equal("ME RTR", data.EndpointType);
                Assert.IsType<RTRExtendedStatus>(data.Status);
                Assert.Equal(new[] { "ME RTR" }, panels);
                Assert.True(data.ActionsEnabled);
                Assert.False(data.ReadingReadOnly);

                data.Reading = 55555;
                view.DetailsView.Raise("Program");
                Assert.Equal(55555u, state.Units[0].Reading);
                // The read after the action is a new OrionIRData showing the endpoint's reading.
                Assert.NotSame(data, view.DetailsView.Data);
                Assert.Equal(55555u, view.DetailsView.Data.Reading);

                view.DetailsView.Raise("Pause");
                Assert.Equal((byte)OperatingMode.WakeOnComsumption, state.OperatingMode);
                view.DetailsView.Raise("Start");
                Assert.Equal((byte)OperatingMode.MobileMode, state.OperatingMode);
                Assert.Equal("Mobile Mode", view.DetailsView.Data.RadioStatus);

                // Another endpoint in front of the head: Program fails, and the RTR reading can be
                // typed again for a retry.
                state.Units[0].SerialNumber = 40999999;
                Assert.Equal(new[] { "Serial Number Mismatch" }, Dialogs.Answering(() => view.DetailsView.Raise("Program"), "OK"));
                Assert.True(view.DetailsView.Data.ActionsEnabled);
                Assert.False(view.DetailsView.Data.ReadingReadOnly);
            }

            var rows = File.ReadAllLines(log);
            Assert.Equal(4, rows.Length);
            Assert.StartsWith("S/N,Action Taken", rows[0]);
            Assert.StartsWith("40123456,\"Reading Change\",", rows[1]);
            Assert.Contains(",45678,", rows[1]);
            Assert.Contains(",55555,", rows[1]);
            Assert.StartsWith("40123456,\"Radio PAUSE\",", rows[2]);
            Assert.Contains("\"On\",55555,\"Paused\"", rows[2]);
            Assert.StartsWith("40123456,\"Radio START\",", rows[3]);
        }

        /// <summary>
        /// The ME IR framing: B4 L T body CS on the way out (the body is sent),
        /// 4B L T body CS back; a wrong checksum or a missing header fails at once, a silent line
        /// is retried and then times out.
        /// </summary>
        [Fact]
        public void FramingAndChecksumRules()
        {
            var request = new OrionMeIRRequest(new ScriptedLink());
            request.MessageType = 0x10;
            request.GetRequestStream().Write(new byte[] { 0x00, 0x03, 0xD9, 0x00, 0x00 }, 0, 5);
            Assert.Equal(new byte[] { 0xB4, 0x07, 0x10, 0x00, 0x03, 0xD9, 0x00, 0x00, 0xA7 }, request.BuildPacket());

            // Good reply: the response stream holds the body after the type.
            var link = new ScriptedLink(new byte[] { 0x4B, 0x06, 0x05, 0x40, 0x3C, 0x64, 0x02, 0x38 });
            request = new OrionMeIRRequest(link) { MessageType = 0x05 };
            var response = request.GetResponse();
            Assert.Equal(0x05, response.MessageType);
            var body = new byte[4];
            response.GetResponseStream().Read(body, 0, 4);
            Assert.Equal(40123456u, BitConverter.ToUInt32(body, 0));

            // One bit off in the checksum.
            link = new ScriptedLink(new byte[] { 0x4B, 0x06, 0x05, 0x40, 0x3C, 0x64, 0x02, 0x39 });
            var checksum = Assert.Throws<ApplicationException>(() => new OrionMeIRRequest(link) { MessageType = 0x05 }.GetResponse());
            Assert.Contains("Checksum", checksum.Message);

            // Bytes, but never a 4B header, within two seconds.
            link = new ScriptedLink();
            link.Feed(Enumerable.Repeat((byte)0x00, 8).ToArray());
            Assert.Throws<ApplicationException>(() => new IRResponseReader(link, 0x4B, 3).ReadResponse());

            // A line that times out on every read attempt.
            var silent = new SilentLink();
            Assert.Throws<TimeoutException>(() => new IRResponseReader(silent, 0x4B, 3).ReadResponse());
            Assert.Equal(3, silent.Reads);

            // The receive test's result comes later as a reply of its own: RSSI, then link quality.
            link = new ScriptedLink();
            link.Feed(new byte[] { 0x4B, 0x04, 0x82, 0x50, 0x20, 0x41 });
            var result = new ReceiveTestCommand(link).GetAsyncReply();
            Assert.Equal(new byte[] { 0x50, 0x20 }, new[] { result.RSSI, result.LinkQual });
        }

        /// <summary>
        /// How Read picks the family: the index of the first action that succeeds; when all fail,
        /// the last failure's messages (a timeout asks to realign the IR head). Enum texts of
        /// aliased members (EndpointType.ADE / MagMeterAde) come from the member with a resource.
        /// </summary>
        [Fact]
        public void FamilyChoiceAndItsErrorMessages()
        {
            var errors = new List<string>();
            var index = errors.ShortCircuitIRActions(
                messages => { throw new ApplicationException("not ME"); },
                messages => { },
                messages => { throw new InvalidOperationException("never tried"); });
            Assert.Equal(1, index);
            Assert.Empty(errors);

            index = errors.ShortCircuitIRActions(
                messages => { throw new ApplicationException("not ME"); },
                messages => { throw new TimeoutException(); });
            Assert.Equal(2, index);
            Assert.Single(errors);
            Assert.Contains("realign", errors[0]);

            // The status panel keys: ME ADE, not the alias's name.
            var ade = Status.Parse(new byte[] { 0x41, (byte)EndpointType.ADE, 0x01, 0x42, 0x0B, 0, 0, 0, 0, 0 });
            Assert.Equal("ME ADE", ade.GetEndpointTypeString(40123456));
            var dualElcd = Status.Parse(new byte[] { 0x41, (byte)EndpointType.DualELCD, 0, 0, 0, 0, 0, 0, 0, 0 });
            Assert.Equal("ME Dual ELCD", dualElcd.GetEndpointTypeString(40123456));
        }

        #region Fakes

        /// <summary>A serial port with nothing on the line: every read times out.</summary>
        private sealed class SilentLink : ScriptedLink
        {
            public int Reads { get; private set; }
            public override int ReadByte() { Reads++; throw new TimeoutException(); }
        }

        #endregion
    }
}
