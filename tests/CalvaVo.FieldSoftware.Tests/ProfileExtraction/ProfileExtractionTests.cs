/*
 * Covers CE IR extraction through the page presenter against CeEndpointRig, and the parsing and
 * rewriting of an interval history block. It also covers the block range of HistoricalDataCommand,
 * totals of DataProfileConsumption by period with unit conversion, and the old and new layouts of
 * LegacyCSVProfileOutputer. The tests share no state, and the one that writes files uses a
 * temporary folder removed in a finally block. WriteU24 builds the 24-bit entries that the history
 * block parser reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Orion.MeIRCommands;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.ProfileExtraction
{
    public class ProfileExtractionTests
    {
        [Fact]
        public void CeProfileExtractedThroughThePage()
        {
            // Gas type, serial 70123456 and reading 12345.
            var state = CeEndpointState.CreateDefault((int)EndpointType.GasIntegral, 70123456, 12345);
            // 60 entries give Quantity 60; in this mode MaxProgress also comes to 60, one step per
            // reading rather than per block.
            state.ProfileCount = 60;
            state.Status |= 0x80; // tamper
            using (var rig = new CeEndpointRig(state))
            {
                var view = new ProfilePage();
                // Only the CE IR factory is given, and the model starts in CE IR mode.
                var presenter = new OrionProfileExtractionPagePresenter(view,
                    () => new OrionCeIRCommunications(rig.CreateLink()), null, null, CreateSettings());
                var model = presenter.Model;
                Assert.Equal(ProfileExtractionMode.OrionCEIR, model.CommunicationMode);
                Assert.False(model.ClearDataVisible);
                model.Days = 0; // all

                presenter.ExtractProfile();
                Assert.Equal(70123456u, model.SerialNumber);
                Assert.Equal((ushort)15, model.Interval);
                Assert.Equal(60, model.Quantity);
                Assert.Equal(60, model.MaxProgress);
                Assert.True(model.Tamper);
                Assert.False(model.Leak);
                Assert.True(model.GraphVisible);
                // 60 readings span 59 gaps of 15 minutes.
                Assert.Equal(TimeSpan.FromMinutes(15 * 59), model.NewestReading.Value - model.OldestReading.Value);

                // The graph totals the consumption (3 per interval where a read has one) by hour.
                Assert.Equal(60, presenter.Profile.Count);
                Assert.All(presenter.Profile, item => Assert.Contains(item.Consumption, new double[] { 0, 3 }));
                // The expected total below is taken over the newest day, the one selected here
                // before CreateGraph.
                model.SelectedDate = model.NewestReading;
                var graph = presenter.CreateGraph();
                var newestDay = model.NewestReading.Value.Date;
                var expected = presenter.Profile.Where(item => item.CDateTime.Date == newestDay).Sum(item => item.Consumption);
                // The graph's Consumption column holds strings; their sum must equal the newest
                // day's consumption.
                Assert.Equal(expected, graph.GraphData.Rows.Cast<System.Data.DataRow>().Sum(row => double.Parse((string)row["Consumption"])));
                Assert.NotNull(view.LastGraph);

                // ME IR mode offers Clear; RF mode takes the serial number typed in.
                view.RaiseMode(ProfileExtractionMode.OrionMEIR);
                Assert.True(model.ClearDataVisible);
                view.RaiseMode(ProfileExtractionMode.OrionMERF);
                Assert.False(model.ClearDataVisible);
                Assert.False(model.SerialNumberReadOnly);
            }
        }

        [Fact]
        public void IntervalHistoryBlocksParseFlagsAndWrapCounts()
        {
            var raw = new MemoryStream();
            raw.WriteLittleEndian((uint)1000);
            raw.WriteLittleEndian((uint)(0x50000000 | 0x0123456)); // Programmed + ReverseFlow? no: 0x5 = Programmed + Tamper
            WriteU24(raw, 0x2FFFF0);       // low 20 bits above the reading's: wraps down; flag 2 = DeviceError
            WriteU24(raw, 0xFFFFFF);       // missing entry
            WriteU24(raw, 0x8FFFE0);       // ReverseFlow
            // Rewound so the parser reads from the start.
            raw.Position = 0;

            var block = new HistoryBlock(new IntervalHistoryBlockParser(raw), 3);
            var reads = block.Reads;
            // One full reading plus the three 24-bit entries, the missing one included.
            Assert.Equal(4, reads.Count);
            Assert.Equal(0x0123456u, reads[0].FullReading);           // 28-bit reading, status nibble apart
            Assert.True(reads[0].Programming && reads[0].Tamper && !reads[0].ReverseFlow);
            // Trace: the previous reading 0x0123456 has upper part 0x0100000; adding 0xFFFF0 gives
            // 0x01FFFF0, above the previous one, so taking off one wrap of 0x100000 leaves
            // 0x00FFFF0.
            Assert.Equal(0x00FFFF0u, reads[1].FullReading);           // 20-bit count below the previous one
            Assert.True(reads[1].DeviceError);
            Assert.False(reads[2].Valid);
            // 0xFFFE0 is below 0xFFFF0, the low 20 bits of the last valid reading, so no wrap is
            // taken and the result is 0x00FFFE0.
            Assert.Equal(0x00FFFE0u, reads[3].FullReading);
            Assert.True(reads[3].ReverseFlow);

            // The formatter writes back what the parser read.
            var written = new MemoryStream();
            block.WriteTo(written);
            // The rewrite is byte-for-byte, including the missing entry and the flag nibbles.
            Assert.Equal(raw.ToArray(), written.ToArray());

            // Blocks run from 0 to MaxBlockNumber; one past it is refused before anything is sent.
            var link = new ScriptedLink();
            var command = new HistoricalDataCommand(link);
            Assert.Equal(command.MaxBlockNumber, command.GetAvailableBlocks());
            Assert.Throws<ApplicationException>(() => command.Get(Unit.First, (ushort)(command.MaxBlockNumber + 1)));
            // No write reached the link: the range check runs before anything is sent.
            Assert.Equal(0, link.Writes);
        }

        [Fact]
        public void ConsumptionTotalsByPeriodAndUnitConversion()
        {
            var profile = new DataProfileConsumption("Gallons", "1");
            var start = new DateTime(2026, 3, 30, 22, 0, 0);
            // Eight hourly entries of 10: two fall on the first day and six on the next.
            for (var i = 0; i < 8; i++)
            {
                profile.Add(new DataProfileConsumptionEntry(start.AddHours(i), 10)); // 22:00 on the 30th to 05:00 on the 31st
            }
            // A single entry of 100 two days later, in the following month.
            profile.Add(new DataProfileConsumptionEntry(new DateTime(2026, 4, 2, 1, 0, 0), 100));

            var hours = profile.GetData(new DateTime(2026, 3, 31), "day", "hour", "Gallons");
            // Only the six entries on the requested day count: 6 × 10 = 60.
            Assert.Equal(6, hours.Count);
            Assert.Equal(60, hours.Sum(item => item.Consumption));

            var days = profile.GetData(new DateTime(2026, 3, 1), "month", "day", "Gallons");
            // Month view by day: 20 and 60 for the two days with entries; the entry in the next
            // month is left out, and days without entries are not listed.
            Assert.Equal(new double[] { 20, 60 }, days.Select(item => item.Consumption));

            var months = profile.GetData(new DateTime(2026, 1, 1), "year", "month", "CubicFeet");
            // Two months with data, 80 gallons in the first and 100 in the second, each converted
            // at .13368 cubic feet per gallon.
            Assert.Equal(2, months.Count);
            Assert.Equal(80 * .13368, months[0].Consumption, 6);
            Assert.Equal(100 * .13368, months[1].Consumption, 6);
            Assert.Equal("CubicFeet", months.Unit);

            // All 180 gallons fall into one yearly entry, converted at .00378 per gallon to cubic
            // metres.
            Assert.Equal(180 * .00378, profile.GetData(DateTime.Now, "all", "year", "CubicMeter").Single().Consumption, 6);
            // One cubic metre is 35.31466 in CubicFeet, and in CCubicFeet a hundredth of that,
            // 0.3531466.
            Assert.Equal(35.31466, new DataProfileConsumptionEntry(start, 1).ConvertUnits("CubicMeter", "CubicFeet").Consumption, 5);
            Assert.Equal(0.3531466, new DataProfileConsumptionEntry(start, 1).ConvertUnits("CubicMeter", "CCubicFeet").Consumption, 7);
            // A year with no entries returns an empty list.
            Assert.Empty(profile.GetData(new DateTime(2025, 1, 1), "year", "month", "Gallons"));
            // Unknown units are left as they are.
            Assert.Equal(5, new DataProfileConsumptionEntry(start, 5).ConvertUnits("Litres", "Gallons").Consumption);
        }

        [Fact]
        public void CsvFormatsOldAndNew()
        {
            var reads = new List<OrionProfileRead>();
            // Listed newest first with an invalid read last; the file holds the two valid reads
            // oldest first and leaves the invalid one out.
            var first = new OrionProfileRead { Valid = true, FullReading = 100, ReadingDate = new DateTime(2026, 1, 2, 3, 0, 0, DateTimeKind.Utc) };
            var second = new OrionProfileRead { Valid = true, FullReading = 105, Consumption = 5, ReadingDate = first.ReadingDate.Value.AddMinutes(15), Leak = true, ReverseFlow = true };
            reads.Add(second);
            reads.Add(first);
            reads.Add(new OrionProfileRead { Valid = false });

            var folder = Path.Combine(Path.GetTempPath(), "profile-csv-" + Guid.NewGuid().ToString("N"));
            try
            {
                var outputer = new LegacyCSVProfileOutputer
                {
                    SerialNumber = "40123456",
                    Interval = "15",
                    Status = Status.Parse(new byte[] { 0x41, (byte)EndpointType.RTR, 0, 0, 0, 0, 0, 0, 0, 0 }),
                    ReadResolutionCode = "1",
                    ReadResolutionDescription = "1",
                    UserPin = "",
                    CapturedOn = new DateTime(2026, 1, 2, 4, 5, 6),
                    PressureFactor = 1.5f,
                    Readings = reads,
                };

                // The false argument gives the new layout; true, below, gives the old one.
                var current = outputer.Save(false, folder, "new");
                // The name is the serial followed by CapturedOn formatted as yyyyMMdd HHmmss.
                Assert.Equal("40123456 20260102 040506.csv", current.Name);
                var lines = File.ReadAllLines(current.FullName);
                // Three header lines plus the two valid reads.
                Assert.Equal(5, lines.Length);
                // The summary line starts with serial and interval, then values from the parsed
                // status and the resolution fields, then the oldest and newest reading times.
                Assert.StartsWith("40123456,15,0,\"Transmitter\",0,\"RTR\",1,\"1\",\"\",2026/01/02 3:00:00,2026/01/02 3:15:00,", lines[1]);
                // The new layout has 9 column headings; the old one has 6.
                Assert.Equal(9, lines[2].Split(',').Length);
                // The oldest read has no consumption set, which leaves its field empty; its time
                // is written in local time.
                Assert.Equal("100,,0,0,0,0,0,0," + first.ReadingDate.Value.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"), lines[3]);
                // The newer read's set Leak and ReverseFlow flags appear as two 1s in its row.
                Assert.StartsWith("105,5,0,1,1,0,0,0,", lines[4]);

                var old = File.ReadAllLines(outputer.Save(true, folder, "old").FullName);
                Assert.Equal(6, old[2].Split(',').Length);
                // With only six columns, the old layout's row shows one 1 where the new row shows
                // two.
                Assert.StartsWith("105,5,0,1,0,", old[4]);
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        private static void WriteU24(Stream stream, uint value)
        {
            // Little-endian with the low byte first; bits above 24 are dropped, so 0x2FFFF0 is
            // written as F0 FF 2F.
            stream.WriteByte((byte)value);
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)(value >> 16));
        }

        private static EndpointUtilitySettings CreateSettings()
        {
            // Same settings as MeProfileExtractionTests.CreateSettings, kept private to this
            // class.
            return new EndpointUtilitySettings(new Settings(new Mediator()), new GasDriveCircle[0], new TestCircle[0]);
        }
    }
}
