using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Shell;
using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.View
{
    public class WinFormsConfiguration : ConfigurationExpression
    {
        public WinFormsConfiguration()
        {
            // Keeps this assembly's resource strings in step with the global culture; without it,
            // text loaded after a culture change stays in the previous language.
            GlobalResources.OnCultureChangedActions.Add(value => WinForms.Properties.Resources.Culture = value);

            For<ICursorChanger>().Use<WinFormsCursorChanger>();
            For<ISelectionDialogDisplayer>().Use<SelectionDialogDisplayer>();
            For<ITextDialogDisplayer>().Use<TextDialogDisplayer>();
            For<ITextEntryDialogDisplayer>().Use<TextEntryDialogDisplayer>();

            // The shell is the only registration here marked Singleton, so every resolve shares
            // one menu host.
            For<IApplicationShell>().Use<MenuHost>().Singleton();
            For<ITextDialog>().Use<TextDialog>();
            For<IProgressReporterForm>().Use<ProgressReporterForm>();
            For<ITextEntryDialog>().Use<TextEntryDialog>();
            For<IMenuSelectionPage>().Use<MenuSelectionPage>();
            For<IDeviceSettingPage>().Use<DeviceSettingsPage>();
            For<ITimeVerificationPage>().Use<TimeVerificationPage>();
            For<IKioskPage>().Use<KioskPage>();

            For<IExtendedStatusForm>().Use<ExtendedStatusForm>();
            For<IAdeExtendedStatusControl>().Use<ADEExtendedStatusControl>();
            For<IElcdExtendedStatusControl>().Use<ELCDExtendedStatusControl>();
            For<IMagMeterExtendedStatusControl>().Use<MagMeterExtendedStatusControl>();
            For<IGasExtendedStatusControl>().Use<GasExtendedStatusControl>();
            For<IPermalogExtendedStatusControl>().Use<PermalogExtendedStatusControl>();
            For<IRtrExtendedStatusControl>().Use<RTRExtendedStatusControl>();
            
            For<IGasDriveCircleSelectionDialog>().Use<GasDriveCircleDialog>();
            
            // Adds the exit module as a named IModule entry instead of a single mapping, so it
            // sits alongside other modules.
            For<IModule>().Add<ExitApplicationModule>().Named("ExitApplication");
        }
    }
}
