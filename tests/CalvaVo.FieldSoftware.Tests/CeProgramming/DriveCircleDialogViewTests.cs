using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.CeProgramming
{
    public class DriveCircleDialogViewTests
    {
        /// <summary>
        /// The drive circle dialog the CE gas panel opens: it builds from its layout resources,
        /// and a cleared or unreadable pressure factor counts as 0 (which OK turns into 1.0)
        /// instead of ending the program from Mono's binding.
        /// </summary>
        [Fact]
        public void DialogBuildsAndTakesAClearedPressureFactor()
        {
            using (var dialog = new GasDriveCircleSelectionDialog())
            {
                var model = new DriveCircleSelectionDialogViewModel();
                model.PressureFactor = 1.0F;
                model.Synchronizer = dialog;
                dialog.Show();
                dialog.DataContext = model;
                dialog.DriveCircleDataSource = new[] { new GasDriveCircle { ID = 1, Description = "Int 2 ft3 x 100 4 Dial", Units = "ft3" } }.ToList();

                var pressureFactor = (TextBox)dialog.Controls.Find("textBox1", true).Single();
                pressureFactor.Text = "1.25";
                Assert.Equal(1.25F, model.PressureFactor);
                pressureFactor.Text = "";
                Assert.Equal(0F, model.PressureFactor);
                pressureFactor.Text = "x";
                Assert.Equal(0F, model.PressureFactor);
            }
        }
    }
}
