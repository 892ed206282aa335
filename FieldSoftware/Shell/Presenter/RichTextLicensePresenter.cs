/*
 * Shows the license agreement from an RTF resource of the entry assembly and records acceptance in
 * the current user's registry. The key is a fixed path plus the entry assembly's title. The value
 * name is the product version, and the value holds the time of acceptance. HasAcceptedLicense only
 * checks that this value exists. Display picks the resource and tells the view whether acceptance
 * is still required; the Accept event writes the value and closes the view.
 */
namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using CalvaVo.FieldSoftware.IocContainer;
    using CalvaVo.FieldSoftware.Presenter;
    using CalvaVo.FieldSoftware.Shell.View;
    using Microsoft.Win32;

    public class RichTextLicensePresenter : BasePresenter
    {
        private const string baseAcceptanceRegistryKey = @"HKEY_CURRENT_USER\Software\CalvaVo, Inc.\License Acceptance\";
        
        private IRichTextLicenseForm view;

        public RichTextLicensePresenter(IRichTextLicenseForm view) {
            this.view = view;
            this.view.Accept += OnAccept;
        }

        public static bool HasAcceptedLicense {
            get {
                // GetValue returns null both for a missing key and, through the null default, for
                // a missing value; because the value name is the product version, each new version
                // must be accepted again.
                return Registry.GetValue(RichTextLicensePresenter.AcceptanceRegistryKey, AssemblyExtensions.GetProductVersion(), null) != null;
            }
        }

        private static string AcceptanceRegistryKey {
            get {
                // This takes the first title attribute; with none, the title is null and the key
                // becomes just the base path.
                var title = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false).Cast<AssemblyTitleAttribute>().Select(item => item.Title).FirstOrDefault();
                return RichTextLicensePresenter.baseAcceptanceRegistryKey + title;
            }
        }

        public void Display() {
            var assembly = Assembly.GetEntryAssembly();

            var resNames = assembly.GetManifestResourceNames();
            // The culture-specific file is tried first; with UI culture "de-DE" it looks for
            // "Software License Agreement.de-DE.rtf" and otherwise falls back to "Software License
            // Agreement.rtf".
            var resName = resNames.Where(item => item.Contains(string.Format("Software License Agreement.{0}.rtf", Thread.CurrentThread.CurrentUICulture.Name))).FirstOrDefault() ?? resNames.Where(item => item.Contains("Software License Agreement.rtf")).FirstOrDefault();
            
            this.view.RequiresAcceptance = !RichTextLicensePresenter.HasAcceptedLicense;
            this.view.Display(assembly.GetManifestResourceStream(resName));
        }

        private void OnAccept(object sender, EventArgs e)
        {
            // Stores the local time of acceptance; SetValue creates the key if it does not exist
            // yet.
            Registry.SetValue(RichTextLicensePresenter.AcceptanceRegistryKey, AssemblyExtensions.GetProductVersion(), DateTime.Now);
            this.view.Close();
        }


        protected override void DisposeManaged()
        {
            if (this.view != null)
            {
                this.view.Dispose();
            }
        }
    }
}
