/*
 * Checks two radio presenters against a transceiver link: the RF endpoint details presenter,
 * driven through FakeDetailsDialog, and the Radio Raw presenter, driven through FakeRawPage. Each
 * fake stores the presenter's handlers and view model, and tests raise the handlers by name or
 * through RaiseSend. Steps that may show a TextDialog run inside Answering, whose Windows Forms
 * timer presses OK on each visible dialog and collects its caption. The raw page collects lines
 * under a lock, which the test also takes when reading them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Orion.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.View;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.QuickRead
{
    /// <summary>
    /// RF endpoint details and Radio Raw through their presenters, over the program's
    /// TransceiverProtocol and TcpCommunications on loopback to the stand-in transceiver core.
    /// </summary>
    public class RadioDetailsAndRawTests
    {
        /// <summary>
        /// Every cache key returns the same link's protocol. The panel factory records each
        /// requested panel type. Because OnDisplay raises the dialog's events, the model holds
        /// status, version, GPS and flow-rate results once Display returns.
        /// </summary>
        [Fact]
        public void RFDetailsReadStatusVersionGpsAndRunsAFlowRateStudy()
        {
            using (var link = new TransceiverLink())
            {
                var cache = new Cache<CacheKey, object>(key => link.Protocol);
                var panels = new List<string>();
                var dialog = new FakeDetailsDialog();
                using (var presenter = new OrionMeRFAdvancedEndpointDetailsPresenter(dialog, cache, type => { panels.Add(type); return new FakeStatusPanel(); }, new Mediator()))
                {
                    dialog.OnDisplay = () =>
                    {
                        dialog.Raise("GetExtendedStatus");
                        dialog.Raise("GetVersion");
                        dialog.Raise("GetLocation");
                        // Wrapped in Answering so any TextDialog shown while the study starts is
                        // closed with OK instead of blocking the test.
                        Answering(() => dialog.Raise("StartFlowRateStudy"));
                        dialog.Raise("GetFlowRateStudy");
                    };
                    presenter.Display(40123456u);

                    var model = dialog.Model;
                    // Exactly one status panel, of type "ME ADE", is requested during the display.
                    Assert.Equal(new[] { "ME ADE" }, panels);
                    Assert.Equal("3.12", model.Version);
                    Assert.True(model.TextVisible);
                    Assert.StartsWith("51.50", model.GpsLattitude);
                    Assert.True(model.FlowRateVisible);
                    Assert.Equal(40123456u, model.FirstFlowStudyResult.SerialNumber);
                    Assert.True(model.SaveFlowRateStudyEnabled);
                    Assert.True(model.FirmwareVersionVisible && model.GPSLocationVisible && model.FlowRateStudyVisible);

                    var file = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ORION", "RecFlowStudy.xml"));
                    // Counts the FlowRateStudy elements already in RecFlowStudy.xml, or zero when
                    // the file is missing, so the check also holds where studies were saved
                    // before.
                    var before = file.Exists ? System.Xml.Linq.XElement.Load(file.FullName).Elements("FlowRateStudy").Count() : 0;
                    dialog.OnDisplay = () => Answering(() => dialog.Raise("SaveFlowRateStudy"));
                    // Calling OnDisplay directly raises SaveFlowRateStudy without a second
                    // Display. The save must append exactly one element and turn Save off.
                    dialog.OnDisplay();
                    file.Refresh();
                    Assert.Equal(before + 1, System.Xml.Linq.XElement.Load(file.FullName).Elements("FlowRateStudy").Count());
                    Assert.False(model.SaveFlowRateStudyEnabled);

                    // A V5 serial number hides version, GPS and the flow-rate study.
                    dialog.OnDisplay = () => { };
                    presenter.Display(100000001u);
                    Assert.False(model.FirmwareVersionVisible || model.GPSLocationVisible || model.FlowRateStudyVisible);
                }
            }
        }

        /// <summary>
        /// The raw page cannot send until a RadioCommunicationsOpened message carrying the link's
        /// protocol arrives through the mediator.
        /// </summary>
        [Fact]
        public void RadioRawShowsPacketsBySourceSendsTypedHexAndRefusesMalformedHex()
        {
            using (var link = new TransceiverLink())
            {
                var mediator = new Mediator();
                var page = new FakeRawPage();
                using (new OrionRadioRawTabPagePresenter(page, mediator))
                {
                    var model = (OrionRadioRawTabPageViewModel)page.Context;
                    Assert.False(model.SendEnabled);
                    mediator.Publish(new RadioCommunicationsOpened(link.Protocol, "OrionMe"));
                    Assert.True(model.SendEnabled);

                    // Filtered on a source: only its packets (and the transceiver's own, source 0).
                    model.Source = 40123458u;
                    link.Core.SendMobileMessages();
                    Assert.True(WaitFor(() => page.Lines.Count > 0));
                    // After the first line appears, a 300 ms pause lets other packets arrive, so
                    // the filter is checked against all of them.
                    System.Threading.Thread.Sleep(300);
                    lock (page.Lines)
                    {
                        Assert.All(page.Lines, line => Assert.StartsWith("52 00 13 00 00 00 00 42 3C 64 02", line.Key));
                        Assert.All(page.Lines, line => Assert.Equal(Color.Blue, line.Value));
                    }

                    // Send: the typed frame (firmware version request to 40123456), echoed in green,
                    // then the acknowledgement and the endpoint's reply of the expected type 0D.
                    page.Lines.Clear();
                    model.Source = null;
                    // The assertions that follow do not wait, so the echo, the acknowledgement and
                    // the type 0D reply must all be written before RaiseSend returns.
                    page.RaiseSend("54 00 0D 40 3C 64 02 00 00 00 00 31 00 00 00 00 74 0D", "0D");
                    Assert.Equal(Color.Green, page.Lines[0].Value);
                    Assert.Equal("54 00 0D 40 3C 64 02 00 00 00 00 31 00 00 00 00 74 0D", page.Lines[0].Key);
                    Assert.Contains(page.Lines, line => line.Key.StartsWith("52 00 0D 00 00 00 00 40 3C 64 02 0D 03 0C"));

                    // Malformed: an odd digit count, a response type not of two digits or a
                    // non-hex pair is refused with a message and nothing is sent.
                    page.Lines.Clear();
                    // Each malformed case shows one dialog captioned Error Sending Command, four
                    // in all, and writes no line.
                    var shown = Answering(() => page.RaiseSend("54 00 0", "0D"));
                    shown.AddRange(Answering(() => page.RaiseSend("54 00", "D")));
                    shown.AddRange(Answering(() => page.RaiseSend("54 ZZ", "0D")));
                    shown.AddRange(Answering(() => page.RaiseSend("54 00", "0G")));
                    Assert.Equal(Enumerable.Repeat("Error Sending Command", 4), shown);
                    Assert.Empty(page.Lines);
                }
            }
        }

        /// <summary>
        /// Returns the condition's last value, so a condition that turns true right at the deadline
        /// still passes. This wait does not pump messages.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            var until = DateTime.UtcNow.AddSeconds(5);
            while (!condition() && DateTime.UtcNow < until)
            {
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// Runs action, pressing OK on each TextDialog it shows; returns the dialogs' captions.
        /// </summary>
        private static List<string> Answering(Action action)
        {
            var captions = new List<string>();
            // A Windows Forms timer ticks through the thread's message loop, so it fires while a
            // modal dialog opened by action runs that loop. Setting DialogResult closes the dialog
            // and lets action continue.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // A dialog still visible on a later tick is recorded again.
                    foreach (var dialog in Application.OpenForms.OfType<TextDialog>().Where(d => d.Visible).ToList())
                    {
                        captions.Add(dialog.Text);
                        dialog.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                action();
            }
            return captions;
        }

        /// <summary>
        /// Stores one handler per event name, and runs OnDisplay when the presenter displays the
        /// dialog.
        /// </summary>
        private sealed class FakeDetailsDialog : FakeView, IOrionMeRFAdvancedEndpointDetailsDialog
        {
            private readonly Dictionary<string, EventHandler> handlers = new Dictionary<string, EventHandler>();

            public OrionMeRFAdvancedEndpointDetailsViewModel Model { get; private set; }
            /// <summary>
            /// A value that is not an OrionMeRFAdvancedEndpointDetailsViewModel, null included,
            /// leaves Model unchanged.
            /// </summary>
            public object DataContext { set { Model = value as OrionMeRFAdvancedEndpointDetailsViewModel ?? Model; } }
            public Action OnDisplay { get; set; }

            public event EventHandler GetExtendedStatus { add { handlers["GetExtendedStatus"] = value; } remove { } }
            public event EventHandler GetVersion { add { handlers["GetVersion"] = value; } remove { } }
            public event EventHandler GetLocation { add { handlers["GetLocation"] = value; } remove { } }
            public event EventHandler GetFlowRateStudy { add { handlers["GetFlowRateStudy"] = value; } remove { } }
            public event EventHandler StartFlowRateStudy { add { handlers["StartFlowRateStudy"] = value; } remove { } }
            public event EventHandler SaveFlowRateStudy { add { handlers["SaveFlowRateStudy"] = value; } remove { } }

            public void Raise(string name) { handlers[name](this, EventArgs.Empty); }
            public void Display() { OnDisplay(); }
            public void Attach(IChildView child) { }
        }

        /// <summary>
        /// Keeps only the last Send handler and collects each written line with its colour.
        /// </summary>
        private sealed class FakeRawPage : FakeView, IOrionRadioRawTabPage
        {
            private EventHandler<EventArgs<string, string>> send;

            public FakeRawPage() { Lines = new List<KeyValuePair<string, Color>>(); }

            public object Context { get; private set; }
            public object DataContext { set { Context = value; } }
            public List<KeyValuePair<string, Color>> Lines { get; private set; }

            public event EventHandler<EventArgs<string, string>> Send { add { send = value; } remove { } }

            public void RaiseSend(string data, string responseType) { send(this, new EventArgs<string, string>(data, responseType)); }

            /// <summary>
            /// Lines are added under the same lock the test takes when checking them.
            /// </summary>
            public void WriteLineToConsole(string text, Color color)
            {
                lock (Lines)
                {
                    Lines.Add(new KeyValuePair<string, Color>(text, color));
                }
            }
        }
    }
}
