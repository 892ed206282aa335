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
        [Fact]
        public void ReadProgramPauseStopStartWithTheNetworkTest()
        {
            var state = V5EndpointState.CreateDefault(70123456, 45678, (int)EndpointType.RTR);
            var settings = new Settings(new Mediator());
            settings["ActivateViaIR"] = "True";
            var endpointSettings = new EndpointUtilitySettings(settings, new GasDriveCircle[0], new TestCircle[0]);
            var view = new FakePage();
            var dialog = new FakeNetworkTestDialog();
            var mediator = new Mediator();
            using (var rig = new V5EndpointRig(state))
            {
                Func<IOrionCellularV5IRCommunications> v5 = () => new OrionCellularV5IRCommunications(rig.CreateLink());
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
                    Assert.Equal("LTE RTR", data.EndpointType);
                    Assert.Equal(FirmwareType.OrionCellularV5, data.FirmwareVersion.Type);

                    data.Reading = 55555;
                    view.DetailsView.Raise("Program");
                    Assert.Equal(55555u, state.Reading);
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
            }
        }

        private static OperatingMode ReadMode(Func<IOrionCellularV5IRCommunications> v5)
        {
            using (var coms = v5())
            {
                return coms.GetOperatingMode();
            }
        }

        /// <summary>
        /// The network test's rules, one pass each against the stand-in's session lines: a bad
        /// encoder read fails only that step; an ERROR line fails the step it comes in and ends the
        /// test (the endpoint shuts its modem down itself); no line for IdleTimeout, or a test
        /// longer than TestTimeout, fails the step it stopped at and turns the network power off.
        /// Every ending offers Retry.
        /// </summary>
        [Fact]
        public void NetworkTestStepsFailOnErrorLinesAndOnTimeouts()
        {
            var state = V5EndpointState.CreateDefault(70123456, 45678, 1);
            using (var rig = new V5EndpointRig(state))
            {
                var encoder = RunNetworkTest(rig, "encoder", TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(1));
                Assert.Equal(StartupTaskState.Failure, encoder.CheckingEncoder);
                Assert.Equal(StartupTaskState.Complete, encoder.StartingModem);
                Assert.Equal(StartupTaskState.Complete, encoder.Registering);
                Assert.Equal(StartupTaskState.Complete, encoder.SendingData);
                Assert.Equal(1, state.Values[V5Keys.NetworkPowerStatus][0]);

                var register = RunNetworkTest(rig, "register", TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(1));
                Assert.Equal(StartupTaskState.Complete, register.CheckingEncoder);
                Assert.Equal(StartupTaskState.Complete, register.StartingModem);
                Assert.Equal(StartupTaskState.Failure, register.Registering);
                Assert.Equal(StartupTaskState.Pending, register.SendingData);

                var silent = RunNetworkTest(rig, "silent", TimeSpan.FromMinutes(3), TimeSpan.FromSeconds(2));
                Assert.Equal(StartupTaskState.Failure, silent.CheckingEncoder);
                Assert.Equal(StartupTaskState.Pending, silent.StartingModem);
                Assert.Equal(0, state.Values[V5Keys.NetworkPowerStatus][0]);

                rig.Endpoint.LineInterval = TimeSpan.FromSeconds(1);
                var slow = RunNetworkTest(rig, "ok", TimeSpan.FromSeconds(2.5), TimeSpan.FromMinutes(1));
                Assert.Equal(StartupTaskState.Complete, slow.CheckingEncoder);
                Assert.Equal(StartupTaskState.Failure, slow.StartingModem);
                Assert.Equal(StartupTaskState.Pending, slow.SendingData);
                Assert.Equal(0, state.Values[V5Keys.NetworkPowerStatus][0]);

                foreach (var model in new[] { encoder, register, silent, slow })
                {
                    Assert.True(model.RetryVisible);
                    Assert.Equal("Finish", model.CancelText);
                }
            }

            // Retry sets the steps back to Pending; the dialog's step then shows no icon, so a
            // second failure shows its icon again.
            using (var dialog = new NetworkTestDialog())
            {
                dialog.CheckingEncoder = StartupTaskState.Failure;
                dialog.CheckingEncoder = StartupTaskState.Pending;
                Assert.Equal(StartupTaskState.Pending, dialog.CheckingEncoder);
            }
        }

        /// <summary>
        /// Powers the network on, starts a session ending as outcome says, and runs one pass
        /// of the network test dialog over it, after the lines and replies of the pass before.
        /// </summary>
        private static NetworkTestInputViewModel RunNetworkTest(V5EndpointRig rig, string outcome, TimeSpan testTimeout, TimeSpan idleTimeout)
        {
            while (rig.Endpoint.PendingLineCount > 0) Thread.Sleep(50);
            Thread.Sleep(200);
            rig.DiscardSent();
            rig.Endpoint.State.Values[V5Keys.NetworkPowerStatus] = V5EndpointState.U16(1);
            var settings = new EndpointUtilitySettings(new Settings(new Mediator()), new GasDriveCircle[0], new TestCircle[0]);
            var dialog = new FakeNetworkTestDialog();
            var model = new NetworkTestInputViewModel();
            using (var coms = new OrionCellularV5IRCommunications(rig.CreateLink()))
            using (var presenter = new NetworkTestDialogPresenter(dialog, model, new Mediator(), settings) { TestTimeout = testTimeout, IdleTimeout = idleTimeout })
            {
                rig.Endpoint.StartNetworkTest(outcome);
                presenter.Display(coms, new FakeView(), new OrionIRData());
            }
            return model;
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
    }
}
