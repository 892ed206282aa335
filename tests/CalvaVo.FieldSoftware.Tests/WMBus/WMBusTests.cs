using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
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

                Assert.True(Dialogs.Answering(() => view.DetailsView.Raise("Stop"), "No").Any());
                Assert.Equal((byte)OperatingMode.MobileMode, state.OperatingMode);
                Assert.True(Dialogs.Answering(() => view.DetailsView.Raise("Stop"), "Yes").Any());
                Assert.Equal((byte)OperatingMode.SleepMode, state.OperatingMode);

                // ACS firmware: Stop with no question.
                view.DetailsView.Raise("Start");
                state.FirmwareVersion = new byte[] { 1, 4, 0, WMBusProgram.Acs };
                view.RaiseRead();
                Assert.Equal(FirmwareType.ACS, view.DetailsView.Data.FirmwareVersion.Type);
                Assert.False(Dialogs.Answering(() => view.DetailsView.Raise("Stop"), "Yes").Any());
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
    }
}
