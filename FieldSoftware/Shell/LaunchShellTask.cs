/*
 * Starts the application in two steps. Execute subscribes to LaunchApplication and shows the
 * splash screen. When the splash publishes that message, OnLaunchApplication shows the main shell
 * presenter and disposes it once Display returns.
 */
namespace CalvaVo.FieldSoftware.Shell {
    using System;
    using CalvaVo.FieldSoftware.Shell.Messages;
    using CalvaVo.FieldSoftware.Shell.Presenter;

    public class LaunchShellTask : IConsoleTask {
        private IMediator mediator;
        private Func<ApplicationShellPresenter> shellPresenterFactory;
        private Func<SplashPresenter> splashPresenterFactory;

        public LaunchShellTask(IMediator mediator, Func<ApplicationShellPresenter> shellPresenterFactory, Func<SplashPresenter> splashPresenterFactory) {
            this.mediator = mediator;
            this.shellPresenterFactory = shellPresenterFactory;
            this.splashPresenterFactory = splashPresenterFactory;
        }

        private void OnLaunchApplication(LaunchApplication msg) {
            // The handler unsubscribes itself first, so a later LaunchApplication message cannot
            // open a second shell.
            this.mediator.Unsubscribe<LaunchApplication>(OnLaunchApplication);

            using (var presenter = this.shellPresenterFactory()) {
                presenter.Display();
            }
        }

        #region IConsoleTask Member

        /// <summary>
        /// The task is offered whatever the command-line arguments are.
        /// </summary>
        public bool IsAvailable(ArgumentsParser parser) {
            return true;
        }

        public void Execute() {
            // The subscription has to be in place before the splash is shown, because
            // SplashPresenter.Display publishes LaunchApplication before it returns.
            this.mediator.Subscribe<LaunchApplication>(OnLaunchApplication);
            this.splashPresenterFactory().Display();
        }

        #endregion
    }
}
