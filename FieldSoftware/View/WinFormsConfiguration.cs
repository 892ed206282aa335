/*
 * Maps the shell's view, dialog and form interfaces to their WinForms implementations in the IoC
 * container, all declared in the constructor so they exist once this configuration object is
 * built. Only the two shells get the Singleton lifetime; every other mapping carries no lifetime
 * call here. It also ties the WinForms resource culture to the program's global culture changes.
 */
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Shell;
using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.View
{
    public partial class WinFormsConfiguration : ConfigurationExpression
    {
        public WinFormsConfiguration()
        {
            // Each culture change passed through GlobalResources also sets the culture of the
            // WinForms Properties.Resources class, so strings looked up there afterwards come from
            // the new culture.
            GlobalResources.OnCultureChangedActions.Add(value => WinForms.Properties.Resources.Culture = value);

            For<ICursorChanger>().Use<WinFormsCursorChanger>();
            For<ISelectionDialogDisplayer>().Use<SelectionDialogDisplayer>();
            For<ITextDialogDisplayer>().Use<TextDialogDisplayer>();
            For<ITextEntryDialogDisplayer>().Use<TextEntryDialogDisplayer>();

            // The shells are the only registrations here marked Singleton, so every resolve shares
            // one main window (the tabbed shell of this program; the menu host of the handheld one).
            For<IApplicationShell>().Use<TabbedMdiApplicationShell>().Singleton();
            For<IMenuHostShell>().Use<MenuHost>().Singleton();
            For<ITextDialog>().Use<TextDialog>();
            For<ITextEntryDialog>().Use<TextEntryDialog>();
            For<ITimeVerificationPage>().Use<TimeVerificationPage>();
            ConfigureMenuListBoxViews();

            // The settings area of the tabbed shell.
            For<ISplashForm>().Use<SplashForm>();
            For<IRichTextLicenseForm>().Use<RichTextLicenseForm>();
            For<IRichTextMessageDisplayer>().Use<RichTextMessageDisplayer>();
            For<IVerticalTabControl>().Use<VerticalTabControl>();
            For<IDeviceSettingsPane>().Use<DeviceSettingsPane>();
            For<IAddDeviceForm>().Use<AddDeviceForm>();

            For<IExtendedStatusForm>().Use<ExtendedStatusForm>();
            For<IAdeExtendedStatusControl>().Use<ADEExtendedStatusControl>();
            For<IElcdExtendedStatusControl>().Use<ELCDExtendedStatusControl>();
            For<IMagMeterExtendedStatusControl>().Use<MagMeterExtendedStatusControl>();
            For<IGasExtendedStatusControl>().Use<GasExtendedStatusControl>();
            For<IPermalogExtendedStatusControl>().Use<PermalogExtendedStatusControl>();
            For<IRtrExtendedStatusControl>().Use<RTRExtendedStatusControl>();
            
            For<IGasDriveCircleSelectionDialog>().Use<GasDriveCircleDialog>();
            
            // Add with Named registers ExitApplicationModule as one of possibly several IModule
            // entries, found under the name ExitApplication, rather than as the single default for
            // IModule.
            For<IModule>().Add<ExitApplicationModule>().Named("ExitApplication");
        }

        /// <summary>
        /// Registers the views built on MenuListBox (WinFormsConfiguration.MenuListBox.cs).
        /// </summary>
        partial void ConfigureMenuListBoxViews();
    }
}
