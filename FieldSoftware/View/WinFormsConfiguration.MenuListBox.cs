/*
 * Maps each of four shell view interfaces to the WinForms form or page class that the container
 * supplies when that interface is requested.
 */
using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.View
{
    public partial class WinFormsConfiguration
    {
        partial void ConfigureMenuListBoxViews()
        {
            For<IProgressReporterForm>().Use<ProgressReporterForm>();
            For<IMenuSelectionPage>().Use<MenuSelectionPage>();
            For<IDeviceSettingPage>().Use<DeviceSettingsPage>();
            For<IKioskPage>().Use<KioskPage>();
        }
    }
}
