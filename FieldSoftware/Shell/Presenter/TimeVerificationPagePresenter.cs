/*
 * Runs the page that asks the user to confirm the device date and time before continuing. The
 * constructor binds a view model to the view, subscribes to soft-key messages and keeps the device
 * awake. Attach sets the host's title and buttons, enables OK only if the system clock is past the
 * model's base date, and starts a one-second timer that refreshes the clock text. OK runs an
 * optional callback and changes page, Exit publishes an application exit, and the set-time button
 * starts the clock program. A received GPS time sets the system clock and moves on.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using CalvaVo.FieldSoftware;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.Model;
using CalvaVo.FieldSoftware.Shell.Properties;
using CalvaVo.FieldSoftware.Shell.View;
using CalvaVo.FieldSoftware.View;
using IContainer = CalvaVo.FieldSoftware.IocContainer.IContainer;

namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    public class TimeVerificationPagePresenter : BasePresenter, IPagePresenter
    {
        private string nextPage;
        private ITimeVerificationPage view;
        private IMenuHost host;
        private IMediator mediator;
        private IDeviceManager gpsDeviceManager;
        private IGpsCommunication gpsComs;
        private TimeVerificationViewModel model;
        private ISelectionDialogDisplayer selectionDialogDisplayer;
        private Action onNextPage;
        private Timer timer;

        public TimeVerificationPagePresenter(
            IContainer container, 
            ITimeVerificationPage view, 
            IMediator mediator, 
            ISelectionDialogDisplayer selectionDialogDisplayer, 
            ITextDialogDisplayer textDialogDisplayer,
            Func<string, IDeviceManager> deviceManagerFactory)
        {
            this.view = view;
            this.mediator = mediator;
            model = new TimeVerificationViewModel();
            // The cast throws if the view does not also implement ISynchronizer, so any view
            // passed in must implement both interfaces.
            model.Synchronizer = (ISynchronizer)this.view;
            this.view.DataContext = model;
            this.selectionDialogDisplayer = selectionDialogDisplayer;
            mediator.Subscribe<LeftSoftKeyPressed>(OnLeftSoftKeyPressed);
            mediator.Subscribe<RightSoftKeyPressed>(OnRightSoftKeyPressed);
            model.PropertyChanged += OnModelPropertyChanged;
            model.UseGps = false;
            if (model.UseGps)
            {
                ThreadPool.QueueUserWorkItem(
                    e =>
                    {
                        try
                        {
                            gpsDeviceManager = deviceManagerFactory("GPS");
                            gpsDeviceManager.Execute(new DeviceCommand<IGpsCommunication>(
                                coms => gpsComs = coms));
                            gpsComs.TimeChanged += OnTimeChanged;
                        }
                        catch
                        {
                            if (gpsComs != null)
                            {
                                gpsComs.TimeChanged -= OnTimeChanged;
                                gpsComs.SafeDispose();
                                gpsComs = null;
                            }
                            gpsDeviceManager = null;
                            model.UseGps = false;
                        }
                    });
            }
            this.view.SetTime += OnSetTimeSelected;
            // Sleep stays disabled until DisposeManaged enables it again, so each constructed
            // presenter has to be disposed.
            PowerManipulation.DisableSleep();
        }
        /// <summary>
        /// Hands a communication object to a stored action; the GPS setup uses it to capture that
        /// object into the gpsComs field.
        /// </summary>
        class DeviceCommand<T>
        {
            private Action<T> executeAction;
            public DeviceCommand(Action<T> executeAction)
            {
                this.executeAction = executeAction;
            }
            public void Execute(T coms)
            {
                executeAction(coms);
            }
        }

        /// <summary>
        /// Sets the page published by GotoNextPage; when it is never called, the page changes to
        /// Main.
        /// </summary>
        public TimeVerificationPagePresenter NextPage(string nextPage)
        {
            this.nextPage = nextPage;
            return this;
        }

        public TimeVerificationPagePresenter OnNextPage(Action action)
        {
            this.onNextPage = action;
            return this;
        }

        private void OnLeftSoftKeyPressed(LeftSoftKeyPressed msg)
        {
            GotoNextPage();
        }

        /// <summary>
        /// LeftEnabled is set before DisplayMessage runs, because that method reads it to choose
        /// between the confirm text and the must-correct text.
        /// </summary>
        public void Attach(IMenuHost host)
        {
            this.host = host;
            host.Title = Resources.Verify_Date_And_Time;
            host.LeftEnabled = CheckTime();
            host.LeftText = Resources.Ok;
            host.RightText = Resources.Exit;
            host.LeftEnabled = CheckTime();
            DisplayMessage();
            view.ChangeCulture(Resources.Culture);
            host.Attach(view);
            // With a due time of 0 and a 1000 ms period, TimeText is refreshed at once and then
            // every second, from a thread-pool thread. The text is the local date and time,
            // followed on a new line by the standard time-zone name.
            timer = new Timer(e => model.TimeText = DateTime.Now.ToString("d MMMM yyyy h:mm:ss tt\r\n") + TimeZone.CurrentTimeZone.StandardName, null, 0, 1000);
        }

        private void GotoNextPage()
        {
            if (onNextPage != null)
            {
                onNextPage();
            }
            mediator.Publish(new ChangePage(nextPage ?? "Main", false));
        }

        /// <summary>
        /// Reacts only to a change named Date, and only ever turns OK on, never off. Comparing
        /// against a null BaseDateTime gives false.
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "Date"))
            {
                if (!host.LeftEnabled)
                {
                    host.LeftEnabled = DateTime.Now > model.BaseDateTime;
                }
            }
        }

        private void OnRightSoftKeyPressed(RightSoftKeyPressed msg)
        {
            mediator.Publish(new ExitApplication());
        }

        /// <summary>
        /// Releases the GPS link, timer, view and mediator subscriptions, then the host, and
        /// finally allows sleep again. OK is left enabled for whatever the host shows next.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (gpsComs != null)
            {
                gpsComs.TimeChanged -= OnTimeChanged;
                gpsComs.SafeDispose();
                gpsComs = null;
            }
            if (timer != null)
            {
                timer.SafeDispose();
                timer = null;
            }
            if (view != null)
            {
                view.SetTime -= OnSetTimeSelected;
                view.Remove();
                view.SafeDispose();
                view = null;
            }
            if (mediator != null)
            {
                mediator.Unsubscribe<LeftSoftKeyPressed>(OnLeftSoftKeyPressed);
                mediator.Unsubscribe<RightSoftKeyPressed>(OnRightSoftKeyPressed);
                mediator = null;
            }
            if (host != null)
            {
                host.LeftEnabled = true;
                host = null;
            }
            PowerManipulation.EnableSleep();
        }

        [DllImport("coredll.dll",
            EntryPoint = "RegFlushKey",
            SetLastError = true)]
        public static extern int RegFlushKey(uint hKey);

        /// <summary>
        /// These coredll.dll entry points read and write the clock in UTC, and SystemTime's field
        /// order must match the native structure for them to work.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        static extern uint SetSystemTime(ref SystemTime lpSystemTime);

        [DllImport("coredll.dll")]
        static extern void GetSystemTime(out SystemTime lpSystemTime);

        /// <summary>
        /// Starts the device clock program and then exits this application, leaving the user to set
        /// the time there.
        /// </summary>
        private void OnSetTimeSelected(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("\\windows\\clock.exe", string.Empty);
            mediator.Publish(new ExitApplication());
        }

        /// <summary>
        /// Readings with no value are ignored. The timer is stopped first so it stops rewriting the
        /// clock text, then the time is split into UTC fields, written as the system time, and the
        /// page moves on.
        /// </summary>
        private void OnTimeChanged(object sender, EventArgs<DateTime?> e)
        {
            if (e.Value.HasValue)
            {
                if (timer != null)
                {
                    timer.SafeDispose();
                    timer = null;
                }
                SystemTime sysTime = new SystemTime(e.Value.Value);
                SetSystemTime(ref sysTime);
                GotoNextPage();
            }
        }

        /// <summary>
        /// Reads the system clock as UTC and compares its ticks with the base date. A null base
        /// date counts as zero ticks, so any real clock would pass.
        /// </summary>
        private bool CheckTime()
        {
            SystemTime sysTime;
            GetSystemTime(out sysTime);
            DateTime sysDateTime = sysTime.ToDateTime();
            return (sysDateTime.Ticks > model.BaseDateTime.GetValueOrDefault().Ticks);
        }

        private void PropertyChanged()
        {
            host.LeftEnabled = DateTime.Now > model.BaseDateTime;
        }

        /// <summary>
        /// UseGps takes precedence; otherwise the text follows the OK state that Attach computed.
        /// </summary>
        private void DisplayMessage()
        {
            if (model.UseGps)
            {
                view.SetText(Resources.Acquiring_GPS);
            }
            else if (host.LeftEnabled)
            {
                view.SetText(Resources.Verify_The_Clock_Is_Set_Correctly);
            }
            else
            {
                view.SetText(Resources.Date_Time_must_be_corrected);
            }
        }
    }
}
