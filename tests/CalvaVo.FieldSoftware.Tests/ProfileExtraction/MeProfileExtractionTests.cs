/*
 * Runs ME IR profile extraction through OrionProfileExtractionPagePresenter and a ProfilePage view
 * against MeEndpointRig, which serves an in-memory MeEndpointState. Each test pins the state's
 * clock first so the set of readings stays fixed while it runs, then builds a presenter whose only
 * factory is the ME IR one. The first test goes through extract, save and clear in that order, and
 * checks the clear with a second extraction. The second test cancels and then disposes
 * mid-extraction and counts block requests in the rig's log. CreateSettings is shared with the ME
 * RF tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.ProfileExtraction
{
    public class MeProfileExtractionTests
    {
        [Fact]
        public void MeIRProfileExtractedSavedAndClearedThroughThePage()
        {
            // Serial 40123456 and current reading 45678 reappear in the assertions on the serial
            // number and on the consumption total.
            var state = MeEndpointState.CreateDefault((int)EndpointType.ADE, 40123456, 45678);
            PinClockAfterAnInterval(state);
            // A fresh temporary folder per run; the finally block deletes it even when an
            // assertion fails.
            var folder = Path.Combine(Path.GetTempPath(), "me-profile-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var rig = new MeEndpointRig(state))
                {
                    var view = new ProfilePage();
                    // The CE IR and ME RF factory slots are null; each call of the IR factory
                    // opens a new link to the rig.
                    var presenter = new OrionProfileExtractionPagePresenter(view, null,
                        () => new OrionMeIRCommunications(rig.CreateLink()), null, CreateSettings());
                    presenter.SaveFolder = new[] { folder };
                    var model = presenter.Model;
                    view.RaiseMode(ProfileExtractionMode.OrionMEIR);
                    Assert.True(model.ClearDataVisible);
                    model.Days = 1;

                    presenter.ExtractProfile();
                    // One day at 15 minutes: blocks 0 to 60*1/15 = 4 of 24 readings each.
                    Assert.Equal(5, model.MaxProgress);
                    Assert.Equal(5, model.Progress);
                    Assert.Equal(40123456u, model.SerialNumber);
                    Assert.Equal((ushort)15, model.Interval);
                    // 120 readings is 5 blocks times 24.
                    Assert.Equal(120, model.Quantity);
                    // 120 readings span 119 gaps of 15 minutes.
                    Assert.Equal(TimeSpan.FromMinutes(15 * 119), model.NewestReading.Value - model.OldestReading.Value);
                    Assert.True(model.Programmed);
                    Assert.False(model.Tamper || model.Leak || model.ReverseFlow || model.DeviceError);
                    Assert.True(model.GraphVisible);
                    Assert.NotNull(view.LastGraph);

                    // The consumption runs across the block boundaries: it adds up to the newest
                    // reading less the oldest (the last entry of block 4).
                    var block4 = state.IntervalHistory(0).Block(4);
                    // Reads the last three bytes of block 4 as a little-endian 24-bit value and
                    // keeps its low 20 bits, the count without the four bits above it.
                    var oldest = (block4[block4.Length - 3] | block4[block4.Length - 2] << 8 | block4[block4.Length - 1] << 16) & 0xFFFFF;
                    Assert.Equal(120, presenter.Profile.Count);
                    // Each consumption is the difference between neighbouring readings, so the sum
                    // telescopes to newest minus oldest; with the clock pinned, the newest is
                    // still the 45678 the state was created with.
                    Assert.Equal(45678 - oldest, presenter.Profile.Sum(item => item.Consumption));

                    // Save writes "<serial> yyyyMMdd HHmmss.csv" under the serial's folder; it is listed.
                    FileInfo file = null;
                    // Answering replies OK to any dialog the save raises; the closure captures the
                    // returned file.
                    Dialogs.Answering(() => file = presenter.SaveProfile(), "OK");
                    Assert.Equal(Path.Combine(folder, "40123456"), file.DirectoryName);
                    // Three header lines precede one line per reading.
                    Assert.Equal(3 + 120, File.ReadAllLines(file.FullName).Length);
                    Assert.Equal(file.FullName, presenter.GetSavedFiles().Files.Single().Key.FullName);

                    // Clear (after Yes) empties the endpoint's history: the next extraction finds no readings.
                    var captions = Dialogs.Answering(presenter.ClearIntervalHistory, "Yes", "OK");
                    Assert.Equal(2, captions.Count);
                    Assert.Equal(0, state.OperatingMode);
                    presenter.ExtractProfile();
                    Assert.Equal(0, model.Quantity);
                    Assert.Null(model.NewestReading);
                    Assert.False(model.DeviceError); // readings it does not hold carry no flags
                }
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CancelOrClosingMidWayStopsTheReadsAndLeavesThePageAsItWas()
        {
            var state = MeEndpointState.CreateDefault((int)EndpointType.ADE, 40123456, 45678);
            PinClockAfterAnInterval(state);
            using (var rig = new MeEndpointRig(state))
            {
                var log = new StringWriter();
                rig.Endpoint.Log = log;
                // The log is read under a lock on itself; each match of the request text counts as
                // one block request.
                Func<int> blocksRead = () => { lock (log) return Regex.Matches(log.ToString(), "request B4 04 71").Count; };
                var view = new ProfilePage();
                var presenter = new OrionProfileExtractionPagePresenter(view, null,
                    () => new OrionMeIRCommunications(rig.CreateLink()), null, CreateSettings());
                var model = presenter.Model;
                view.RaiseMode(ProfileExtractionMode.OrionMEIR);
                // Seven days at 15 minutes gives blocks 0 to 60*7/15 = 28, hence the 29 asserted
                // below.
                model.Days = 7;
                // The handler below calls through this variable, so reassigning it later changes
                // the action taken at the third block without adding a second handler.
                Action atThirdBlock = view.RaiseCancel;
                model.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "Progress" && model.Progress == 3) atThirdBlock();
                };

                // Cancel after the third of 29 blocks: no more are read, nothing is shown.
                presenter.ExtractProfile();
                Assert.Equal(29, model.MaxProgress);
                // Exactly three requests: the cancel raised at progress 3 takes effect before a
                // fourth block is requested.
                Assert.Equal(3, blocksRead());
                Assert.Null(model.SerialNumber);
                Assert.False(model.GraphVisible);
                Assert.Null(presenter.Profile);
                Assert.True(model.ActionsEnabled);
                Assert.False(model.ProgressVisible);

                // Closing the page while Extract runs on the view's worker thread: the reads stop,
                // and the updates that can no longer reach the view do not escape that thread.
                atThirdBlock = presenter.Dispose;
                Exception escaped = null;
                var worker = new Thread(() =>
                {
                    // Any exception from the extraction is kept in escaped instead of ending the
                    // thread, so the test thread can assert on it.
                    try { view.RaiseExtract(); }
                    catch (Exception exception) { escaped = exception; }
                });
                worker.Start();
                // Join returns false if the worker is still running after 20 seconds.
                Assert.True(worker.Join(20000));
                Assert.True(view.Disposed);
                Assert.Null(escaped);
                // A cumulative count: three requests from each of the two runs.
                Assert.Equal(6, blocksRead());
            }
        }

        /// <summary>Sets the endpoint's clock a minute past an interval, so no reading is added while the test runs.</summary>
        private static void PinClockAfterAnInterval(MeEndpointState state)
        {
            var now = state.CurrentTime;
            // 900 seconds is one 15-minute interval: for now = 1000 the result is 1000 - 100 + 60
            // = 960, one minute past the boundary at 900.
            state.SetCurrentTime(now - now % 900 + 60);
        }

        internal static EndpointUtilitySettings CreateSettings()
        {
            // Builds settings over a new Mediator, with empty gas drive and test circle lists.
            return new EndpointUtilitySettings(new Settings(new Mediator()), new GasDriveCircle[0], new TestCircle[0]);
        }
    }
}
