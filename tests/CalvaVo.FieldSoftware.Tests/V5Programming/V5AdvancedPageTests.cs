using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.V5Programming
{
    public class V5AdvancedPageTests
    {
        /// <summary>
        /// The V5 options below the IR Programming page, built by the page on a V5 read, against
        /// the V5 stand-in core: the title is LTE below serial 120000000 and LTE-M from it on;
        /// Set Type is offered only in EngineeringMode; Set Time writes the laptop's time to the
        /// endpoint and shows the time read back; Set Type to pulse, then encoder, sets the
        /// endpoint's meter mode and shows the type read back.
        /// </summary>
        [Fact]
        public void TitleSetTimeAndSetTypeInEngineeringMode()
        {
            // Serial 119999999 is one below the 120000000 boundary, so the first read shows the
            // LTE title. RTR starts the meter mode as standard, so IsPulse is false.
            var state = V5EndpointState.CreateDefault(119999999, 45678, (int)EndpointType.RTR);
            // The clock starts 3 days (259200 s) behind. A Set Time that changed nothing would
            // therefore fail the ±5 s checks.
            state.ClockOffsetSeconds = -3 * 24 * 3600;
            // The settings start with EngineeringMode off, as asserted below, and the test turns
            // it on later.
            var settings = new EndpointUtilitySettings(new Settings(new Mediator()), new GasDriveCircle[0], new TestCircle[0]);
            var view = new FakePage();
            var options = new FakeV5OptionsView();
            using (var rig = new V5EndpointRig(state))
            using (var page = new OrionIRProgrammingPagePresenter(view, new Mediator(),
                () => { throw new TimeoutException("not ME"); },
                () => { throw new TimeoutException("not CE"); },
                () => new OrionCellularV5IRCommunications(rig.CreateLink()),
                () => { throw new TimeoutException("not wM-Bus"); },
                name => new FakeStatusPanel(), settings, () => null, () => null, null, null, () => options))
            {
                view.RaiseRead();
                // The model is taken right after the read, since the read sets the options view's
                // DataContext.
                var model = options.Model;
                Assert.Equal("ORION Cellular LTE Options", model.SectionText);
                Assert.False(model.EngineeringMode);

                // Dialogs.Answering clicks Cancel or OK on any TextDialog that appears. Empty
                // means Set Time showed none.
                Assert.Empty(Dialogs.Answering(() => options.Raise("SetTime"), "Cancel", "OK"));
                Assert.InRange((state.Now - DateTime.UtcNow).TotalSeconds, -5, 5);
                // The displayed time is parsed as local time and converted to UTC, then held to
                // the same ±5 s as the endpoint's clock.
                Assert.InRange((DateTime.Parse(model.EndpointDateTime).ToUniversalTime() - DateTime.UtcNow).TotalSeconds, -5, 5);
                Assert.True(model.OrionIrData.ActionsEnabled);

                state.Values[V5Keys.DeviceID] = V5EndpointState.U32(120000000);
                // This is set before the read because the view model's EngineeringMode flag is
                // asserted after it.
                settings.EngineeringMode = true;
                view.RaiseRead();
                model = options.Model;
                Assert.Equal("ORION Cellular LTE-M Options", model.SectionText);
                Assert.True(model.EngineeringMode);
                Assert.False(model.IsPulse);

                // Choosing pulse should set meter mode MeterPt500 and read back Pulse as the
                // endpoint type.
                model.IsPulse = true;
                Assert.Empty(Dialogs.Answering(() => options.Raise("SetType"), "Cancel", "OK"));
                Assert.Equal(V5EndpointState.MeterPt500, state.Values[V5Keys.MeterMode][0]);
                Assert.Equal(EndpointType.Pulse, model.OrionIrData.Status.EndpointType);
                Assert.True(model.IsPulse);

                // Switching back to encoder should restore MeterStandard and read back RTR.
                model.IsEncoder = true;
                Assert.Empty(Dialogs.Answering(() => options.Raise("SetType"), "Cancel", "OK"));
                Assert.Equal(V5EndpointState.MeterStandard, state.Values[V5Keys.MeterMode][0]);
                Assert.Equal(EndpointType.RTR, model.OrionIrData.Status.EndpointType);
                Assert.False(model.IsPulse);
                Assert.True(model.OrionIrData.ActionsEnabled);
            }
        }

        /// <summary>
        /// Each event keeps only one handler: add replaces the stored one instead of combining
        /// them. Raise throws KeyNotFoundException for a name with no handler.
        /// </summary>
        private sealed class FakeV5OptionsView : FakeView, IOrionV5CellularAdvancedIrView
        {
            private readonly Dictionary<string, EventHandler> handlers = new Dictionary<string, EventHandler>();
            public OrionV5CellularAdvancedIrViewModel Model { get; private set; }
            /// <summary>
            /// A value of any other type leaves Model null.
            /// </summary>
            public object DataContext { set { Model = value as OrionV5CellularAdvancedIrViewModel; } }
            public void Raise(string name) { handlers[name](this, EventArgs.Empty); }
            public event EventHandler SetTime { add { handlers["SetTime"] = value; } remove { handlers.Remove("SetTime"); } }
            public event EventHandler SetType { add { handlers["SetType"] = value; } remove { handlers.Remove("SetType"); } }
        }
    }
}
