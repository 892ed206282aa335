/*
 * Closes the WinForms application when an ExitApplication message arrives. It subscribes through
 * the mediator from the static Container.Instance rather than the container argument, and
 * Disconnect removes that same handler.
 */
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Shell;
using CalvaVo.FieldSoftware.Shell.Messages;

namespace CalvaVo.FieldSoftware.View
{
    public class ExitApplicationModule : IModule
    {
        private void OnExitApplication(ExitApplication args)
        {
            System.Windows.Forms.Application.Exit();
        }

        public void Connect(IContainer container)
        {
            Container.Instance.GetInstance<IMediator>().Subscribe<ExitApplication>(OnExitApplication);
        }

        public void Disconnect()
        {
            Container.Instance.GetInstance<IMediator>().Unsubscribe<ExitApplication>(OnExitApplication);
        }
    }
}
