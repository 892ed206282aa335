/*
 * Checks that a ten-byte mag meter status parses into MagMeterExtendedStatus with the expected
 * fields and flags, and that it serializes back to the same bytes. It then builds the
 * application's IoC container and resolves the IR Programming page and the status panel presenter
 * registered for the mag meter key. The presenter attaches the parsed status to the page's status
 * host inside a shown form, and the test finds the rendered controls by their text. The container
 * is also installed as the static Container.Instance, where it stays after the test ends.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Shell;
using CalvaVo.FieldSoftware.View;
using Xunit;
using ModelSettings = CalvaVo.FieldSoftware.Model.Settings;

namespace CalvaVo.FieldSoftware.Tests.MagMeter
{
    public class MagMeterStatusTests
    {
        /// <summary>
        /// A mag meter's ten status bytes, as IR Programming shows them: Status.Parse decodes the
        /// mag meter layout (stubs/README.md) and writes the same bytes back; the panel registered
        /// for "ME Mag Meter" (and its dual) shows the decoded values and flags in the page's
        /// status host; Removal is the empty pipe flag.
        /// </summary>
        [Fact]
        public void MagMeterStatusIsDecodedAndShownByItsPanel()
        {
            // Encoder error, reverse flow; 15 mm, m3, resolution code 9 (0.1), 6 dials, M5000,
            // bidirectional, secondary flow total 0x010203, empty pipe, detector alarm, full scale.
            var bytes = new byte[] { 0x4B, 0x06, 0x04, 0x92, 0x53, 0x01, 0x02, 0x03, 0x00, 0x45 };
            // Parse gets a copy, so the original array stays intact for the round-trip comparison
            // with ToArray at the end.
            var status = Assert.IsType<MagMeterExtendedStatus>(Status.Parse((byte[])bytes.Clone()));
            Assert.Equal(MagMeterSize.FifteenMillimeters, status.MeterSize);
            Assert.Equal(MagMeterUnitOfMeasure.M3, status.UnitOfMeasure);
            // Compared to 10 decimal places, since the resolution is a double.
            Assert.Equal(0.1, status.Resolution.Value, 10);
            Assert.Equal((byte)6, status.Dials);
            // 1,000,000 is 10 to the sixth, matching the six dials asserted just above.
            Assert.Equal(1000000u, status.EstimatedRollover);
            Assert.Equal(MagMeterProductCode.M5000, status.ProductCode);
            Assert.Equal(MagMeterMeasuringMode.Bidirectional, status.MeasuringMode);
            Assert.Equal(0x010203u, status.SecondaryFlowTotal);
            Assert.True(status.EmptyPipe && status.DetectorAlarm && status.FullScaleFlow);
            Assert.False(status.ADERangeAlarm || status.RolloverErrorAlarm || status.RolloverStatusAlarm || status.FlowSimulationStatus);
            Assert.True(status.EncoderError && status.ReverseFlow && !status.Leak);
            Assert.Equal(bytes, status.ToArray());

            // Resolution code 0: none; dials 0: not reported, the base estimate stands.
            var bare = (MagMeterExtendedStatus)Status.Parse(new byte[] { 0x41, 0x10, 0, 0x02, 0, 0, 0, 0, 0, 0 });
            Assert.Null(bare.Resolution);
            Assert.Equal((byte)0, bare.Dials);
            Assert.Equal(7, bare.EstimatedDials);

            // Removes an entry from a static default collection before the container is built; the
            // change is not undone, so it persists for the rest of the test process.
            ModelSettings.DefaultAssignments.Remove("Password");
            var container = new Container(config =>
            {
                config.Registry<FieldSoftwareConfiguration>().Registry<ShellConfiguration>();
                config.Registry<WinFormsConfiguration>().Registry<OrionConfiguration>().Registry<OrionEndpointUtilityConfiguration>();
            });
            Container.Instance = container;

            var page = (OrionIRProgrammingPage)container.GetInstance<IOrionIRProgrammingPage>();
            using (var form = new Form { Width = 1000, Height = 740 })
            using (var presenter = container.GetInstance<IStatusPanelPresenter>("ME Mag Meter"))
            {
                // Assert.Same on Type objects passes only when both keys resolve to the same
                // presenter class, since the runtime keeps a single Type instance per type.
                Assert.Same(presenter.GetType(), container.GetInstance<IStatusPanelPresenter>("ME Dual Mag Meter").GetType());
                form.Controls.Add(page);
                form.Show();
                presenter.Attach(new OrionIRData { Status = status }, page.StatusPanelHost);
                // Processes pending window messages so the panel's queued updates run before its
                // controls are searched.
                Application.DoEvents();

                // Searches all nested controls; Single fails the test unless exactly one panel has
                // that name.
                var panel = form.Controls.Find("OrionMeMagMeterStatusPanel", true).Single();
                // Looks up a control by its displayed text among the panel's descendants; Single
                // throws on zero or several matches, so each NotNull below also proves the text
                // appears exactly once.
                Func<string, Control> find = text => Descendants(panel).Single(item => item.Text == text);
                Assert.True(((CheckBox)find("Removal")).Checked);
                Assert.True(((CheckBox)find("Detector Alarm")).Checked);
                Assert.True(((CheckBox)find("Reverse Flow")).Checked);
                Assert.False(((CheckBox)find("Range Alarm")).Checked);
                Assert.False(find("Range Alarm").Enabled);
                Assert.NotNull(find("FifteenMillimeters"));
                Assert.NotNull(find("M5000"));
                Assert.NotNull(find("0.1"));
                // 0x010203 is 1*65536 + 2*256 + 3 = 66051, so the panel must show the secondary
                // total in decimal.
                Assert.NotNull(find(0x010203.ToString()));
                Assert.NotNull(find("Bidirectional"));
            }
        }

        /// <summary>
        /// Depth-first in pre-order: each child is yielded before its own subtree, by recursion
        /// into that child.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var item in Descendants(child)) yield return item;
            }
        }
    }
}
