namespace CalvaVo.FieldSoftware.OrionEndpointUtility
{
    using Collections;
    using Presenter;
    using Shell;

    /// <summary>
    /// Implements IModule for EndpointutilityModule.
    /// </summary>
    public class OrionEndpointUtilityModule : IModule
    {
        #region Methods
        /// <summary>
        /// Connect to the host application: its title, the three applications and the module's
        /// settings pane.
        /// </summary>
        public void Connect(IocContainer.IContainer container)
        {
            // ApplicationShellPresenter injects itself as the IModuleHost before it connects the
            // modules.
            host = container.GetInstance<IModuleHost>();
            host.Title = Properties.Resources.Application_Title;

            // Each application is the IChildPresenter registered under its name (see
            // OrionEndpointUtilityConfiguration); one not registered yet opens a pane saying so.
            foreach (var name in new[] { "IR Programming", "Quick Read", "Radio Raw", "Profile Extraction" })
            {
                var applicationName = name;
                host.ConfigureApplication(applicationName, null, () => container.GetInstance<CalvaVo.FieldSoftware.Presenter.IChildPresenter>(applicationName));
            }

            host.ConfigureSettingsPane(Properties.Resources.CalvaVo_FieldSoftware_View_TabContainerForm_Basic_Settings,
                () => container.GetInstance<BasicSettingsPanePresenter>());
            // The shell draws its settings gear only when asked to.
            host.SettingsEnabled = true;
        }

        /// <summary>
        /// Disconnect from the host application.
        /// </summary>
        public void Disconnect()
        {
            // Calling this twice does nothing the second time, since host is cleared after use.
            if (host != null)
            {
                // These names must match the names the applications were added to the host with.
                host.RemoveApplication("IR Programming");
                host.RemoveApplication("Quick Read");
                host.RemoveApplication("Radio Raw");
                host.RemoveApplication("Profile Extraction");

                host = null;
            }
        }
        #endregion

        #region Fields
        private IModuleHost host;
        #endregion
    }
}
