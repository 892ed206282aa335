/*
 * Drives the Quick Read tab's presenter end to end. FakePage records the presenter's event
 * handlers and the view model it binds, and tests raise those handlers by name. A transceiver
 * link, created on demand through the presenter's cache, sends packets that the presenter turns
 * into grid rows. Rig wires a Mediator, a Cache whose factory makes one TransceiverLink per
 * requested name, and the presenter, and keeps the links so tests can reach their cores. Two tests
 * put the real OrionQuickReadTabPage on a shown Form to check binding and layout, and Save reads
 * back the CSV the presenter writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.View;
using TransceiverStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.QuickRead
{
    /// <summary>
    /// Quick Read through its presenter, over the program's TransceiverProtocol and TcpCommunications
    /// on loopback to the stand-in transceiver core.
    /// </summary>
    public class QuickReadTests
    {
        /// <summary>
        /// Turning both receivers on makes the presenter ask the cache for an OrionMe and an
        /// OrionCe protocol, which creates the two links that Link later finds. The test then walks
        /// through filling the grid, switching views, selecting rows, listening and turning a
        /// receiver off.
        /// </summary>
        [Fact]
        public void ReceiversOnAndOffFillTheGridAndListenFilters()
        {
            using (var rig = new Rig())
            {
                // Link is called right after these raises, so the test expects each toggle handler
                // to have created its link by the time Raise returns.
                rig.Page.Raise("ToggleOrionMe");
                rig.Page.Raise("ToggleOrionCe");
                var me = rig.Link("OrionMe");
                var ce = rig.Link("OrionCe");
                Assert.Contains(me.Core.Endpoints, e => e.SerialNumber == 40123456u);

                // Each send delivers three messages, so two ME sends and one CE send add up to
                // nine readings. Readings arrive asynchronously, hence the polling wait.
                me.Core.SendMobileMessages();
                ce.Core.SendMobileMessages();
                me.Core.SendMobileMessages();
                Assert.True(rig.WaitFor(() => rig.Model.Readings.Count == 9), "readings: " + rig.Model.Readings.Count);

                // Unique view (the default) keeps one row per serial, all view every message.
                Assert.Same(rig.Model.UniqueReadings, rig.Page.ReadingsDataSource);
                // Three distinct serials across both receivers give SerialNumberCount 3, against a
                // TotalCount of 9.
                Assert.Equal(new[] { 40123456u, 40123458u, 71234567u }, rig.Model.UniqueReadings.Select(r => r.SerialNumber).OrderBy(s => s).ToArray());
                Assert.Equal(9, rig.Model.TotalCount);
                Assert.Equal(3, rig.Model.SerialNumberCount);
                Assert.True(rig.Model.EnableSave);
                // The row type differs between the CE serial and the ME serial, and the CE row
                // carries a reading text.
                var ceRow = Assert.IsType<CeMobileMessageViewModel>(rig.Model.Readings.First(r => r.SerialNumber == 71234567u));
                Assert.False(string.IsNullOrEmpty(ceRow.Reading));
                Assert.IsType<MeMobileMessageViewModel>(rig.Model.Readings.First(r => r.SerialNumber == 40123456u));
                // Turning Unique off makes the page's data source the Readings list object itself.
                rig.Model.Unique = false;
                Assert.Same(rig.Model.Readings, rig.Page.ReadingsDataSource);

                // Details only for an ME row.
                rig.Page.Select(ceRow);
                // EnableDetails follows the selected row: it is off for the CE row and on for an
                // ME row.
                Assert.False(rig.Model.EnableDetails);
                rig.Page.Select(rig.Model.Readings.First(r => r.SerialNumber == 40123458u));
                Assert.True(rig.Model.EnableDetails);

                // Listen: a new list with only that endpoint's messages.
                rig.Mediator.Publish(new ListenTo(40123458u, "OrionMe"));
                // Publishing ListenTo through the mediator leaves Readings empty before any new
                // packet arrives.
                Assert.Empty(rig.Model.Readings);
                me.Core.SendMobileMessages();
                ce.Core.SendMobileMessages();
                Assert.True(rig.WaitFor(() => rig.Model.Readings.Count == 2));
                // The extra 300 ms lets late packets land, so a count that stays at two shows the
                // other serials were filtered out rather than still on their way.
                Thread.Sleep(300);
                Assert.Equal(2, rig.Model.Readings.Count);
                Assert.All(rig.Model.Readings, r => Assert.Equal(40123458u, r.SerialNumber));

                // Off: the connection is closed and dropped from the cache.
                rig.Page.Raise("ToggleOrionMe");
                // Toggling again removes the cache entry, and the button colour returns to
                // Color.Empty.
                Assert.False(rig.Cache.ContainsEntry<ITransceiverProtocol>("OrionMe"));
                Assert.Equal(Color.Empty, rig.Model.OrionMeButtonColor);
            }
        }

        /// <summary>
        /// After 25 s without packets the colour must be unchanged, and within a further 8 s its
        /// red component must reach 0xCC. That places the change between 25 and 33 s after start,
        /// with Duration at least 30. A keep-alive from the core then brings back the first colour.
        /// </summary>
        [Fact]
        public void AReceiverButtonTurnsRedAfterThirtySecondsWithoutPacketsAndGreenOnTheNext()
        {
            using (var rig = new Rig())
            {
                rig.Page.Raise("ToggleOrionMe");
                var green = rig.Model.OrionMeButtonColor;
                Assert.NotEqual(Color.Empty, green);

                // This waits out the real silence period, so the test runs for over half a minute.
                Thread.Sleep(25000);
                Assert.Equal(green, rig.Model.OrionMeButtonColor);
                Assert.True(rig.WaitFor(() => rig.Model.OrionMeButtonColor.R == 0xCC, 8000), "still " + rig.Model.OrionMeButtonColor);
                Assert.True(rig.Model.Duration >= 30);

                rig.Link("OrionMe").Core.SendKeepAlive();
                Assert.True(rig.WaitFor(() => rig.Model.OrionMeButtonColor == green));
            }
        }

        /// <summary>
        /// Two ME sends give six readings across three serials, so the unique file holds a header
        /// plus three rows and the all file a header plus six.
        /// </summary>
        [Fact]
        public void SaveWritesTheShownRowsToATimestampedCsvAndClearEmptiesRowsAndCounts()
        {
            using (var rig = new Rig())
            {
                rig.Page.Raise("ToggleOrionMe");
                var core = rig.Link("OrionMe").Core;
                core.SendMobileMessages();
                core.SendMobileMessages();
                Assert.True(rig.WaitFor(() => rig.Model.Readings.Count == 6));

                // Unique view: one row per serial; all view (a second later: a new file name)
                // every message.
                var unique = Save(rig);
                // File names resolve only to the second, so waiting over a second keeps the
                // all-view file from taking the unique file's name.
                Thread.Sleep(1100);
                rig.Model.Unique = false;
                var all = Save(rig);
                Assert.Equal(4, unique.Length);
                Assert.Equal(7, all.Length);
                Assert.StartsWith("S/N, Curr Reading, Midnight Reading", unique[0]);
                Assert.Equal(new[] { "40123456", "40123458", "71234567" }, unique.Skip(1).Select(l => l.Split(',')[0]).OrderBy(s => s).ToArray());
                // The header orders the columns as serial, current reading and midnight reading,
                // so this checks that the last message shown for 40123456 is the last line
                // written.
                Assert.StartsWith("40123456,45679,45678,", all.Last());

                // ClearGrid empties both lists, sets the counts back to null rather than zero, and
                // turns Save off.
                rig.Page.Raise("ClearGrid");
                Assert.Empty(rig.Model.Readings);
                Assert.Empty(rig.Model.UniqueReadings);
                Assert.Null(rig.Model.TotalCount);
                Assert.Null(rig.Model.SerialNumberCount);
                Assert.False(rig.Model.EnableSave);
            }
        }

        /// <summary>
        /// Uses the real page on a shown Form so DataGridView binding runs. With the current cell
        /// on row 10 of 12, switching to the three-row unique list must still show that list, and
        /// switching back shows all 12.
        /// </summary>
        [Fact]
        public void SwitchingBetweenAllAndUniqueWithTheCurrentRowPastTheUniqueListShowsTheChosenList()
        {
            // Rig gets the real page here, so its Page is null and Model cannot be used; the test
            // works only through the page's controls.
            var page = new OrionQuickReadTabPage();
            using (var form = new Form { Width = 1000, Height = 600 })
            using (var rig = new Rig(page))
            {
                form.Controls.Add(page);
                form.Show();
                var grid = (DataGridView)page.Controls["grdReadings"];
                var unique = (CheckBox)page.Controls["chkUnique"];
                // Starting in the all view lets the grid reach 12 rows: four sends of three
                // messages each.
                unique.Checked = false;
                ((Button)page.Controls["btnOrionMe"]).PerformClick();
                // The real button click reaches the presenter through the page's event; waiting
                // for the cache entry makes sure the link exists before Link is called.
                Assert.True(rig.WaitFor(() => rig.Cache.ContainsEntry<ITransceiverProtocol>("OrionMe")));
                for (int i = 0; i < 4; i++) rig.Link("OrionMe").Core.SendMobileMessages();
                Assert.True(rig.WaitFor(() => grid.Rows.Count == 12), "rows: " + grid.Rows.Count);
                // Row 10 lies beyond the three rows of the unique list, which is the case the
                // switch has to handle.
                grid.CurrentCell = grid.Rows[10].Cells[0];

                unique.Checked = true;
                // DoEvents lets the grid process the data-source change before its rows are
                // counted.
                Application.DoEvents();
                Assert.Equal(3, grid.Rows.Count);
                Assert.Equal(new[] { 40123456u, 40123458u, 71234567u }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((MobileMessageViewModel)r.DataBoundItem).SerialNumber).OrderBy(s => s).ToArray());
                unique.Checked = false;
                Application.DoEvents();
                Assert.Equal(12, grid.Rows.Count);
            }
        }

        /// <summary>
        /// Adding the page to a docked panel's controls must make it fill the panel and keep the
        /// grid inside the page's client area.
        /// </summary>
        [Fact]
        public void ThePageDockedInItsTabKeepsTheGridInsideIt()
        {
            using (var form = new Form { Width = 1000, Height = 740 })
            using (var page = new OrionQuickReadTabPage())
            {
                var tab = new Panel { Dock = DockStyle.Fill };
                form.Controls.Add(tab);
                form.Show();
                page.Add(tab.Controls);
                Application.DoEvents();
                Assert.Equal(tab.ClientSize, page.Size);
                Assert.True(page.ClientRectangle.Contains(page.Controls["grdReadings"].Bounds), "grid: " + page.Controls["grdReadings"].Bounds + " page: " + page.Size);
            }
        }

        /// <summary>
        /// Reads back the file Save writes to the ORION folder under Personal. The file name is the
        /// sortable "s" timestamp with colons turned into hyphens. If the clock has passed into the
        /// next second by the time the file is named, the name carries that second instead, so the
        /// name one second on is tried as well.
        /// </summary>
        private static string[] Save(Rig rig)
        {
            var folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ORION");
            var saved = DateTime.Now;
            rig.Page.Raise("Save");
            var file = System.IO.Path.Combine(folder, saved.ToString("s").Replace(':', '-') + " Quick Reads.csv");
            if (!System.IO.File.Exists(file))
            {
                file = System.IO.Path.Combine(folder, saved.AddSeconds(1).ToString("s").Replace(':', '-') + " Quick Reads.csv");
            }
            return System.IO.File.ReadAllLines(file);
        }

        /// <summary>
        /// Owns the mediator, the cache, the presenter and every link the cache creates, and
        /// disposes them together.
        /// </summary>
        private sealed class Rig : IDisposable
        {
            /// <summary>
            /// Keyed by the cache key's name; a second creation under the same name replaces the
            /// earlier entry.
            /// </summary>
            private readonly Dictionary<string, TransceiverLink> links = new Dictionary<string, TransceiverLink>();

            public Rig() : this(new FakePage()) { }

            public Rig(IOrionQuickReadTabPage page)
            {
                Mediator = new Mediator();
                // Each factory call makes a new TransceiverLink, records it under the key's name
                // and hands its protocol to the cache.
                Cache = new Cache<CacheKey, object>(key =>
                {
                    var link = new TransceiverLink();
                    links[key.Name] = link;
                    return link.Protocol;
                });
                // A real page gives null here, so Page and Model are usable only with the FakePage
                // constructor.
                Page = page as FakePage;
                Presenter = new OrionQuickReadTabPagePresenter(page, Cache, Mediator, () => null);
            }

            public Mediator Mediator { get; private set; }
            public Cache<CacheKey, object> Cache { get; private set; }
            public FakePage Page { get; private set; }
            public OrionQuickReadTabPagePresenter Presenter { get; private set; }
            /// <summary>
            /// Model is whatever was last set through the page's DataContext setter, cast to the
            /// Quick Read view model.
            /// </summary>
            public OrionQuickReadTabPageViewModel Model { get { return (OrionQuickReadTabPageViewModel)Page.Context; } }

            /// <summary>
            /// Throws KeyNotFoundException if the cache has not yet created a link under that name.
            /// </summary>
            public TransceiverLink Link(string name) { return links[name]; }

            /// <summary>
            /// Polls every 20 ms, pumping the message loop each time, and returns false once the
            /// deadline has passed. A condition that is already true returns at once.
            /// </summary>
            public bool WaitFor(Func<bool> condition, int milliseconds = 5000)
            {
                var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
                while (!condition())
                {
                    if (DateTime.UtcNow > until)
                    {
                        return false;
                    }
                    // Rows reach a real page through its message loop.
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                return true;
            }

            /// <summary>
            /// The presenter is disposed first, then each link the cache created.
            /// </summary>
            public void Dispose()
            {
                Presenter.Dispose();
                foreach (var link in links.Values)
                {
                    link.Dispose();
                }
            }
        }

        /// <summary>
        /// Records handlers by event name so a test can raise them. Adding a handler replaces the
        /// earlier one, and removing does nothing.
        /// </summary>
        internal sealed class FakePage : FakeView, IOrionQuickReadTabPage
        {
            private readonly Dictionary<string, EventHandler> handlers = new Dictionary<string, EventHandler>();

            public object Context { get; private set; }
            public IBindingList ReadingsDataSource { get; set; }
            public object DataContext { set { Context = value; } }

            public event EventHandler ClearGrid { add { Add("ClearGrid", value); } remove { } }
            public event EventHandler Details { add { Add("Details", value); } remove { } }
            public event EventHandler Save { add { Add("Save", value); } remove { } }
            public event EventHandler ToggleOrionMe { add { Add("ToggleOrionMe", value); } remove { } }
            public event EventHandler ToggleOrionCe { add { Add("ToggleOrionCe", value); } remove { } }
            /// <summary>
            /// SelectionChanged is an ordinary event, so Select throws NullReferenceException when
            /// nothing has subscribed.
            /// </summary>
            public event EventHandler<EventArgs<object>> SelectionChanged;

            /// <summary>
            /// Throws KeyNotFoundException for an event the presenter never subscribed to.
            /// </summary>
            public void Raise(string name) { handlers[name](this, EventArgs.Empty); }
            public void Select(object item) { SelectionChanged(this, new EventArgs<object>(item)); }
            private void Add(string name, EventHandler value) { handlers[name] = value; }

            public void ShowOn(string text, string caption) { }
        }
    }
}
