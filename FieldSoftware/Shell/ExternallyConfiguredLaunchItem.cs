/*
 * Describes an external program from XML attributes, starts it on demand and tracks whether it is
 * running. The constructor reads title, description, location, icon and order from the reader's
 * current element, and takes the process name from the file name of the location. Launch starts
 * the program and then polls the process list until that name appears or about ten seconds pass.
 * Update does a single check of the same kind and sets State to Running or Stopped.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;

namespace CalvaVo.FieldSoftware.Shell
{
    public class ExternallyConfiguredLaunchItem : BaseEntity, ILaunchItem
    {
        private LaunchItemState state;
        private string externalLocation;
        private string processName;

        public ExternallyConfiguredLaunchItem(XmlReader reader)
        {
            Title = reader.GetAttribute("title");
            Description = reader.GetAttribute("description");
            externalLocation = reader.GetAttribute("location");
            if (!string.IsNullOrEmpty(externalLocation))
            {
                // Only the file name part is kept, so a location of \Program Files\App\app.exe
                // gives app.exe, which Launch and Update compare against each running process
                // name.
                processName = new FileInfo(externalLocation).Name;
            }
            Icon = GlobalResources.RegisterFileResource(reader.GetAttribute("icon"));
            // The conversion yields a nullable number, and when it gives null the order falls back
            // to 0.
            Order = reader.GetAttribute("order").ToInt32() ?? 0;
        }

        #region ILaunchItem Members

        public string Icon { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public int Order { get; private set; }

        public LaunchItemState State
        {
            get
            {
                return state;
            }
            set
            {
                Set(ref state, value, "State");
            }
        }

        public void Launch()
        {
            if (State != LaunchItemState.Running)
            {
                State = LaunchItemState.Starting;
            }
            Process.Start(externalLocation, string.Empty);
            var stopWatch = Stopwatch.StartNew();
            // The elapsed time is checked before each 2000 ms sleep, so with the 10000 ms limit
            // the list is read about five times. The caller is blocked throughout, and State stays
            // Starting if no matching process is found.
            while (stopWatch.ElapsedMilliseconds < 10000 && State != LaunchItemState.Running)
            {
                Thread.Sleep(2000);
                var processes = ProcessInfo.GetProcesses();
                var process = processes.FirstOrDefault(item => string.Equals(item.ProcessName, processName));
                if (process != null)
                {
                    State = LaunchItemState.Running;
                }
            }
        }

        public void Update()
        {
            var processes = ProcessInfo.GetProcesses();
            var process = processes.FirstOrDefault(item => string.Equals(item.ProcessName, processName));
            if (process != null)
            {
                State = LaunchItemState.Running;
                return;
            }
            State = LaunchItemState.Stopped;
        }

        #endregion ILaunchItem Members

    }
}
