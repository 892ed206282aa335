using System;
using System.Reflection;
using Microsoft.Win32;
using CalvaVo.FieldSoftware.Messages;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.Security;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.Properties;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    /// <summary>
    /// Shows the licence text and records its acceptance in the registry for each product version.
    /// </summary>
    public class LicensePresenter : BasePresenter
    {
        /// <summary>
        /// Under HKEY_CURRENT_USER, so acceptance is recorded per Windows user.
        /// </summary>
        const string baseAcceptanceRegistryKey = @"HKEY_CURRENT_USER\Software\CalvaVo, Inc.\License Acceptance\";

        ITextDialog view;
        IMediator mediator;

        /// <summary>
        /// Constructor for the associated presenter class.
        /// </summary>
        /// <param name="view">The associated view for interfacing with the user.</param>
        /// <param name="mediator">A mediator which enables communicating among the modules.</param>
        public LicensePresenter(ITextDialog view, IMediator mediator) : base()
        {
            // Store the view and mediator off for future use.
            this.view = view;
            this.mediator = mediator;

            // Change the culture of the view to the culture of the resources.
            view.ChangeCulture(Resources.Culture);
        }

        /// <summary>
        /// Gets a flag indicating if the license has already been accepted.
        /// </summary>
        public static bool HasAcceptedLicense
        {
            // The value name is the product version, so a new version asks for acceptance again;
            // only the value's presence matters, not its stored date.
            get
            {
                // License is accepted if acceptance registry key is present.
                return Registry.GetValue(AcceptanceRegistryKey, AssemblyExtensions.GetProductVersion(), null) != null;
            }
        }

        static string AcceptanceRegistryKey
        {
            // Appending the assembly title keeps acceptance separate for each application sharing
            // this shell code.
            get
            {
                // Track acceptance on a per-application basis
                return baseAcceptanceRegistryKey + AssemblyExtensions.GetTitle();
            }
        }

        /// <summary>
        /// Display the view for license dissemination and acceptance.
        /// </summary>
        public void Display()
        {
            // Set title and content of view
            view.Caption = Resources.License_Agreement;
            // Menus are cleared before being added so repeated Display calls do not stack up
            // duplicate actions.
            view.Text = Resources.LicenseText;

            // Clear the menus on the view
            view.ClearMenus();

            // If the license has already been accepted, only allow closing the dialog
            if (HasAcceptedLicense)
            {
                // Create a done action for the license dialog
                view.AddMenu(Resources.Done, () => view.Close());
            }
            else
            {
                // Create an accept and decline action for the license dialog
                view.AddMenu(Resources.Accept, 
                    () => 
                    {
                        // Remember the acceptance of the license in the registry
                        Registry.SetValue(AcceptanceRegistryKey, 
                            AssemblyExtensions.GetProductVersion(), 
                            DateTime.Now);
                        // The registry value is written before closing, so HasAcceptedLicense is
                        // true once the dialog has gone.
                        view.Close();
                    });
                // Declining exits the application and writes nothing, so the licence is asked for
                // again on the next start.
                view.AddMenu(Resources.Decline, () => mediator.Publish(new ExitApplication()));
            }

            // Display the dialog
            view.Display();
        }

        /// <summary>
        /// Implement the disposing of managed contracts here.
        /// </summary>
        protected override void DisposeManaged()
        {
            // The mediator is not unsubscribed here because this presenter never subscribes to it.
            if (view != null)
            {
                // Remove any menus on the view
                view.ClearMenus();

                // Dispose the view and remove the association
                view.SafeDispose();
                view = null;
            }
        }
    }
}
