/*
 * Drives CE gas programming end to end against a CeEndpointRig built over a CeEndpointState, whose
 * fields the assertions read after each action. The first test goes through the page presenter and
 * its details-view actions. The second reads status into an OrionIRData with the static
 * OrionCeIRProgrammingPresenter.Read, attaches the gas status panel presenter, and scripts the
 * drive circle dialog through callbacks. Each step opens its own OrionCeIRCommunications on a new
 * rig link, so what one step writes is seen only by reading the endpoint state again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.CeProgramming
{
    public class CeProgrammingTests
    {
        /// <summary>
        /// IR Programming for a CE gas endpoint, as the page does it: Read falls through the ME
        /// family to CE and asks for the "CE Gas Integral" panel; Program clears the tamper flag
        /// and writes the typed reading (a second read shows it); High Power writes the endpoint's
        /// high power byte; Stop, Pause and Start change its radio mode, read back.
        /// </summary>
        [Fact]
        public void ReadProgramHighPowerStopPauseStartACeEndpoint()
        {
            // The serial 70123456 and reading 12345 passed here are the values the Read assertions
            // below expect back.
            var state = CeEndpointState.CreateDefault((int)EndpointType.GasIntegral, 70123456, 12345);
            // Setting bit 0x80 is what makes the first read report Tamper; after Program the whole
            // status byte is expected to be 0x02.
            state.Status |= 0x80; // tamper
            var settings = new Settings(new Mediator());
            var endpointSettings = new EndpointUtilitySettings(settings, new GasDriveCircle[0], new TestCircle[0]);
            var panels = new List<string>();
            var view = new FakePage();

            // The family factories are ME, CE, V5 and wM-Bus, in that order. Every one but CE
            // throws TimeoutException. The panel factory records each requested name, so the check
            // that follows proves exactly one panel was asked for.
            using (var rig = new CeEndpointRig(state))
            using (var page = new OrionIRProgrammingPagePresenter(view, new Mediator(),
                () => { throw new TimeoutException("no ME endpoint here"); },
                () => new OrionCeIRCommunications(rig.CreateLink()),
                () => { throw new TimeoutException("no V5 endpoint here"); },
                () => { throw new TimeoutException("no wM-Bus endpoint here"); },
                name => { panels.Add(name); return new FakeStatusPanel(); },
                endpointSettings, null, null, null))
            {
                view.RaiseRead();
                var data = view.DetailsView.Data;
                Assert.Equal(70123456u, data.SerialNumber);
                Assert.Equal(12345u, data.Reading);
                Assert.Equal("CE Gas Integral", data.EndpointType);
                var status = Assert.IsType<CeGasStatus>(data.Status);
                Assert.True(status.Tamper);
                Assert.Equal(new[] { "CE Gas Integral" }, panels);
                Assert.True(data.HighPowerVisible);
                Assert.False(data.ReadingReadOnly);

                // Program writes the value typed into this Data object, so it must be set before
                // the action is raised.
                data.Reading = 4321;
                view.DetailsView.Raise("Program");
                Assert.Equal(4321u, state.Reading);
                Assert.Equal(0x02, state.Status);
                // The presenter replaces Data with a fresh read after an action, so later checks
                // must go through view.DetailsView.Data rather than the old data variable.
                Assert.NotSame(data, view.DetailsView.Data);
                Assert.Equal(4321u, view.DetailsView.Data.Reading);
                Assert.False(view.DetailsView.Data.Status.Tamper);

                // The confirmation dialog is closed by a timer running in its modal loop.
                using (var closer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    closer.Tick += (sender, e) =>
                    {
                        // The collection is copied first because a form whose DialogResult is set
                        // closes and leaves Application.OpenForms during the loop.
                        foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.DialogResult = DialogResult.OK;
                    };
                    // The timer must start before Raise, since Raise blocks in the dialog's modal
                    // loop and only this timer's tick, run inside that loop, can end it.
                    closer.Start();
                    view.DetailsView.Raise("HighPower");
                }
                Assert.Equal(0x23, state.Memory[CeEndpointState.HighPowerAddress]);

                // Each radio action is checked against the raw mode byte in the endpoint state.
                // Stop and Start are also checked against the RadioStatus text read back
                // afterwards.
                view.DetailsView.Raise("Stop");
                Assert.Equal(0x0F, state.Mode);
                Assert.Equal("Sleep Mode", view.DetailsView.Data.RadioStatus);
                view.DetailsView.Raise("Pause");
                Assert.Equal(0x88, state.Mode);
                view.DetailsView.Raise("Start");
                Assert.Equal(0x00, state.Mode);
                Assert.Equal("Mobile Mode", view.DetailsView.Data.RadioStatus);
            }
        }

        /// <summary>
        /// The CE gas panel's Change Meter Information: the dialog lists the circles that pass
        /// every filter (type, units, dials, resolution, each replaced by key), and its Program
        /// writes the chosen circle's ratio and its rollover divided by the pressure factor, which
        /// the next status read shows; a cancelled dialog writes nothing.
        /// </summary>
        [Fact]
        public void DriveCircleFilterAndProgramming()
        {
            // Circle arguments are id, units, resolution, dials, rollover, counts and pulses. The
            // filters below keep circle 2 and then circle 4. Units ft3 with exactly 5 dials drops
            // 1 (4 dials), 3 (m3) and 4 (6 dials). Dials of at least 5 with resolution 1000 then
            // drops 2 (resolution 100).
            var circles = new[]
            {
                Circle(1, "ft3", 100, 4, 10000, 1, 50),
                Circle(2, "ft3", 100, 5, 100000, 1, 20),
                Circle(3, "m3", 1000, 5, 100000, 2, 5),
                Circle(4, "ft3", 1000, 6, 1000000, 3, 7),
            };
            var state = CeEndpointState.CreateDefault((int)EndpointType.GasIntegral, 70123456, 12345);
            var settings = new EndpointUtilitySettings(new Settings(new Mediator()), circles, new TestCircle[0]);
            var dialog = new FakeDriveCircleDialog();
            var panel = new FakeGasPanel();

            using (var rig = new CeEndpointRig(state))
            {
                // The read's communications are disposed before the panel presenter opens its own
                // through its factory.
                var data = new OrionIRData();
                using (var coms = new OrionCeIRCommunications(rig.CreateLink()))
                {
                    OrionCeIRProgrammingPresenter.Read(coms, data);
                }

                using (var presenter = new OrionCeGasStatusPanelPresenter(panel, new Mediator(),
                    () => new DriveCircleSelectionDialogPresenter(dialog, circles),
                    () => new OrionCeIRCommunications(rig.CreateLink()), settings))
                {
                    presenter.Attach(data, new FakePage());

                    // Display resets Accepted, runs this script and returns Accepted. The script
                    // ends by raising Select, after which the dialog is expected to be accepted.
                    dialog.OnDisplay = d =>
                    {
                        Assert.Equal(new[] { 1, 2, 3, 4 }, d.Listed.Select(c => c.ID));
                        d.Filter("units", c => c.IsCubicFoot);
                        d.Filter("dials", c => c.DialsQuantity == 5);
                        Assert.Equal(new[] { 2 }, d.Listed.Select(c => c.ID));
                        // The same key replaces the earlier dials predicate rather than adding a
                        // second one, because Filter assigns the dictionary entry.
                        d.Filter("dials", c => c.DialsQuantity >= 5);
                        d.Filter("Resolution", c => c.Resolution == 1000);
                        Assert.Equal(new[] { 4 }, d.Listed.Select(c => c.ID));
                        d.Model.GasDriveCircle = d.Listed.Single();
                        d.Model.PressureFactor = 2.0F;
                        d.RaiseSelect();
                    };
                    panel.RaiseChangeMeterInformation();
                    Assert.True(dialog.Accepted);
                    Assert.Equal(circles[3], data.GasDriveCircle);
                    Assert.Equal(2.0F, data.PressureFactor);

                    // This script picks circle 1 but never raises Select. Display therefore
                    // returns false, and data must keep circle 4.
                    dialog.OnDisplay = d => { d.Model.GasDriveCircle = circles[0]; };
                    panel.RaiseChangeMeterInformation();
                    Assert.Equal(circles[3], data.GasDriveCircle);
                }

                var again = new OrionIRData();
                using (var coms = new OrionCeIRCommunications(rig.CreateLink()))
                {
                    OrionCeIRProgrammingPresenter.Read(coms, again);
                }
                // Circle 4 has 3 counts, 7 pulses and a 1000000 rollover. With pressure factor 2.0
                // the read-back shows numerator 3, denominator 7 and rollover 1000000 / 2 =
                // 500000.
                var status = Assert.IsType<CeGasStatus>(again.Status);
                Assert.Equal(7, status.CounterDenominator);
                Assert.Equal(3, status.CounterNumerator);
                Assert.Equal(500000u, status.Rollover);
            }
        }

        private static GasDriveCircle Circle(int id, string units, double resolution, uint dials, uint rollover, byte counts, byte pulses)
        {
            return new GasDriveCircle
            {
                ID = id, Description = "Circle " + id, Units = units, Resolution = resolution, DialsQuantity = dials,
                Rollover = rollover, IndexIncrementCounts = counts, MeterPulsesPerIndexIncrement = pulses,
            };
        }

        #region Fakes

        /// <summary>
        /// The dialog keeps the view model and the latest circle list it was given, so the script
        /// can inspect what the presenter last listed.
        /// </summary>
        private sealed class FakeDriveCircleDialog : FakeView, IDriveCircleSelectionDialog
        {
            public Action<FakeDriveCircleDialog> OnDisplay;
            public DriveCircleSelectionDialogViewModel Model { get; private set; }
            public List<GasDriveCircle> Listed { get; private set; }
            public bool Accepted { get; private set; }
            public object DataContext { set { Model = value as DriveCircleSelectionDialogViewModel; } }
            public object DriveCircleDataSource { set { Listed = ((IEnumerable<GasDriveCircle>)value).ToList(); } }
            public bool Display() { Accepted = false; OnDisplay(this); return Accepted; }
            public void Ok() { Accepted = true; }
            public void Filter(string key, Func<GasDriveCircle, bool> predicate)
            {
                // The handler is given an action that stores the predicate under its key. The
                // Listed checks after each call show that the presenter then pushes a new
                // DriveCircleDataSource.
                ChangeFilter(this, new EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>>(filters => filters[key] = predicate));
            }
            public void RaiseSelect() { Select(this, EventArgs.Empty); }
            public event EventHandler<EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>>> ChangeFilter;
            public event EventHandler Select;
            /// <summary>
            /// The empty accessors drop every subscription, so this event can never fire.
            /// </summary>
            public event EventHandler SelectMeterDirection { add { } remove { } }
        }

        private sealed class FakeGasPanel : FakeView, IOrionCeGasStatusPanel
        {
            public object DataContext { set { } }
            public void RaiseChangeMeterInformation() { ChangeMeterInformation(this, EventArgs.Empty); }
            public event EventHandler ChangeMeterInformation;
        }

        #endregion
    }
}
