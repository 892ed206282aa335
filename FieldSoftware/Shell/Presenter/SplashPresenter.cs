namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using CalvaVo.FieldSoftware;
    using CalvaVo.FieldSoftware.Messages;
    using CalvaVo.FieldSoftware.Model;
    using CalvaVo.FieldSoftware.Presenter;
    using CalvaVo.FieldSoftware.Shell;
    using CalvaVo.FieldSoftware.Shell.Messages;
    using CalvaVo.FieldSoftware.Shell.Model;
    using CalvaVo.FieldSoftware.Shell.View;

    public class SplashPresenter : BasePresenter
    {
        private IMediator mediator;
        private SplashViewModel model;
        private ISplashForm view;
        private Func<RichTextLicensePresenter> licensePresenterFactory;
        private IRichTextMessageDisplayer richTextDisplayer;
        private CultureHelper cultureHelper;

        public SplashPresenter(ISplashForm view, IMediator mediator, Func<RichTextLicensePresenter> licensePresenterFactory, IRichTextMessageDisplayer richTextDisplayer, CultureHelper cultureHelper, SplashViewModel model)
        {
            this.view = view;
            this.mediator = mediator;
            this.licensePresenterFactory = licensePresenterFactory;
            this.richTextDisplayer = richTextDisplayer;
            this.cultureHelper = cultureHelper;
            this.model = model;
            this.view.Load += OnLoad;
            this.view.ViewLicense += OnViewLicense;
            this.view.ViewTrademarks += OnViewTrademarks;
        }

        /// <summary>
        /// Displays the Splash window.
        /// </summary>
        public void Display() {
            // Each available culture is wrapped in a view model for the language picker.
            var cultures = CultureInfoExtensions.GetAvailableCultures().Select(item => new CultureInfoViewModel(item)).ToList();
            this.view.LanguageDataSource = cultures;
            this.model.Language = Thread.CurrentThread.CurrentUICulture;
            // The language picker is hidden only when exactly one culture is available.
            this.model.LanguageVisible = !(cultures.Count == 1);
            // The version text goes to the culture helper as a closure keyed "Version", which
            // formats the product version into the Version_Number resource; the helper is disposed
            // in DisposeManaged.
            this.cultureHelper.Add("Version", () => this.model.Version = string.Format(Properties.Resources.Version_Number, AssemblyExtensions.GetProductVersion()));
            this.model.ProductTitle = AssemblyExtensions.GetTitle();
            this.model.Copyright = AssemblyExtensions.GetCopyright();
            this.model.Synchronizer = this.view;
            this.view.DataContext = this.model;

            // The handler is hooked only after the starting Language is set above, so that first
            // assignment does not trigger a culture switch.
            this.model.PropertyChanged += OnModelPropertyChanged;

            // LaunchApplication is published only when the view's Display returns true;
            // LaunchShellTask reacts to it by opening the shell.
            if (this.view.Display()) {
                this.mediator.Publish<LaunchApplication>(new LaunchApplication(this.model.UserId));
            }
        }

        private void OnLoad(object sender, EventArgs e) {
            // On load, the license is forced open only when no acceptance is recorded for the
            // current product version.
            if (!RichTextLicensePresenter.HasAcceptedLicense) {
                OnViewLicense(sender, e);
            }
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (string.Equals("Language", e.PropertyName)) {
                // The thread and resource cultures are set before the view is updated and before
                // CultureChanged is published, so both read the new language.
                Thread.CurrentThread.CurrentUICulture = this.model.Language;
                CalvaVo.FieldSoftware.Shell.Properties.Resources.Culture = this.model.Language;
                this.view.ChangeCulture(this.model.Language);
                this.mediator.Publish<CultureChanged>(new CultureChanged(this.model.Language));
            }
        }

        public void OnViewLicense(object sender, EventArgs e)
        {
            // A new license presenter is made for each request and disposed after its Display
            // returns.
            using (var presenter = this.licensePresenterFactory())
            {
                presenter.Display();
            }
        }

        private void OnViewTrademarks(object sender, EventArgs e) {
            var assembly = Assembly.GetEntryAssembly();
            var resNames = assembly.GetManifestResourceNames();
            var resName = resNames.Where(item => item.Contains(string.Format("copyrights.{0}.rtf", Thread.CurrentThread.CurrentUICulture.Name))).FirstOrDefault() ?? resNames.Where(item => item.Contains("copyrights.rtf")).FirstOrDefault();
            richTextDisplayer.Display(CalvaVo.FieldSoftware.Shell.Properties.Resources.Trademarks, assembly.GetManifestResourceStream(resName));
        }

        protected override void DisposeManaged() {
            if (this.view != null) {
                this.view.Load -= OnLoad;
                this.view.ViewLicense -= OnViewLicense;
                this.view.ViewTrademarks -= OnViewTrademarks;
                this.view.SafeDispose();
            }

            if(this.model != null) {
                // The model keeps a NullSynchronizer in place of the disposed view, so later model
                // changes are not sent to the view.
                this.model.Synchronizer = NullSynchronizer.Instance;
            }

            // Disposing the helper releases the "Version" closure, which captures this presenter's
            // model.
            this.cultureHelper.SafeDispose();

            this.mediator = null;
            this.model = null;
            this.view = null;
            this.licensePresenterFactory = null;
            this.richTextDisplayer = null;
            this.cultureHelper = null;
        }
    }
}
