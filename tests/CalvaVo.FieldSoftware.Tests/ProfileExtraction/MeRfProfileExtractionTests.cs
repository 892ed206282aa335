using System;
using System.IO;
using System.Linq;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Tests.QuickRead;
using TransceiverStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.ProfileExtraction
{
    /// <summary>
    /// Profile Extraction in ME RF mode through its presenter, over the program's TransceiverProtocol
    /// and TcpCommunications on loopback to the stand-in transceiver core (its ME endpoints' history).
    /// </summary>
    public class MeRfProfileExtractionTests
    {
        [Fact]
        public void MeRFProfileOfTheTypedSerialExtractedGraphedAndSaved()
        {
            var folder = Path.Combine(Path.GetTempPath(), "me-rf-profile-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var link = new TransceiverLink())
                {
                    var view = new ProfilePage(); // serial typed in: 40123456
                    var presenter = RfPresenter(view, link);
                    presenter.SaveFolder = new[] { folder };
                    var model = presenter.Model;
                    view.RaiseMode(ProfileExtractionMode.OrionMERF);
                    model.Days = 3;
                    model.Interval = 30;

                    // Any error dialog is cancelled (and fails the test) rather than left open.
                    var before = DateTime.UtcNow;
                    Assert.Empty(Dialogs.Answering(presenter.ExtractProfile, "Cancel"));

                    // 3 days at 30 minutes: 144 readings, so 3 blocks of 64, every reading held.
                    Assert.Equal(3, model.MaxProgress);
                    Assert.Equal(3, model.Progress);
                    Assert.Equal(40123456u, model.SerialNumber);
                    Assert.Equal((ushort)30, model.Interval);
                    Assert.Equal(3 * 64, model.Quantity);
                    Assert.True(model.Programmed);

                    // Dated from the newest recording (on a 15-minute mark, now) back by the interval.
                    var newest = model.NewestReading.Value.ToUniversalTime();
                    // The newest timestamp, in UTC ticks, is an exact multiple of 15 minutes.
                    Assert.Equal(0, newest.Ticks % TimeSpan.FromMinutes(15).Ticks);
                    // It lies at most 15 minutes before the extraction started.
                    Assert.InRange(newest, before.AddMinutes(-15), DateTime.UtcNow);
                    var dates = presenter.Profile.Select(item => item.CDateTime).ToList();
                    Assert.Equal(3 * 64, dates.Count);
                    // Pairs each reading with the one before it; every gap must be exactly 30
                    // minutes, which also requires ascending order.
                    Assert.All(dates.Skip(1).Zip(dates, (later, earlier) => later - earlier), step => Assert.Equal(TimeSpan.FromMinutes(30), step));

                    // The consumption runs across the blocks: the current reading less the oldest,
                    // the last entry of the stand-in's block 2 at that interval.
                    var endpoint = link.Core.Endpoints.First(e => e.SerialNumber == 40123456u);
                    var block2 = endpoint.IntervalBlock(2, 30);
                    // Same decoding as in the IR test: the last three bytes as a little-endian
                    // 24-bit value, with the low 20 bits kept.
                    var oldest = (block2[block2.Length - 3] | block2[block2.Length - 2] << 8 | block2[block2.Length - 1] << 16) & 0xFFFFF;
                    // The consumptions telescope to the endpoint's current reading minus that
                    // oldest count.
                    Assert.Equal(endpoint.Reading - oldest, presenter.Profile.Sum(item => item.Consumption));

                    // The graph shows the newest day by hours; Save writes every reading to the CSV.
                    var rows = view.LastGraph.GraphData.Rows.Cast<System.Data.DataRow>();
                    var newestDay = model.NewestReading.Value.Date;
                    Assert.Equal(presenter.Profile.Where(item => item.CDateTime.Date == newestDay).Sum(item => item.Consumption),
                        rows.Sum(row => double.Parse((string)row["Consumption"])));
                    FileInfo file = null;
                    Dialogs.Answering(() => file = presenter.SaveProfile(), "OK");
                    var lines = File.ReadAllLines(file.FullName);
                    // Three header lines and all 192 readings.
                    Assert.Equal(3 + 3 * 64, lines.Length);
                    // The second header line starts with the serial and the 30-minute interval.
                    Assert.StartsWith("40123456,30,", lines[1]);
                }
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DaysZeroAsksForAllTheRequestHoldsAndGivesEveryReadingTheEndpointHolds()
        {
            using (var link = new TransceiverLink())
            {
                var view = new ProfilePage();
                var presenter = RfPresenter(view, link);
                var model = presenter.Model;
                view.RaiseMode(ProfileExtractionMode.OrionMERF);
                // Zero days means all the endpoint holds.
                model.Days = 0;
                model.Interval = 60;

                Assert.Empty(Dialogs.Answering(presenter.ExtractProfile, "Cancel"));

                // 255 blocks, the most one request holds; the stand-in holds 30 days: 720 hourly readings.
                Assert.Equal(255, model.MaxProgress);
                Assert.Equal(RadioEndpoint.HistoryDays * 24, model.Quantity);
            }
        }

        [Fact]
        public void CancelDuringTheWaitForAnEndpointThatDoesNotAnswerStopsWithoutAnError()
        {
            using (var link = new TransceiverLink())
            {
                // This serial is set on the view and, per the test's name, gets no answer, so the
                // extraction waits.
                var view = new ProfilePage { SerialNumberText = "40999999" };
                var presenter = RfPresenter(view, link);
                var model = presenter.Model;
                view.RaiseMode(ProfileExtractionMode.OrionMERF);

                var started = DateTime.UtcNow;
                var dialogs = Dialogs.Answering(() =>
                {
                    // The extraction runs on its own thread so this thread can cancel it and keep
                    // pumping messages.
                    var extraction = new System.Threading.Thread(presenter.ExtractProfile);
                    extraction.Start();
                    // One second gives the extraction time to be waiting for the reply before the
                    // cancel.
                    System.Threading.Thread.Sleep(1000);
                    view.RaiseCancel();
                    while (extraction.IsAlive) System.Windows.Forms.Application.DoEvents();
                }, "Cancel");

                Assert.Empty(dialogs);
                // Finishing within five seconds of the start shows that the cancel cut the wait
                // short.
                Assert.InRange(DateTime.UtcNow - started, TimeSpan.Zero, TimeSpan.FromSeconds(5));
                Assert.True(model.ActionsEnabled);
                Assert.False(model.ProgressVisible);
                // No serial is recorded when nothing was read.
                Assert.Null(model.SerialNumber);
            }
        }

        [Fact]
        public void TheTypedSerialNumberStaysThroughPageUpdatesAndIsTheOneExtracted()
        {
            using (var link = new TransceiverLink())
            using (var form = new System.Windows.Forms.Form { Width = 1000, Height = 740 })
            {
                // The real page is used here, hosted in a shown form, so its own control updates
                // run.
                var view = new OrionProfileExtractionPage();
                var presenter = RfPresenter(view, link);
                form.Controls.Add(view);
                form.Show();
                var model = presenter.Model;
                ((System.Windows.Forms.RadioButton)view.Controls.Find("btnModeMeRF", true)[0]).Checked = true;
                // Indexing Controls by name finds only a direct child of the page.
                var serialNumber = view.Controls["txtSerialNumber"];
                serialNumber.Text = "40123456";

                // Changing Days makes the page update; the typed text must survive that.
                model.Days = 1;
                System.Windows.Forms.Application.DoEvents();
                Assert.Equal("40123456", serialNumber.Text);

                Assert.Empty(Dialogs.Answering(presenter.ExtractProfile, "Cancel"));
                Assert.Equal(40123456u, model.SerialNumber);
                Assert.Equal("40123456", serialNumber.Text);

                // A serial typed after the extraction does not rename the saved readings.
                var folder = Path.Combine(Path.GetTempPath(), "me-rf-typed-" + Guid.NewGuid().ToString("N"));
                presenter.SaveFolder = new[] { folder };
                // Typed after the extraction; the save below must still use the extracted serial.
                serialNumber.Text = "40999999";
                FileInfo file = null;
                Dialogs.Answering(() => file = presenter.SaveProfile(), "OK");
                // Removes the folder before the name check, so a failing assertion does not leave
                // it behind.
                Directory.Delete(folder, true);
                // The name begins with the serial and a space, as in the serial, date and time
                // pattern of saved files.
                Assert.StartsWith("40123456 ", file.Name);
            }
        }

        /// <summary>The page's presenter as the program joins it, in RF mode over the link.</summary>
        private static OrionProfileExtractionPagePresenter RfPresenter(IOrionProfileExtractionPage view, TransceiverLink link)
        {
            // The CE IR and ME IR factory slots are null; the ME RF factory builds communications
            // over the link's protocol each time it is called.
            return new OrionProfileExtractionPagePresenter(view, null, null,
                () => new OrionMeRFCommunications(link.Protocol), MeProfileExtractionTests.CreateSettings());
        }
    }
}
