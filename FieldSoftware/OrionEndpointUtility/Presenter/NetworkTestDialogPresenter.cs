/*
 * Runs a cellular network test on an endpoint in the background while a dialog shows its progress
 * through the steps: checking the encoder, starting the modem, registering, sending data and
 * refreshing data. A thread-pool pass opens a status listener on the endpoint and reads its status
 * lines one at a time. Each line goes to the handler for the current step, and that handler moves
 * the model from one step to the next. Every pass is appended to a log file. When a pass stops
 * without finishing, the current step is marked failed and the modem is turned off. Display blocks
 * on the idle event until the pass it started has ended.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CalvaVo.FieldSoftware;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.Presenter;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    public class NetworkTestDialogPresenter : BasePresenter
    {
        private INetworkTestDialog view;
        private NetworkTestInputViewModel model;
        private IMediator mediator;
        private EndpointUtilitySettings settings;
        private OrionIRData irData;
        private IOrionCellularV5IRCommunications coms;
        /// <summary>
        /// Maps each step to its status-line handler; RunStatus looks up the handler by model.Task.
        /// Any step a handler moves to needs an entry here unless that handler also sets finished,
        /// because the loop stops before the next lookup only when finished is set.
        /// </summary>
        private Dictionary<StartupTask, Action<string, System.IO.TextWriter>> tasks;
        /// <summary>
        /// Loop flag for the pass; Display clears it after the view returns, and that stops a pass
        /// that is still reading.
        /// </summary>
        private bool running;
        /// <summary>
        /// Set by a handler when the pass has reached a final step, whether it failed or succeeded;
        /// it ends the loop and skips the power-off.
        /// </summary>
        private bool finished;
        /// <summary>
        /// Latches once a "Meter Read:" line is seen, so encoder results are judged only on that
        /// line and the lines after it; RunStatus clears it at the start of each pass.
        /// </summary>
        private bool meterReadHit;
        /// <summary>
        /// Set while no test pass runs; closing the dialog cancels a running pass and waits for it,
        /// so the connection is not closed under it.
        /// </summary>
        private readonly ManualResetEvent idle = new ManualResetEvent(true);

        public NetworkTestDialogPresenter(INetworkTestDialog view, NetworkTestInputViewModel model, IMediator mediator, EndpointUtilitySettings settings)
        {
            this.view = view;
            this.model = model;
            this.mediator = mediator;
            this.settings = settings;

            // Retry stays hidden until a pass ends; the synchronizer lets model changes made on
            // the worker thread reach the view.
            model.RetryVisible = false;
            model.Synchronizer = (ISynchronizer)view;

            view.DataContext = this.model;

            tasks = new Dictionary<StartupTask, Action<string, System.IO.TextWriter>>();
            tasks.Add(StartupTask.CheckingEncoder, CheckingEncoderTask);
            tasks.Add(StartupTask.StartingModem, StartingModemTask);
            tasks.Add(StartupTask.Registering, RegisteringTask);
            tasks.Add(StartupTask.SendingData, SendingDataTask);

            view.Retry += OnRetry;

            TestTimeout = TimeSpan.FromMinutes(3);
            IdleTimeout = TimeSpan.FromMinutes(1);
        }

        /// <summary>How long one test pass may take in all (3 minutes).</summary>
        public TimeSpan TestTimeout { get; set; }

        /// <summary>How long one test pass may go without a status line (1 minute).</summary>
        public TimeSpan IdleTimeout { get; set; }

        /// <summary>
        /// The pass is queued before the view is shown, so it runs while the dialog is up; after
        /// the view returns, the pass is told to stop and this call waits until it has ended.
        /// </summary>
        public void Display(IOrionCellularV5IRCommunications coms, IView parent, OrionIRData irData)
        {
            this.coms = coms;
            this.irData = irData;

            idle.Reset();
            ThreadPool.QueueUserWorkItem(Start);            

            view.Display(parent);

            running = false;
            idle.WaitOne();
        }

        /// <summary>
        /// First pass: lets the endpoint's own network test run and only listens, starting at the
        /// encoder check.
        /// </summary>
        private void Start(object state)
        {
            model.Task = StartupTask.CheckingEncoder;
            model.CheckingEncoder = StartupTaskState.Active;
            model.EncoderVisible = true;

            UpdateStatus((coms, writer) => coms.GetNetworkTestListener());
        }

        /// <summary>
        /// Retry pass: skips the encoder check and makes the endpoint transmit. The registration
        /// timeout comes from settings, or 60 when it is unset; the one-second pause follows the
        /// timeout write, before the transmit command.
        /// </summary>
        private void ForceStart(object state)
        {
            model.Task = StartupTask.StartingModem; 
            model.StartingModem = StartupTaskState.Active;
            model.EncoderVisible = false;
            UpdateStatus((coms, writer) =>
            {
                var timeout = settings.LTERegistrationTimeout != null ? settings.LTERegistrationTimeout.Value : (ushort)60;
                coms.SetNetworkRegistrationTimeout(timeout);
                Thread.Sleep(1000);
                return coms.ForceNetworkTransmit();
            });
        }

        /// <summary>
        /// Puts every step back to pending and hides Retry before a new pass is queued; idle is
        /// reset first so that a close during the pass waits for it.
        /// </summary>
        private void OnRetry(object sender, EventArgs e)
        {
            model.CheckingEncoder = StartupTaskState.Pending;
            model.StartingModem = StartupTaskState.Pending;
            model.Registering = StartupTaskState.Pending;
            model.SendingData = StartupTaskState.Pending;
            model.RefreshingData = StartupTaskState.Pending;
            model.CancelText = "Cancel";
            model.RetryVisible = false;

            idle.Reset();
            ThreadPool.QueueUserWorkItem(ForceStart);
        }

        private void OnClose(object sender, EventArgs e)
        {
            view.Close();
        }

        private void CheckingEncoderTask(string status, System.IO.TextWriter writer)
        {
            // Lines before the first "Meter Read:" line are ignored, while that line and every
            // later one are checked.
            if (status.StartsWith("Meter Read:"))
            {
                meterReadHit = true;
            }

            if (meterReadHit)
            {
                // A bad encoder read marks the step failed but does not end the pass; the test
                // goes on to the modem step, as it does on success.
                if (status.Contains("Bad Data") || status.Contains("Tamper") || status.Contains("Error"))
                {
                    model.CheckingEncoder = StartupTaskState.Failure;
                    model.StartingModem = StartupTaskState.Active;
                    model.Task = StartupTask.StartingModem;
                }
                else if (status.Contains("NETWORK_STATE_TURN_ON") || status.Contains("NETWORK_STATE_POWER_ON"))
                {
                    model.CheckingEncoder = StartupTaskState.Complete;
                    model.StartingModem = StartupTaskState.Active;
                    model.Task = StartupTask.StartingModem;
                }
            }            
        }

        private void StartingModemTask(string status, System.IO.TextWriter writer)
        {
            // "ERROR" or "AT#SHDN" in any line ends the pass with the modem step failed. Matching
            // is case-sensitive.
            if (!status.Contains("ERROR") && !status.Contains("AT#SHDN"))
            {
                if (status.Contains("NETWORK_STATE_REGISTER"))
                {
                    writer.Write("Registration started on " + DateTime.Now.ToString("o"));
                    model.StartingModem = StartupTaskState.Complete;
                    model.Registering = StartupTaskState.Active;
                    model.Task = StartupTask.Registering;
                }
            }
            else
            {
                model.StartingModem = StartupTaskState.Failure;
                model.Task = StartupTask.Completed;
                finished = true;
            }
        }

        private void RegisteringTask(string status, System.IO.TextWriter writer)
        {
            // Same failure rule as the modem step; "NETWORK_STATE_CONNECT" completes registration
            // and starts the send step.
            if (!status.Contains("ERROR") && !status.Contains("AT#SHDN"))
            {
                if (status.Contains("NETWORK_STATE_CONNECT"))
                {
                    writer.Write("Registration completed on " + DateTime.Now.ToString("o"));
                    model.Registering = StartupTaskState.Complete;
                    model.SendingData = StartupTaskState.Active;
                    model.Task = StartupTask.SendingData;
                }
            }
            else
            {
                writer.Write("Registration failed on " + DateTime.Now.ToString("o"));
                model.Registering = StartupTaskState.Failure;
                model.Task = StartupTask.Completed;
                finished = true;
            }
        }

        private void SendingDataTask(string status, System.IO.TextWriter writer)
        {
            // Only "ERROR" fails this step, and "AT#SHDN" is not checked here. The shutdown state
            // counts as success and moves the model to RefreshingData, which RunStatus handles
            // after the loop.
            if (!status.Contains("ERROR"))
            {
                if (status.Contains("NETWORK_STATE_SHUT_DOWN"))
                {
                    model.SendingData = StartupTaskState.Complete;
                    model.Task = StartupTask.RefreshingData;
                    model.RefreshingData = StartupTaskState.Active;
                    finished = true;
                }
            }
            else
            {
                model.SendingData = StartupTaskState.Failure;
                model.Task = StartupTask.Completed;
                finished = true;
            }
        }

        /// <summary>
        /// Runs one pass and always sets idle, even when RunStatus throws (for example when the log
        /// file, the power-off or the data refresh fails), so Display never waits forever.
        /// </summary>
        private void UpdateStatus(Func<IOrionCellularV5IRCommunications, System.IO.TextWriter, IStatusStringReceiver> start)
        {
            try
            {
                RunStatus(start);
            }
            catch
            {
                // An endpoint that stopped answering fails the power-off after a timeout too: the
                // pass still ends offering Finish and Retry.
                running = false;
                model.CancelText = "Finish";
                model.RetryVisible = true;
            }
            finally
            {
                idle.Set();
            }
        }

        /// <summary>
        /// Flags are reset here because a retry reuses the same presenter.
        /// </summary>
        private void RunStatus(Func<IOrionCellularV5IRCommunications, System.IO.TextWriter, IStatusStringReceiver> start)
        {
            meterReadHit = false;
            running = true;
            finished = false;
            Stopwatch registerTimeout = null;
            Stopwatch dataIdleTimeout = null;

            // Log lines are appended to ORION/ActivationLog.txt in the user's Personal folder.
            var logFile = System.IO.FileInfoExtensions.EnsureFileLocation(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ORION", "ActivationLog.txt" });
            var debugLog = new System.IO.StreamWriter(logFile.FullName, true);

            using (debugLog)
            {
                // Any exception while reading the serial, starting the listener or handling lines
                // is swallowed and treated like a timeout: the stopwatches stop and the current
                // step is then marked failed.
                try
                {
                    var serial = coms.GetSerialNumber(CalvaVo.FieldSoftware.Orion.Unit.Unknown);
                    var stringReceiver = start(coms, debugLog);

                    debugLog.WriteLine(string.Format("Network test started for {0} on {1}", serial, DateTime.Now.ToString("o")));

                    registerTimeout = Stopwatch.StartNew();
                    dataIdleTimeout = Stopwatch.StartNew();

                    // The test has TestTimeout (3 min) in total, and IdleTimeout (1 min) at most
                    // without a non-empty status line.
                    while (running && registerTimeout.Elapsed < TestTimeout && dataIdleTimeout.Elapsed < IdleTimeout && !finished)
                    {
                        // Raw lines are logged and flushed before they are checked, so empty reads
                        // are written too.
                        string status = stringReceiver.Receive();

                        debugLog.Write(status);
                        debugLog.Flush();

                        if (status.HasValue())
                        {
                            dataIdleTimeout.Restart();
                            tasks[model.Task].Invoke(status.NullableTrim(), debugLog);
                        }
                        else
                        {
                            // Each empty read adds a one-second pause, so with no lines coming in
                            // the idle limit is reached after at most about 60 reads.
                            Thread.Sleep(1000);
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    if (registerTimeout != null)
                    {
                        registerTimeout.Stop();
                    }

                    if (dataIdleTimeout != null)
                    {
                        dataIdleTimeout.Stop();
                    }
                }

                // Not finished means a timeout, a cancel or an exception; Completed never reaches
                // this switch because every handler that sets it also sets finished.
                if (!finished)
                {
                    switch (model.Task)
                    {
                        case StartupTask.CheckingEncoder:
                            model.CheckingEncoder = StartupTaskState.Failure;
                            break;
                        case StartupTask.StartingModem:
                            model.StartingModem = StartupTaskState.Failure;
                            break;
                        case StartupTask.Registering:
                            model.Registering = StartupTaskState.Failure;
                            break;
                        case StartupTask.SendingData:
                            model.SendingData = StartupTaskState.Failure;
                            break;
                    }

                    coms.SetNetworkPowerStatus(ModemPowerStatus.TurnOff);
                }

                // Reached only after a successful send. It waits two seconds, then reads the
                // endpoint again through the mediator and bases the last step on whether that read
                // succeeded.
                if (model.Task == StartupTask.RefreshingData)
                {
                    model.RefreshingData = StartupTaskState.Active;

                    Thread.Sleep(2000);
                    var readIRData = new ReadIRData(coms.Raw, (value) => { });
                    mediator.Publish(readIRData);
                    irData.ActionsEnabled = false;

                    if (readIRData.ReadSuccessfull)
                    {
                        model.RefreshingData = StartupTaskState.Complete;
                    }
                    else
                    {
                        model.RefreshingData = StartupTaskState.Failure;
                    }
                }
            }

            // The pass ends by offering Finish and Retry whatever its result.
            running = false;

            model.CancelText = "Finish";
            model.RetryVisible = true;
        }

        /// <summary>
        /// The model's synchronizer is replaced with the null one so later model changes no longer
        /// go to the view, and the Retry handler is removed before the view is disposed.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (model != null)
            {
                model.Synchronizer = NullSynchronizer.Instance;
                model = null;
            }

            if (view != null)
            {
                view.Retry -= OnRetry;
                view.DataContext = typeof(NetworkTestInputViewModel);
                view.SafeDispose();
                view = null;
            }
        }
    }
}
