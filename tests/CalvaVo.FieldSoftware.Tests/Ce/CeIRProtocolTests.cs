using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalvaVo.FieldSoftware.Orion;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.Ce
{
    public class CeIRProtocolTests
    {
        [Fact]
        public void CeCrcIsEn13757AndRequestsCarryItHighByteFirst()
        {
            // CRC-16/EN-13757 check value of "123456789" is 0xC2B7; ComputeHash gives it low byte first.
            var hash = CRC16.Create("CE").ComputeHash(Encoding.ASCII.GetBytes("123456789"));
            Assert.Equal(new byte[] { 0xB7, 0xC2 }, hash);

            // GetStatus's read of memory 0x213: 87, CRC of type and body (high, low), type, body.
            var req = new OrionCeIRRequest(new ScriptedLink(), 3);
            req.MessageType = 8;
            req.GetRequestStream().Write(new byte[] { 0x13, 0x02, 0x00, 0x00, 0x01 }, 0, 5);
            Assert.Equal(new byte[] { 0x87, 0xD6, 0xC4, 0x08, 0x13, 0x02, 0x00, 0x00, 0x01 }, req.BuildPacket());
        }

        [Fact]
        public void RepliesAreCheckedAgainstHeaderAndCrc()
        {
            // A good reply: 78, CRC of the data (high, low), data; the response stream skips the CRC.
            var link = new ScriptedLink(new byte[] { 0x78, 0x85, 0x35, 0x02 });
            var req = new OrionCeIRRequest(link, 3) { MessageType = 8 };
            Assert.Equal(0x02, req.GetResponse().GetResponseStream().ReadByte());

            // A Set reads nothing after the header.
            link = new ScriptedLink(new byte[] { 0x78 });
            new OrionCeIRRequest(link, 0) { MessageType = 9 }.GetResponse();

            // A CRC error is reported at once (not retried) as a checksum mismatch.
            link = new ScriptedLink(new byte[] { 0x78, 0x85, 0x36, 0x02 });
            req = new OrionCeIRRequest(link, 3) { MessageType = 8 };
            var crcError = Assert.Throws<ApplicationException>(() => req.GetResponse());
            Assert.Contains("Checksum", crcError.Message);
            Assert.Equal(1, link.Writes);

            // No 78 within two seconds: the reader gives up on the stream.
            link = new ScriptedLink();
            link.Feed(new byte[] { 0x4B, 0x02, 0x00, 0x4D });
            Assert.Throws<ApplicationException>(() => new OrionCeIRResponseReader(link, 0x78, 3).ReadResponse());

            // Profile frames come back whole (CRC, length, data) and unchecked: the caller checks them.
            link = new ScriptedLink();
            link.Feed(new byte[] { 0x00, 0x78, 0x12, 0x34, 0x02, 0xAA, 0xBB, 0x78 });
            Assert.Equal(new byte[] { 0x12, 0x34, 0x02, 0xAA, 0xBB }, new OrionCeVariableIRResponseReader(link, 0x78).ReadResponse());

            // Writes that time out count as attempts too: after three the caller gets the timeout.
            var stalled = Task.Run(() => new OrionCeIRRequest(new StalledLink(), 3) { MessageType = 8 }.GetResponse());
            Assert.Same(stalled, Task.WhenAny(stalled, Task.Delay(5000)).Result);
            Assert.IsType<TimeoutException>(stalled.Exception.InnerException);
        }

        /// <summary>A port whose every write times out.</summary>
        private sealed class StalledLink : ScriptedLink, CalvaVo.FieldSoftware.Communications.IRawCommunications
        {
            void CalvaVo.FieldSoftware.Communications.IRawCommunications.Write(byte[] buffer) { throw new TimeoutException(); }
        }

        [Fact]
        public void ProgrammingExchangeWithCeEndpoint()
        {
            var state = CeEndpointState.CreateDefault((int)EndpointType.GasIntegral, 70123456, 12345);
            state.Status |= 0x80; // tamper
            using (var rig = new CeEndpointRig(state))
            using (var coms = new OrionCeIRCommunications(rig.CreateLink()))
            {
                var status = coms.GetStatus();
                var gas = Assert.IsType<CeGasStatus>(status);
                Assert.Equal(EndpointType.GasIntegral, gas.EndpointType);
                Assert.True(gas.Tamper);
                Assert.Equal(1, gas.CounterNumerator);
                Assert.Equal(1000000u, gas.Rollover);
                Assert.Equal(70123456u, coms.GetSerialNumber(gas.EndpointType));

                // As the CE programming presenter and the gas panel do.
                gas.Tamper = false;
                coms.SetStatus(gas.ToArray()[0]);
                coms.SetReading(4321, gas.EndpointType);
                coms.SetReadingRatioNumerator(5);
                coms.SetReadingRatioDenominator(2);
                coms.SetReadingRollover(666666);
                var after = (CeGasStatus)coms.GetStatus();
                Assert.False(after.Tamper);
                Assert.Equal(new object[] { (byte)5, (byte)2, 666666u }, new object[] { after.CounterNumerator, after.CounterDenominator, after.Rollover });
                Assert.Equal(4321u, coms.GetReading(gas.EndpointType));

                coms.StopRadio();
                Assert.Equal(OperatingMode.SleepMode, coms.GetOperatingMode(gas.EndpointType, 70123456));
                coms.PauseRadio();
                Assert.Equal(OperatingMode.WakeOnComsumption, coms.GetOperatingMode(gas.EndpointType, 70123456));
                coms.StartRadio();
                Assert.Equal(OperatingMode.MobileMode, coms.GetOperatingMode(gas.EndpointType, 70123456));
            }
            Assert.Equal(0x02, state.Status);
            Assert.Equal(4321u, state.Reading);
        }

        [Fact]
        public void ProfileReadsFromCeEndpoint()
        {
            var state = CeEndpointState.CreateDefault((int)EndpointType.GasIntegral, 70123456, 12345);
            state.ProfileCount = 50;
            using (var rig = new CeEndpointRig(state))
            using (var coms = new OrionCeIRCommunications(rig.CreateLink()))
            {
                Assert.True(coms.GetProfilingAbility());
                Assert.Equal(15, coms.GetProfileInterval());
                var reads = coms.GetProfileReads(-1, 15, 1000000).ToList();

                Assert.Equal(50, reads.Count);
                Assert.Equal(12345u - 49 * 3, reads.First().FullReading);
                Assert.Equal(12345u, reads.Last().FullReading);
                Assert.Equal(TimeSpan.FromMinutes(15), reads[1].ReadingDate.Value - reads[0].ReadingDate.Value);
            }
        }
    }
}
