/*
 * Runs the launcher under mono as a separate process, with HOME and XDG_RUNTIME_DIR pointed at a
 * fresh temp folder, and drives its windows with xdotool. WaitForWindow finds a visible window by
 * a title pattern, and Click sends a mouse click to its centre. Acceptance is detected from a
 * values.xml under the folder's .mono/registry. Each test instance gets its own folder, deleted in
 * Dispose, so a restart within one test sees what the earlier run saved.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.Start
{
    /// <summary>
    /// Starts the built program under Mono (inside the test run's Xvfb display) with its own HOME,
    /// so the licence acceptance (Mono's registry) and the settings start empty.
    /// </summary>
    public class ProgramStartTests : IDisposable
    {
        /// <summary>
        /// Climbs from the test output folder to the launcher's bin folder for the same
        /// configuration. For a base directory ending in bin/Debug/net48, the configuration is
        /// Debug, and five levels up is the folder that holds tests.
        /// </summary>
        private static readonly string ExeFolder = Path.GetFullPath(Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, "../../../../../OrionEndpointUtility.Laptop.Launcher/bin",
            new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48"));

        private readonly string home = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));

        private Process Start()
        {
            Directory.CreateDirectory(home);
            var info = new ProcessStartInfo("mono", "OrionEndpointUtility.Laptop.Launcher.exe") { WorkingDirectory = ExeFolder, UseShellExecute = false };
            info.EnvironmentVariables["HOME"] = home;
            info.EnvironmentVariables["XDG_RUNTIME_DIR"] = home;
            return Process.Start(info);
        }

        private static string Tool(string arguments)
        {
            // Standard output is read to the end before WaitForExit, so a full pipe cannot stall
            // the tool.
            var tool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = tool.StandardOutput.ReadToEnd();
            tool.WaitForExit();
            return output.Trim();
        }

        private static bool Until(Func<bool> condition, int seconds)
        {
            // The condition is checked before each sleep, so a limit of zero seconds still gives
            // one check.
            for (var watch = Stopwatch.StartNew(); ; Thread.Sleep(250))
            {
                if (condition()) return true;
                if (watch.Elapsed.TotalSeconds > seconds) return false;
            }
        }

        private static string WaitForWindow(string title, int seconds)
        {
            string id = null;
            // Takes the first non-empty line of the window ids xdotool prints; if none appears in
            // time, id stays null.
            Until(() => (id = Tool("search --onlyvisible --name \"" + title + "\"").Split('\n').FirstOrDefault(item => item.Length > 0)) != null, seconds);
            return id;
        }

        /// <summary>
        /// Clicks the middle of a window; under Mono each control is a window named by its text.
        /// </summary>
        private static void Click(string window)
        {
            // A window that has just been mapped may not take input yet.
            Thread.Sleep(2000);
            // The --shell output is made of KEY=VALUE lines, turned into a dictionary so WIDTH and
            // HEIGHT can be read.
            var geometry = Tool("getwindowgeometry --shell " + window).Split('\n')
                .Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));
            Tool(string.Format("mousemove --window {0} {1} {2} click 1", window, geometry["WIDTH"] / 2, geometry["HEIGHT"] / 2));
        }

        private bool Accepted
        {
            get { return Directory.Exists(Path.Combine(home, ".mono/registry")) && Directory.GetFileSystemEntries(Path.Combine(home, ".mono/registry"), "*", SearchOption.AllDirectories).Any(item => item.EndsWith("values.xml")); }
        }

        [Fact]
        public void LicenceShowsUntilAcceptedAndASecondCopyExits()
        {
            var first = Start();
            try
            {
                var accept = WaitForWindow("^Accept$", 30);
                Assert.NotNull(accept);

                // A second copy started while the first shows the licence must exit on its own
                // within 15 s.
                var second = Start();
                Assert.True(second.WaitForExit(15000), "a second copy keeps running");
                Assert.False(first.HasExited);

                Click(accept);
                Assert.True(Until(() => Accepted, 15));
                Assert.True(Until(() => WaitForWindow("^Accept$", 0) == null, 15));
                Assert.NotNull(WaitForWindow("^Ok$", 5));
            }
            finally
            {
                first.Kill();
                first.WaitForExit();
            }

            // Restarting with the same home must go straight to Ok with no Accept window, which
            // shows the acceptance was kept.
            var again = Start();
            try
            {
                Assert.NotNull(WaitForWindow("^Ok$", 30));
                Assert.Null(WaitForWindow("^Accept$", 3));
            }
            finally
            {
                again.Kill();
                again.WaitForExit();
            }
        }

        [Fact]
        public void DecliningTheLicenceEndsTheProgram()
        {
            var program = Start();
            try
            {
                var decline = WaitForWindow("^Decline$", 30);
                Assert.NotNull(decline);

                Click(decline);
                Assert.True(program.WaitForExit(15000), "the program goes on after Decline");
                // Declining must leave no registry values behind.
                Assert.False(Accepted);
            }
            finally
            {
                if (!program.HasExited) program.Kill();
            }
        }

        public void Dispose()
        {
            // If the folder cannot be deleted because of an IOException, it is left in place
            // rather than failing the test.
            try { Directory.Delete(home, true); } catch (IOException) { }
        }
    }
}
