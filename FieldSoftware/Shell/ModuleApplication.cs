/*
 * Starts a modular application and launches its menu shell. Run allows one instance per
 * application name by way of a named mutex. It then sets the working directory to the executable's
 * folder, loads assemblies from the Modules and External folders, and builds the container from
 * the built-in registries, an optional .config file and the caller's configuration. Finally it
 * runs the first registered console task that accepts the arguments. This class registers itself
 * as one of those tasks. Its IsAvailable reads the page and setting arguments, and its Execute
 * connects the modules, shows pages through MenuHostPresenter, and then disposes the presenter and
 * disconnects the modules. Configure, Setup and StartPage only store values that Run and Execute
 * read, so they belong before Run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Native;
using CalvaVo.FieldSoftware.Shell.Presenter;
using CalvaVo.FieldSoftware.Xml;

namespace CalvaVo.FieldSoftware.Shell
{
    public class ModuleApplication : IConsoleTask
    {
        /// <summary>
        /// Starts as an empty delegate so Run can invoke it without a null check; Configure
        /// replaces it rather than adding to it.
        /// </summary>
        private Action<ConfigurationExpression> configuration;
        private Action<IMenuHost> hostConfiguration;
        private string startPage;
        private string applicationName;
        /// <summary>
        /// Set only by IsAvailable from the page argument; it stays null when that argument is
        /// absent.
        /// </summary>
        private List<string> pages;
        /// <summary>
        /// Assigned in Run before console tasks are checked, because IsAvailable writes setting
        /// arguments into it.
        /// </summary>
        private Settings settings;

        public ModuleApplication(string applicationName)
        {
            this.applicationName = applicationName;
            configuration = delegate { };
            hostConfiguration = delegate { };
        }

        public ModuleApplication Configure(Action<ConfigurationExpression> configExp)
        {
            // Replaces any earlier configuration delegate and returns this so calls can be
            // chained.
            configuration = configExp;
            return this;
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Objects that are not Exceptions are ignored. Otherwise the message and stack trace,
            // plus those of one level of inner exception, are appended to error.txt in the current
            // directory.
            if (e.ExceptionObject is Exception)
            {
                using (StreamWriter writer = new StreamWriter(new FileStream("error.txt", FileMode.Append)))
                {
                    writer.WriteLine(((Exception)e.ExceptionObject).Message);
                    writer.WriteLine(((Exception)e.ExceptionObject).StackTrace);
                    if (((Exception)e.ExceptionObject).InnerException != null)
                    {
                        writer.WriteLine(((Exception)e.ExceptionObject).InnerException.Message);
                        writer.WriteLine(((Exception)e.ExceptionObject).InnerException.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the extsibility mechanism
        /// </summary>
        /// <param name="args">Arguments from Main</param>
        public void Run(string[] args, Assembly entryAssembly)
        {
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            IntPtr mutext = NativeMethods.CreateMutex(IntPtr.Zero, false, applicationName);
            // If another process already created a mutex with this name, Run does nothing further.
            if (Marshal.GetLastWin32Error() != NativeMethods.ERROR_ALREADY_EXISTS)
            {
                // Set our current directory to the path that contains our executeable
                string entryFileName = new Uri(entryAssembly.GetName().CodeBase).LocalPath;
                string entryPath = new FileInfo(entryFileName).DirectoryName;
                // Sets the working directory so that relative paths, such as error.txt, resolve
                // against the executable's folder.
                Directory.SetCurrentDirectory(entryPath);

                // Loads all assemblies that are referenced from the Module/External directory
                AssemblyExtensions.Load(Path.Combine(entryPath, "Modules"));
                AssemblyExtensions.Load(Path.Combine(entryPath, "External"));

                // Configure our container
                Container.Instance = new Container(delegate(ConfigurationExpression configExp)
                {
                    // The built-in registries are always registered first, ahead of any registries
                    // from the file or from Configure.
                    configExp.Registry<FieldSoftwareConfiguration>().Registry<ShellConfiguration>();

                    // Check if we have a custom configuration
                    FileInfo shell = new FileInfo(entryFileName + ".config");
                    // The file sits next to the executable with .config appended, so Shell.exe
                    // looks for Shell.exe.config.
                    if (shell.Exists)
                    {
                        // Entries are applied in document order, so a clear element drops every
                        // add that came before it.
                        List<string> registries = new List<string>();
                        List<ILaunchItem> launchItems = new List<ILaunchItem>();

                        // "Plugins" for launch items
                        LazyDictionary<string, Func<XmlReader, ILaunchItem>> launchItemCraetors = new LazyDictionary<string, Func<XmlReader, ILaunchItem>>(key => (reader => null));

                        // Built in launch item types
                        launchItemCraetors["external"] = reader => new ExternallyConfiguredLaunchItem(reader);

                        // Parse our configuration file
                        XmlReaderStagedParser parser = new XmlReaderStagedParser();
                        parser.StageSubTree("registries", subParser => subParser
                            .Stage("add", reader => registries.Add(reader.GetAttribute("type")))
                            .Stage("remove", reader => registries.Remove(reader.GetAttribute("type")))
                            .Stage("clear", reader => registries.Clear())
                            );
                        // An unknown launch item type falls through to the dictionary's default
                        // creator, which returns null, so that entry is skipped. Remove drops
                        // every item whose Title matches the title attribute, ignoring case.
                        parser.StageSubTree("launchItems", subParser => subParser
                            .Stage("add", reader =>
                            {
                                // Try to create our item, may fail
                                ILaunchItem item = launchItemCraetors[reader.GetAttribute("type")](reader);
                                if (item != null)
                                {
                                    launchItems.Add(item);
                                }
                            })
                            .Stage("remove", reader => launchItems.RemoveAll(item => string.Equals(item.Title, reader.GetAttribute("title"), StringComparison.InvariantCultureIgnoreCase)))
                            .Stage("clear", reader => launchItems.Clear()));
                        // The staged handlers fill registries and launchItems during this parse,
                        // so both lists are complete before they are registered.
                        parser.Parse(XmlReader.Create(shell.FullName));

                        // Register any additional container registries that were listed
                        registries.ForEach(item => configExp.Registry(item));

                        // Register all of our launch items
                        configExp.For<IEnumerable<ILaunchItem>>().Use(context => context.GetAllInstances<ILaunchItem>().Concat(launchItems));
                    }

                    // The caller's configuration runs after the built-in and file registrations.
                    configuration(configExp);
                    configExp.For<ArgumentsParser>().Use(context => new ArgumentsParser(args)).Singleton();
                    // Adds this instance as a console task named LaunchShell, which puts it among
                    // the tasks that Run checks.
                    configExp.For<IConsoleTask>().Add(this).Named("LaunchShell");
                });

                // Inject our assembly into our container
                Container.Instance.Inject(entryAssembly);

                // Load our settings
                settings = Container.Instance.GetInstance<Settings>();

                // Load our arguments
                ArgumentsParser arguments = new ArgumentsParser(args);

                // Find all of our console tasks and use the first one that applies
                Container.Instance.GetAllInstances<IConsoleTask>()
                    .ToList()
                    .FirstOrDefault(item => item.IsAvailable(arguments)).Execute();

                // Reached only after the selected task's Execute returns, so the mutex is held for
                // the whole session.
                NativeMethods.CloseHandle(mutext);
            }
        }

        /// <summary>
        /// Stores a delegate that Execute applies to the presenter before the first page is shown.
        /// </summary>
        public ModuleApplication Setup(Action<IMenuHost> hostConfiguration)
        {
            this.hostConfiguration = hostConfiguration;
            return this;
        }

        /// <summary>
        /// Sets the page that Execute shows when no page argument is given.
        /// </summary>
        public ModuleApplication StartPage(string pageName)
        {
            startPage = pageName;
            return this;
        }

        /// <summary>
        /// Has side effects: it parses the arguments into fields and saves settings. Empty names
        /// are dropped, so page=A,,B gives the list A, B.
        /// </summary>
        bool IConsoleTask.IsAvailable(ArgumentsParser args)
        {
            string pages = args["page"];
            if (pages.HasValue())
            {
                this.pages = pages.Split(',').Where(item => item.HasValue()).ToList();
            }

            string settings = args["setting"];
            if (settings.HasValue())
            {
                // Each comma-separated entry is split on colons. For Units:Metric,Bad,X:1:2 only
                // Units is set to Metric; Bad and X:1:2 do not split into exactly two parts and
                // are skipped.
                foreach (string[] item in settings.Split(',').Where(item => item.HasValue()).Select(line => line.Split(':')))
                {
                    // should have one setting name and one setting value
                    if (item.Length == 2)
                    {
                        this.settings[item[0]] = item[1];
                    }
                }

                // Saves once, after all valid pairs have been applied.
                this.settings.Save();
            }

            // Always returns true, so this task runs whenever no earlier task in the list accepted
            // the arguments.
            return true;
        }

        void IConsoleTask.Execute()
        {
            IList<IModule> modules = Container.Instance.GetAllInstances<IModule>();
            // Modules are connected before the presenter is resolved; the finally block
            // disconnects them even if displaying a page throws.
            modules.ForEach(item => item.Connect(Container.Instance));

            MenuHostPresenter presenter = null;

            try
            {
                presenter = Container.Instance.GetInstance<MenuHostPresenter>();
                hostConfiguration(presenter);

                // Display the start page
                if (pages != null && pages.Count > 0)
                {
                    // For pages A, B, C, the pages A and B are added to history and C is
                    // displayed.
                    if (pages.Count > 1)
                    {
                        presenter.AddToHistory(pages.Take(pages.Count - 1)); // skip the last one
                    }

                    string page = pages.Last();
                    presenter.Display(page);
                }
                else
                {
                    // Falls back to Kiosk when neither StartPage nor a page argument was given.
                    presenter.Display(startPage ?? "Kiosk");
                }
            }
            finally
            {
                // The presenter is still null if resolving it threw an exception.
                if (presenter != null)
                {
                    presenter.SafeDispose();
                }

                modules.ForEach(item => item.Disconnect());
            }
        }
    }
}
