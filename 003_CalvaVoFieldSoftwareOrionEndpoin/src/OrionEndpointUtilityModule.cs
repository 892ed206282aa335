namespace CalvaVo.FieldSoftware.OrionEndpointUtility
{
    using Collections;
    using Presenter;
    using Shell;
    using ViewModel;

    /// <summary>
    /// Implements IModule for EndpointutilityModule.
    /// </summary>
    public class OrionEndpointUtilityModule : IModule
    {
        #region Methods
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
