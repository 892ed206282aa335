namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Threading;

    using CalvaVo.FieldSoftware.Collections;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
    using CalvaVo.FieldSoftware.Orion;
    using CalvaVo.FieldSoftware.Orion.Messages;
    using CalvaVo.FieldSoftware.Presenter;
    using CalvaVo.FieldSoftware.View;
    using System.Runtime.CompilerServices;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

    /// <summary>
    ///   Orion Quick Read Tab Page Presenter Class
    /// </summary>
    public partial class OrionQuickReadTabPagePresenter : BasePresenter, IChildPresenter
    {
        /// <summary>
        ///   The view.
        /// </summary>
        private IOrionQuickReadTabPage view;

        /// <summary>
        ///   The communications cache.
        /// </summary>
        private Cache<CacheKey, object> communicationsCache;

        /// <summary>
        ///   The mediator.
        /// </summary>
        private IMediator mediator;

        /// <summary>
        ///   The Orion quick read tab page view model.
        /// </summary>
        private OrionQuickReadTabPageViewModel model;

        private CommunicationsToggler meCommunications;

        private CommunicationsToggler ceCommunications;

        private Func<OrionMeRFAdvancedEndpointDetailsPresenter> advancedDetails;

        private Timer durationTimer;

        private Stopwatch durationStopwatch;

        private long currentMiliseconds;

        private uint serialNumber;

        /// <summary>
        ///   Initializes a new instance of the <see cref="OrionQuickReadTabPagePresenter" /> class. 
        ///   Initializes a new instance of the <see cref="OrionQuickReadTabPagePresenter"/> class.
        /// </summary>
        /// <param name="view">
        ///   The View.
        /// </param>
        /// <param name="communicationsCache">
        ///   The communications Cache.
        /// </param>
        /// <param name="mediator">
        ///   The mediator.
        /// </param>
        /// <param name="advancedDetails">
        ///   The advancedDetails.
        /// </param>
        public OrionQuickReadTabPagePresenter(IOrionQuickReadTabPage view, Cache<CacheKey, object> communicationsCache, IMediator mediator, Func<OrionMeRFAdvancedEndpointDetailsPresenter> advancedDetails)
        {
            this.view = view;
            this.communicationsCache = communicationsCache;
            this.mediator = mediator;
            this.advancedDetails = advancedDetails;
            this.model = new OrionQuickReadTabPageViewModel();
            this.model.EnableOrionMe = true;
            this.model.EnableOrionCe = true;
            this.model.PropertyChanged += this.OnModelPropertyChanged;
            
            // One stopwatch is shared by this presenter and both togglers, so elapsed listening
            // time and the idle check for each receiver are measured on the same clock.
            durationStopwatch = Stopwatch.StartNew();

            // The Me receiver runs a channel setup sequence when it starts; the Ce receiver below
            // passes null and gets no startup sequence.
            this.meCommunications = new CommunicationsToggler(
                "OrionMe",
                communicationsCache,
                coms => new TransceiverCommunications(coms).SetupChannels(),
                view,
                mediator,
                this.OnMobileMessageHeard,
                color => model.OrionMeButtonColor = color,
                font => this.model.OrionMeButtonFont = font,
                durationStopwatch);

            this.ceCommunications = new CommunicationsToggler(
                "OrionCe",
                communicationsCache,
                null,
                view,
                mediator,
                this.OnMobileMessageHeard,
                color => model.OrionCeButtonColor = color,
                font => this.model.OrionCeButtonFont = font,
                durationStopwatch);

            // The view acts as the model's synchronizer, so property changes raised from the timer
            // thread or from radio callbacks are marshalled through it.
            this.model.Synchronizer = this.view;
            this.view.DataContext = this.model;
            // The grid shows unique readings or every reading depending on the Unique flag; the
            // CSV save uses the same choice, so the file matches what is on screen.
            this.view.ReadingsDataSource = this.model.Unique ? this.model.UniqueReadings : this.model.Readings;
            
            this.view.ClearGrid += this.OnClearGrid;
            this.view.Details += this.OnAdvancedDetails;
            this.view.Save += this.OnSave;
            this.view.ToggleOrionCe += this.OnToggleOrionCe;
            this.view.ToggleOrionMe += this.OnToggleOrionMe;
            this.view.SelectionChanged += this.OnSelectGridIndex;
            this.mediator.Subscribe<ListenTo>(this.OnListenTo);

            // Called here because a toggler may have picked up communications already held in the
            // cache, in which case the duration timer must start straight away.
            this.UpdateDurationTimer();
        }

        /// <summary>
        /// Starts the once-a-second duration timer when at least one receiver is open and stops it
        /// when both are closed. Calling it again while the timer is already running leaves it
        /// alone, so opening the second receiver does not reset the count.
        /// </summary>
        private void UpdateDurationTimer()
        {
            if (ceCommunications.IsOpen || meCommunications.IsOpen)
            {
                if (durationTimer == null)
                {
                    // Elapsed time is left as is if it already has a value, so closing and
                    // reopening carries on from the earlier total rather than starting again at
                    // zero.
                    if (!model.EllaspedCommunications.HasValue)
                    {
                        this.model.EllaspedCommunications = 0;
                    }
                    durationStopwatch.Start();
                    // The baseline is taken after the stopwatch restarts, so the time the
                    // stopwatch spent stopped is never added to the elapsed total.
                    currentMiliseconds = durationStopwatch.ElapsedMilliseconds;
                    durationTimer = new Timer(this.OnDurationTimerTick, null, 1000, 1000);
                }
            }
            else if (durationTimer != null)
            {
                durationTimer.SafeDispose();
                // Stopping the shared stopwatch also freezes the idle check in both togglers until
                // listening starts again.
                durationStopwatch.Stop();
                durationTimer = null;
            }
        }

        private void OnAdvancedDetails(object sender, EventArgs e)
        {
            // A new details presenter is created for each request and disposed once Display
            // returns. The dialog is made and shown on the view's thread: a modal loop on the
            // event's worker thread would share the display with the page's loop.
            var selected = this.serialNumber;
            this.view.Invoke(() =>
            {
                using (var detailsPresenter = this.advancedDetails())
                {
                    detailsPresenter.Display(selected);
                }
            });
        }

        /// <summary>
        /// Handles the event when the user has requested a clear of the quick read
        /// grid.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> object containing event data.
        /// </param>
        private void OnClearGrid(object sender, EventArgs e)
        {
            this.ClearGrid();
            // The counts are those of the cleared lists, so they start again with them (as a new
            // serial number filter does).
            this.ResetStatistics();
        }

        /// <summary>
        /// Handles the event for when the selected row of the grid has changed.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs&lt;Object&gt;"/> object containing the selected item.
        /// </param>
        private void OnSelectGridIndex(object sender, EventArgs<object> e)
        {
            var viewModel = e.Value as MeMobileMessageViewModel;
            // Details are only offered for Me readings; for a Ce reading or an empty selection the
            // button is disabled and the stored serial number stays unchanged.
            this.model.EnableDetails = viewModel != null;
            if (model.EnableDetails)
            {
                this.serialNumber = viewModel.SerialNumber;
            }
        }

        private void OnClearSerialNumberFilter(object sender, EventArgs e)
        {
            this.model.SerialNumberFilter = null;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Only the time since the previous tick is added: with a
        /// baseline of 5000 ms and a stopwatch at 6003 ms, 1003 ms is added and the baseline moves
        /// to 6003.
        /// </summary>
        private void OnDurationTimerTick(object state)
        {
            var newTime = durationStopwatch.ElapsedMilliseconds - currentMiliseconds;
            currentMiliseconds = durationStopwatch.ElapsedMilliseconds;

            this.model.EllaspedCommunications += newTime;
            meCommunications.DurationTick();
            ceCommunications.DurationTick();
        }


        /// <summary>
        /// A ListenTo request sets the serial number filter and opens the matching receiver. It
        /// never closes one that is already open, because toggling an open receiver would shut it.
        /// </summary>
        private void OnListenTo(ListenTo msg)
        {
            this.model.SerialNumberFilter = msg.SerialNumber;

            // TechnologyType is compared with the same instance names the togglers use; any other
            // value only changes the filter.
            if (string.Equals(msg.TechnologyType, "OrionMe"))
            {
                if (!this.meCommunications.IsOpen)
                {
                    this.OnToggleOrionMe(this, EventArgs.Empty);
                }
            }
            else if (string.Equals(msg.TechnologyType, "OrionCe") && !ceCommunications.IsOpen)
            {
                this.OnToggleOrionCe(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the event when the communications port has registered a
        /// mobile message being heard on the frequency.
        /// </summary>
        /// <param name="packet">
        /// The mobile endpoint packet that was heard.
        /// </param>
        private void OnMobileMessageHeard(MobileMessageReceivedPacket packet)
        {
            if (packet == null)
            {
                return;
            }

            // The status type decides which row view model is built. Packets whose status is
            // neither Me nor Ce are dropped without a message.
            var statusType = packet.Status.GetType();
            if (statusType.CanBeCastTo<MeStatus>())
            {
                this.AddReading(new MeMobileMessageViewModel(packet));
                return;
            }
            
            if (statusType.CanBeCastTo<CeStatus>())
            {
                this.AddReading(new CeMobileMessageViewModel(packet));
            }
        }


        /// <summary>
        /// Handles the event when we have stopped the reception of
        /// mobile endpoints and need to save the results to disk.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> object containing event data.
        /// </param>
        private void OnSave(object sender, EventArgs e)
        {
            try
            {
                var dateSaved = DateTime.Now;
                // The file name comes from the sortable date format with colons replaced, since
                // colons are not allowed in Windows file names. For example, 2:05:09 pm gives
                // "T14-05-09".
                var logFile = new[] { Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ORION", string.Format("{0} Quick Reads.csv", dateSaved.ToString("s").Replace(':', '-')) }.EnsureFileLocation();

                using (var fs = new FileStream(logFile.FullName, FileMode.Create))
                {
                    using (var sw = new StreamWriter(fs))
                    {
                        // The column order in this header has to match the order of the fields
                        // written by each reading's WriteToCsv.
                        sw.WriteLine("S/N, Curr Reading, Midnight Reading, Read UTC Date/Time, RSSI, Via Ir/RF, Tamper, No Usage, Low Battery, Meter Type, Cover Removal, Reverse Flow, Index Changed");
                        // Under the readings lock: radio callbacks insert readings while this runs.
                        lock (this.model.ReadingsLocker)
                        {
                            foreach (var reading in this.model.Unique ? this.model.UniqueReadings : this.model.Readings)
                            {
                                reading.WriteToCsv(sw);
                            }
                        }

                        sw.Flush();
                        sw.Close();
                    }
                }

                // Reached only after the writers are closed, so the message appears only when the
                // whole file has been written.
                view.ShowOn(string.Format(Resources.Your_quick_read_data_has_been_saved_to_the_file, logFile.FullName), Resources.Quick_Read_Data_Saved);
            }
            catch (Exception ex)
            {
                // at this point in time we don't have a solid notification system
                // implemented thus to respect the end users data we'll dump the
                // entire callstack and what not to a message box for them to 
                // wade though.
                view.ShowOn(string.Format(Resources.An_unexpected_error_was_encountered_saving_your_quick_read_data, Environment.NewLine, ex.Message, ex.StackTrace), Resources.Unexpected_Error_Encountered);
            }
        }

        /// <summary>
        /// Handles the request to shutdown or startup the Orion Ce device
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event parameters.
        /// </param>
        private void OnToggleOrionCe(object sender, EventArgs e)
        {
            // The toggle button stays disabled while the receiver opens or closes, so a second
            // click cannot start an overlapping toggle.
            this.model.EnableOrionCe = false;
            this.ceCommunications.Toggle();
            this.UpdateDurationTimer();
            this.model.EnableOrionCe = true;
        }

        /// <summary>
        /// Handles the request to shutdown or startup the Orion Me device
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event parameters.
        /// </param>
        private void OnToggleOrionMe(object sender, EventArgs e)
        {
            this.model.EnableOrionMe = false;
            this.meCommunications.Toggle();
            this.UpdateDurationTimer();
            this.model.EnableOrionMe = true;
        }

        /// <summary>
        /// Resets the statistics on the read.
        /// </summary>
        private void ResetStatistics()
        {
            this.model.TotalCount = null;
            // Elapsed time restarts at zero while a receiver is listening; when nothing is open it
            // is cleared to show no value.
            this.model.EllaspedCommunications = (this.ceCommunications.IsOpen || this.meCommunications.IsOpen) ? 0 : (long?)null;
            this.model.SerialNumberCount = null;
        }

        /// <summary>
        /// The attach.
        /// </summary>
        /// <param name="parentView">
        /// The parent view.
        /// </param>
        public void Attach(IParentView parentView)
        {
            parentView.Attach(this.view);
        }

        /// <summary>
        /// Dispose Manaaged Resources
        /// </summary>
        protected override void DisposeManaged()
        {
            // The duration timer is stopped first, so no tick reaches a toggler that is gone. The
            // togglers are disposed next so their radio callbacks are removed before the view and
            // model are torn down.
            if (durationTimer != null)
            {
                durationTimer.SafeDispose();
                durationTimer = null;
            }

            if (meCommunications != null)
            {
                meCommunications.SafeDispose();
                meCommunications = null;
            }

            if (ceCommunications != null)
            {
                ceCommunications.SafeDispose();
                ceCommunications = null;
            }

            if (this.view != null)
            {
                this.view.ClearGrid -= this.OnClearGrid;
                this.view.ToggleOrionMe -= this.OnToggleOrionMe;
                this.view.Save -= this.OnSave;
                // The data context is set to the model type instead of the live instance, so
                // bindings are released from this model while the view stays bound to the same
                // shape.
                this.view.DataContext = typeof(OrionQuickReadTabPageViewModel);
                view.Remove();
                this.view.SafeDispose();
            }

            if (this.model != null)
            {
                this.model.PropertyChanged -= this.OnModelPropertyChanged;
                // Swapping in the null synchronizer keeps any late property change from being
                // marshalled to a view that has been disposed.
                this.model.Synchronizer = NullSynchronizer.Instance;
            }
            
            if (this.mediator != null)
            {
                this.mediator.Unsubscribe<ListenTo>(this.OnListenTo);
            }

            this.view = null;
            this.model = null;
            this.mediator = null;
        }

        /// <summary>
        /// The clear grid.
        /// </summary>
        private void ClearGrid()
        {
            // Done under the readings lock because radio callbacks add readings from other
            // threads; clearing all three collections together keeps them consistent with one
            // another.
            lock (this.model.ReadingsLocker)
            {
                this.model.EnableSave = false;
                this.model.Readings.Clear();
                this.model.UniqueReadings.Clear();
                this.model.UniqueSerialNumbers.Clear();
            }
        }

        /// <summary>
        /// The reset grid data source.
        /// </summary>
        private void ResetGridDataSource()
        {
            // Used when the Unique flag changes so the grid switches between the all-readings list
            // and the unique list.
            var newDataSource = this.model.Unique ? this.model.UniqueReadings : this.model.Readings;
            this.view.ReadingsDataSource = newDataSource;
        }

        /// <summary>
        /// A class for handling the opening and closing of the communications with the meter.
        /// </summary>
        private class CommunicationsToggler : IDisposable
        {
            private string instanceName;
            private Cache<CacheKey, object> communicationsCache;
            private IMediator mediator;
            private Action<MobileMessageReceivedPacket> action;
            private Action<Color> setColor;
            private Action<Font> setFont;
            private ISynchronizer synchronizer;
            private Action<ITransceiverProtocol> startupSequence;
            private Stopwatch durationTimer;

            /// <summary>
            /// Current communications opened with the help of this instance.
            /// </summary>
            private ITransceiverProtocol communications;

            /// <summary>
            /// Locker to prevent conncurrency issues around toggling.
            /// </summary>
            private object locker;

            /// <summary>
            /// The callback registered with the current communications.
            /// </summary>
            private ICallback registeredCallback;

            private long? lastPacket;

            /// <summary>
            /// Initializes a new instance of the <see cref="CommunicationsToggler"/> class.
            /// </summary>
            /// <param name="instanceName">The instanceName.</param>
            /// <param name="communicationsCache">The communications cache.</param>
            /// <param name="startupSequence">The startup sequence used to ensure correct functional states for the communications.</param>
            /// <param name="synchronizer">The associated synchronizer for the cache usage.</param>
            /// <param name="mediator">The mediator.</param>
            /// <param name="action">The action.</param>
            /// <param name="setColor">The set color delegate to indicate.</param>
            /// <param name="setFont">The set font.</param>
            /// <param name="durationTimer">The duration Timer.</param>
            public CommunicationsToggler(string instanceName, Cache<CacheKey, object> communicationsCache, Action<ITransceiverProtocol> startupSequence, ISynchronizer synchronizer, IMediator mediator, Action<MobileMessageReceivedPacket> action, Action<Color> setColor, Action<Font> setFont, Stopwatch durationTimer)
            {
                this.instanceName = instanceName;
                this.communicationsCache = communicationsCache;
                this.mediator = mediator;
                this.action = action;
                this.setColor = setColor;
                this.setFont = setFont;
                this.synchronizer = synchronizer;
                this.startupSequence = startupSequence;
                this.durationTimer = durationTimer;
                this.locker = new object();
                this.setFont(new Font(FontFamily.GenericSerif, 10, FontStyle.Regular));
                // If the cache already holds communications under this name, it wires to them
                // straight away. Otherwise it waits for an opened message for this name.
                if (communicationsCache.ContainsEntry<ITransceiverProtocol>(instanceName))
                {
                    this.WireCommunications(communicationsCache.Get<ITransceiverProtocol>(this.instanceName));
                    return;
                }

                this.mediator.Subscribe<RadioCommunicationsOpened>(this.OnRadioCommunicationsOpened);
            }

            /// <summary>
            /// Finalizes an instance of the <see cref="CommunicationsToggler"/> class.
            /// </summary>
            ~CommunicationsToggler()
            {
                this.Dispose(false);
            }

            /// <summary>
            /// Gets a value indicating whether the current communications instance are open.
            /// </summary>
            public bool IsOpen
            {
                get
                {
                    return this.communications != null;
                }
            }

            protected bool Disposed { get; private set; }

            /// <summary>
            /// Clears down the instance.
            /// </summary>
            /// <param name="disposing">
            /// The dispose.
            /// </param>
            protected virtual void Dispose(bool disposing)
            {
                // Disposing a second time does nothing. When called from the finalizer, only the
                // flag is set and no managed objects are touched.
                if (this.Disposed)
                {
                    return;
                }

                if (disposing)
                {
                    if (this.communications != null && this.registeredCallback != null)
                    {
                        this.communications.RemoveCallback(this.registeredCallback);
                    }

                    if (this.mediator != null)
                    {
                        this.mediator.Unsubscribe<RadioCommunicationsClosed>(this.OnRadioCommunicationsClosed);
                        this.mediator.Unsubscribe<RadioCommunicationsOpened>(this.OnRadioCommunicationsOpened);
                    }
                    
                    this.mediator = null;
                }

                this.Disposed = true;
            }

            public void DurationTick()
            {
                // Nothing is shown as idle unless a receiver is open and at least one packet or
                // wiring time has been recorded.
                if (!this.IsOpen || lastPacket.HasValue == false)
                {
                    return;
                }

                var temp = durationTimer.ElapsedMilliseconds - lastPacket;
                // After 30000 ms of silence the button turns red and bold. The next packet turns
                // it back to green in the callback.
                if (temp >= 30000 && temp.HasValue)
                {
                    this.setColor(Color.FromArgb(0xCC, 0x00, 0x00));
                    this.setFont(new Font(FontFamily.GenericSerif, 10, FontStyle.Bold));
                }
            }

            /// <summary>
            /// Handles the received closed message.
            /// </summary>
            /// <param name="message">The message.</param>
            private void OnRadioCommunicationsClosed(RadioCommunicationsClosed message)
            {
                // Messages for other receivers are ignored, so each toggler reacts only to its own
                // instance name.
                if (!string.Equals(message.CommunicationsInstanceName, instanceName))
                {
                    return;
                }

                // After a close it goes back to waiting for an open, so a reopen elsewhere wires
                // this instance again.
                this.mediator.Unsubscribe<RadioCommunicationsClosed>(this.OnRadioCommunicationsClosed);
                this.mediator.Subscribe<RadioCommunicationsOpened>(this.OnRadioCommunicationsOpened);
                if (this.communications != null)
                {
                    if (this.registeredCallback != null)
                    {
                        this.communications.RemoveCallback(this.registeredCallback);
                    }

                    // When the close came from elsewhere, this instance only drops its reference
                    // and does not dispose the communications it did not close itself.
                    this.communications = null;
                }

                this.setColor(Color.Empty);
                this.setFont(new Font(FontFamily.GenericSerif, 10, FontStyle.Regular));
            }

            private void OnRadioCommunicationsOpened(RadioCommunicationsOpened message)
            {
                if (!string.Equals(message.CommunicationsInstanceName, instanceName))
                {
                    return;
                }

                this.WireCommunications(message.Communications);
            }

            /// <summary>
            /// Toggles the state of the communciations for opening or closing.
            /// </summary>
            public void Toggle()
            {
                // The lock keeps two toggles from racing between the open and close paths.
                lock (this.locker)
                {
                    if (this.communications == null)
                    {
                        // If TryStarting returns null, the receiver stays closed and no opened
                        // message is published.
                        this.communications = this.communicationsCache.TryStarting(this.instanceName, this.synchronizer, this.startupSequence);
                        if (this.communications != null)
                        {
                            this.WireCommunications(this.communications);
                            this.mediator.Publish(new RadioCommunicationsOpened(this.communications, this.instanceName));
                        }

                        return;
                    }
                    
                    // The subscriptions are swapped before the close is published, so this
                    // instance does not handle its own closed message.
                    this.mediator.Unsubscribe<RadioCommunicationsClosed>(this.OnRadioCommunicationsClosed);
                    this.mediator.Subscribe<RadioCommunicationsOpened>(this.OnRadioCommunicationsOpened);
                    this.mediator.Publish(new RadioCommunicationsClosed(this.instanceName));
                    if (this.communications != null)
                    {
                        if (this.registeredCallback != null)
                        {
                            this.communications.RemoveCallback(this.registeredCallback);
                        }

                        this.communications.SafeDispose();
                        this.communications = null;
                        // Removing the cache entry makes the next open start new communications
                        // instead of reusing the disposed ones.
                        this.communicationsCache.Remove<ITransceiverProtocol>(this.instanceName);
                    }

                    this.setColor(Color.Empty);
                    this.setFont(new Font(FontFamily.GenericSerif, 10, FontStyle.Regular));
                }
            }

            /// <summary>
            /// Wires up the communications to display the indications
            /// on the callables that have been provided.
            /// </summary>
            /// <param name="communications">
            /// The communications to wire.
            /// </param>
            private void WireCommunications(ITransceiverProtocol communications)
            {
                // Called for communications this instance started and for ones opened elsewhere.
                // The subscription swap at the end lets it notice when another owner closes them.
                this.communications = communications;
                var fntChange = new Font(FontFamily.GenericSerif, 10, FontStyle.Bold);

                this.registeredCallback = communications.RegisterCallback(
                    (ParsedTransceiverReceivedPacket packet) =>
                        {
                            // Only mobile message packets are passed on, but every packet
                            // refreshes the green indicator and the last-packet time.
                            if (packet.GetType().IsAssignableFrom(typeof(MobileMessageReceivedPacket)))
                            {
                                this.action(packet as MobileMessageReceivedPacket);
                            }

                            setColor(Color.FromArgb(0x80, 0xCC, 0x2A));
                            setFont(fntChange);
                            // Runs on the receiver's thread; the last-packet time is measured on
                            // the shared stopwatch that the idle check reads.
                            this.lastPacket = this.durationTimer.ElapsedMilliseconds;
                        });

                this.setColor(Color.FromArgb(0x80, 0xCC, 0x2A));
                this.setFont(fntChange);
                // Wiring counts as activity, so the idle check starts from the moment of
                // connection rather than from the first packet.
                this.lastPacket = this.durationTimer.ElapsedMilliseconds;
                this.mediator.Unsubscribe<RadioCommunicationsOpened>(this.OnRadioCommunicationsOpened);
                this.mediator.Subscribe<RadioCommunicationsClosed>(this.OnRadioCommunicationsClosed);
            }

            /// <summary>
            /// Disposes of the instance as required to release resources.
            /// </summary>
            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
