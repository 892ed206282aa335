using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Messages;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.Security;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.Model;
using CalvaVo.FieldSoftware.Shell.Properties;
using CalvaVo.FieldSoftware.Shell.View;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    /// <summary>
    /// Presents the launch menu of field applications, ordered by each item's Order, and maps the
    /// soft keys to launch and exit.
    /// </summary>
    public class KioskPagePresenter : BasePresenter, IPagePresenter
    {
        IKioskPage view;
        IMediator mediator;
        ITextDialogDisplayer textDialogDisplayer;
        IMenuHost host;
        BindingList<ILaunchItem> items;

        /// <summary>
        /// Constructor for kiosk menu selection page presenter.
        /// </summary>
        /// <param name="view">The associated default view.</param>
        /// <param name="launchItems">The sorted list of launchable apps.</param>
        /// <param name="mediator">Interface for sending and receiving messages.</param>
        /// <param name="textDialogDisplayer">Interface for displaying a message box.</param>
        public KioskPagePresenter(IKioskPage view, IEnumerable<ILaunchItem> launchItems, IMediator mediator, ITextDialogDisplayer textDialogDisplayer)
        {
            // Store association to view and mediator
            this.view = view;
            this.mediator = mediator;
            this.textDialogDisplayer = textDialogDisplayer;

            // Apply the launch items with initial ordering
            items = new BindingList<ILaunchItem>(launchItems.OrderBy(item => item.Order).ToList());
            // The view binds to this same list, so items updated in place by OnActivated show once
            // the view is invalidated.
            view.LaunchItemDataSource = items;

            // Establish event callbacks with mediator
            mediator.Subscribe<LeftSoftKeyPressed>(OnLeftSoftKeyPressed);
            mediator.Subscribe<RightSoftKeyPressed>(OnRightSoftKeyPressed);

            // Establish event callbacks for the view
            view.ItemSelected += OnItemSelected;
        }

        /// <summary>
        /// Launch selected item with index.
        /// </summary>
        /// <param name="index">The index to the selected item.</param>
        private void Launch(int index)
        {
            // The index comes from the view, so it is expected to lie within the bound list; no
            // range check is made here.
            var selected = items[index];
            // An item already starting is skipped so repeated key presses do not launch it twice.
            if (selected.State == LaunchItemState.Starting)
                return;

            // Launch the selected item from a background thread
            ThreadPool.QueueUserWorkItem(state =>
            {
                // Failures are reported in a text dialog rather than left unhandled, since an
                // exception escaping a thread-pool callback would end the process.
                try
                {
                    // Launch the selected application
                    selected.Launch();
                }
                catch (Exception e)
                {
                    textDialogDisplayer.Show(
                        string.Format(Properties.Resources.Exception_Details,
                            Environment.NewLine, selected.Title, e.Message, e.StackTrace),
                        Properties.Resources.Unexpected_Error_Encountered,
                        TextDialogButtons.OK);
                }
            });
        }

        /// <summary>
        /// Called when the host is initially visible to application.
        /// </summary>
        private void OnActivated(object sender, EventArgs e)
        {
            // Update the launch items on a thread which runs independently from GUI thread.
            ThreadPool.QueueUserWorkItem(state =>
            {
                // Delay for a second to allow the message manager to initialize
                Thread.Sleep(millisecondsTimeout: 1000);

                // Update application information
                items.ForEach(item => item.Update());
                // This runs on a pool thread, so it relies on Invalidate being callable off the
                // GUI thread.
                view.Invalidate();
            });
        }

        /// <summary>
        /// Called when an item from the launch item listing is selected.
        /// </summary>
        /// <param name="sender">The originator of the event.</param>
        /// <param name="e">The event arguments for the selection event.</param>
        private void OnItemSelected(object sender, EventArgs<int> e)
        {
            Launch(e.Value);
        }

        /// <summary>
        /// Called when the left soft-key has been pressed.
        /// </summary>
        private void OnLeftSoftKeyPressed(LeftSoftKeyPressed msg)
        {
            // Do not allow to do any GUI handling...
            msg.Cancel = true;
            // The same launch path as a list selection; the index is taken from the view's current
            // selection.
            Launch(view.SelectedMenuIndex);
        }

        /// <summary>
        /// Called when the right soft-key has been pressed.
        /// </summary>
        private void OnRightSoftKeyPressed(RightSoftKeyPressed msg)
        {
            // Do not allow to do any MessageBox stuff...
            msg.Cancel = true;
            // Right key exits the whole shell instead of navigating back, because this is the
            // top-level page.
            mediator.Publish(new ExitApplication());
        }
        
        /// <summary>
        /// Attach detailed menu presenter associations to host and view.
        /// </summary>
        public void Attach(IMenuHost host)
        {
            // Save off the host for removal of association later.
            this.host = host;

            // When the menu is not displayed, let the Menu button be used as an accept action rather than preview menu.
            // These are static settings.
            host.LeftEnabled = true;
            host.LeftText = Resources.Select;
            host.RightEnabled = true;
            host.RightText = Resources.Exit;
            host.Title = Resources.Badger_Field_Applications;
            // Activation triggers the delayed item refresh; the handler is removed in
            // DisposeManaged.
            host.Activated += OnActivated;

            // The soft keys and title are set before the view is attached.
            host.Attach(view);
        }

        /// <summary>
        /// Overridden from base and called by base dispose.
        /// </summary>
        protected override void DisposeManaged()
        {
            // Null checks let dispose run on a partly built presenter without throwing.
            if (mediator != null)
            {
                // Remove event callback association with message mediator
                mediator.Unsubscribe<LeftSoftKeyPressed>(OnLeftSoftKeyPressed);
                mediator.Unsubscribe<RightSoftKeyPressed>(OnRightSoftKeyPressed);
            }

            if (view != null)
            {
                // Detach event callback from the view
                view.ItemSelected -= OnItemSelected;

                // Detach any child controls from the host
                view.Remove();

                // Dispose the contexts
                view.SafeDispose();

                // Remove the association to the contexts
                view = null;
            }

            // Host is only set by Attach, so it stays null if the page was never shown.
            if (host != null)
            {
                // Detach the activation callback from the host
                host.Activated -= OnActivated;

                // Clear any configured menus on the host
                host.ClearMenus();

                // Remove the association to the host
                host = null;
            }
        }
    }
}
