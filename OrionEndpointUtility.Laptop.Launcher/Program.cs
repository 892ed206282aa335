using System;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Shell;

namespace OrionEndpointUtility.Laptop.Launcher
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Must precede creating any window.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Registered before the shell runs so failures inside it are logged.
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
			// This program's console task is the Splash then the tabbed shell; ModuleApplication's own
			// task stays the fallback behind it.
			new ModuleApplication("OrionEndpointUtility.Laptop")
				.Configure(config => config.For<IConsoleTask>().Add<LaunchShellTask>().Named("LaunchShellTask"))
				.Run(args, typeof(Program).Assembly);
		}

		/// <summary>
		/// Need an unhandled handler, so that the unhandled exceptions
		/// are written to disk for later diagnosis.
		/// </summary>
		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// ExceptionObject can be a non-Exception object, which is skipped here.
			Exception exception = e.ExceptionObject as Exception;
			if (null != exception)
			{
				// Relative path, so the file lands in the process's current directory; Append
				// keeps earlier crash records.
				using (var writer = new System.IO.StreamWriter(new System.IO.FileStream(@"error.txt",
					System.IO.FileMode.Append)))
				{
					writer.WriteLine(exception.Message);
					writer.WriteLine(exception.StackTrace);
				}
			}
		}
	}
}
