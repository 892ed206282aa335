using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// The running processes, each named by its executable's file name (as launch items name
    /// them).
    /// </summary>
    public class ProcessInfo
    {
        private ProcessInfo(Process process)
        {
            try
            {
                ProcessName = Path.GetFileName(process.MainModule.FileName);
            }
            catch
            {
                // Processes of other users may not show their modules.
                ProcessName = process.ProcessName + ".exe";
            }
        }

        public string ProcessName { get; private set; }

        public static IList<ProcessInfo> GetProcesses()
        {
            return Process.GetProcesses().Select(item => new ProcessInfo(item)).ToList();
        }
    }
}
