/*
 * Runs the main shell and serves as the module host. It keeps an execution context for each
 * configured application and a built-in Settings context, and switches the view's visual contexts
 * between them. The constructor hands itself to the container as IModuleHost and then connects
 * each module, so applications configured during Connect are listed before Settings. View events
 * and OpenModuleApplication messages all lead to ActivateContext, which builds a context's
 * presenter on first use. Closing disposes that presenter but keeps the context, so it can be
 * built again later.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.View;
using CalvaVo.FieldSoftware.View;

#endregion

namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    /// <summary>
    /// Implements IModuleHost itself, so modules configure the shell through this same instance.
    /// </summary>
    public class ApplicationShellPresenter : BasePresenter, IModuleHost
    {
        private IApplicationShell view;

        private IList<IModule> modules;

        private ITextDialogDisplayer textDialogDisplayer;

        private IMediator mediator;

        /// <summary>
        /// Settings panes keyed by name; configuring an existing name replaces the earlier factory.
        /// </summary>
        private Dictionary<string, Func<IChildPresenter>> configuredSettingPanes;

        /// <summary>
        /// Holds application contexts and Settings in the order added; integer open requests index
        /// this list, and name lookups take the first match.
        /// </summary>
        private List<ModuleApplicationExecutionContext> executingContexts;

        #region Constructors and Destructor

        public ApplicationShellPresenter(IApplicationShell view, IContainer container,
            IList<IModule> modules, ITextDialogDisplayer textDialogDisplayer,
            IMediator mediator)
        {
            this.view = view;
            this.modules = modules;
            this.textDialogDisplayer = textDialogDisplayer;
            this.mediator = mediator;

            // Happens before any module is connected, so every Connect call comes after this
            // presenter has been handed to the container.
            container.Inject<IModuleHost>(this);

            configuredSettingPanes = new Dictionary<string, Func<IChildPresenter>>();
            executingContexts = new List<ModuleApplicationExecutionContext>();

            foreach (var entry in this.modules)
            {
                entry.Connect(container);
            }

            // Create the settings menu
            executingContexts.Add(new ModuleApplicationExecutionContext("Settings", () =>
            {
                // The factory runs each time Settings is created and reads configuredSettingPanes
                // at that moment, so later additions or removals show once Settings is closed and
                // opened again; Devices is always the first tab configured.
                var tabControlPresenter = container.GetInstance<VerticalTabControlPresenter>();

                tabControlPresenter.ConfigureTab("Devices", () => container.GetInstance<DeviceSettingsPanePresenter>());

                foreach (var tab in configuredSettingPanes)
                {
                    tabControlPresenter.ConfigureTab(tab.Key, tab.Value);
                }

                return tabControlPresenter;
            }));

            // Hook up the callback  events
            this.view.CloseModuleApplication += OnCloseModuleApplication;
            this.view.OpenModuleApplication += OnOpenModuleApplication;
            this.view.OpenSetting += OnOpenSetting;

            // Opens an application by name on request; a name with no matching context is ignored.
            mediator.Subscribe<OpenModuleApplication>(OnOpenModuleApplicationMessage);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The context name is the key for both allocating and activating the visual context, so a
        /// presenter is created once and later activations only bring its visual context forward.
        /// </summary>
        private void ActivateContext(ModuleApplicationExecutionContext context)
        {
            // Create the context if needed
            if (!context.IsExecuting)
            {
                // Create the context on a new visual context
                context.Create(view.AllocateVisualContext(context.Name));
            }

            // Activate that context
            view.ActivateVisualContext(context.Name);
        }

        public void Display()
        {
            view.Display();
        }

        private void OnCloseModuleApplication(object sender, CancelEventArgs<string> e)
        {
            // If no context has this name, the event stays uncancelled. Example: closing "Maps"
            // asks "Do you want to close Maps?"; Yes disposes its presenter, No sets Cancel so the
            // view keeps it open.
            var executor = executingContexts.FirstOrDefault(item => string.Equals(item.Name, e.Value));

            // Does the context support closing (and is it currently executing?)
            if (executor != null)
            {
                // Verify the user wants to close the executing application
                var dialogResult = textDialogDisplayer.ShowOn(view, "Do you want to close " + executor.Name + "?", "Are you sure?",
                        TextDialogButtons.YesNo);
                if (dialogResult == TextDialogResult.Yes)
                {
                    executor.Close();
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void OnOpenModuleApplication(object sender, EventArgs<int> e)
        {
            // e.Value is a position in executingContexts, not a name; a value outside the list
            // makes the List indexer throw ArgumentOutOfRangeException.
            ActivateContext(executingContexts[e.Value]);
        }

        private void OnOpenModuleApplicationMessage(OpenModuleApplication msg)
        {
            var executor = executingContexts.FirstOrDefault(item => string.Equals(item.Name, msg.Name));

            if (executor != null)
                ActivateContext(executor);
        }

        private void OnOpenSetting(object sender, EventArgs e)
        {
            // Takes the first context named Settings; an application configured under that name
            // during a module's Connect comes before the built-in one in the list.
            ActivateContext(executingContexts.FirstOrDefault(item => string.Equals(item.Name, "Settings")));
        }

        #endregion

        #region IModuleHost members

        public Icon Icon
        {
            get
            {
                return view.Icon;
            }
            set
            {
                view.Icon = value;
            }
        }

        public string Title
        {
            get
            {
                return view.Text;
            }
            set
            {
                view.Text = value;
            }
        }

        public bool SettingsEnabled
        {
            get
            {
                return view.SettingsEnabled;
            }
            set
            {
                view.SettingsEnabled = value;
            }
        }

        /// <summary>
        /// Duplicate names are not rejected: another context is appended, but lookups by name
        /// always reach the first.
        /// </summary>
        public void ConfigureApplication(string name, Image image, Func<IChildPresenter> childPresenter)
        {
            // Configure the icon
            view.AddHomeScreenOption(name, image);

            // Add to the executing contexts
            executingContexts.Add(new ModuleApplicationExecutionContext(name, childPresenter));
        }

        public void ConfigureSettingsPane(string name, Func<IChildPresenter> childPresenterFactory)
        {
            // Indexer assignment, so a duplicate name overwrites instead of throwing; this affects
            // only Settings presenters created later.
            configuredSettingPanes[name] = childPresenterFactory;
        }

        public void RemoveApplication(string name)
        {
            // The home screen option is removed even when no context matches; a matching context's
            // presenter is closed, but its entry stays in executingContexts.
            var executor = executingContexts.FirstOrDefault(item => string.Equals(item.Name, name));
            if(executor != null)
            {
                executor.Close();
                view.RemoveVisualContext(name);
            }
            view.RemoveHomeScreenOption(name);
        }

        public void RemoveSettingsPane(string name)
        {
            // Dictionary.Remove returns false for an unknown name instead of throwing; an open
            // Settings presenter keeps its tabs until it is built again.
            configuredSettingPanes.Remove(name);
        }

        #endregion

        #region Overrides of BasePresenter

        /// <summary>
        /// Modules disconnect first, then every context is closed, then view handlers are detached
        /// before the view is disposed; each field is nulled so a repeated call skips that step.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (modules != null)
            {
                modules.ForEach(item => item.Disconnect());
                modules = null;
            }

            if (executingContexts != null)
            {
                executingContexts.ForEach(item => item.Close());
                executingContexts = null;
            }

            if (view != null)
            {
                view.CloseModuleApplication -= OnCloseModuleApplication;
                view.OpenModuleApplication -= OnOpenModuleApplication;
                view.OpenSetting -= OnOpenSetting;
                view.SafeDispose();
                view = null;
            }
        }

        #endregion

        #region Class: ModuleApplicationExecutionContext



        /// <summary>
        /// Pairs an application name with its presenter factory; IsExecuting is true only between
        /// Create and Close.
        /// </summary>
        private class ModuleApplicationExecutionContext
        {
            private Func<IChildPresenter> childPresenterFactory;

            private IChildPresenter presenter;

            public ModuleApplicationExecutionContext(string name, Func<IChildPresenter> childPresenterFactory)
            {
                Name = name;
                this.childPresenterFactory = childPresenterFactory;
            }

            public string Name { get; private set; }

            public bool IsExecuting
            {
                get { return presenter != null; }
            }

            public void Create(IParentView parent)
            {
                // The factory is called on every Create, so reopening after Close builds a new
                // presenter.
                presenter = childPresenterFactory();
                presenter.Attach(parent);
            }

            public void Close()
            {
                // Nulling the presenter makes IsExecuting false, so the next ActivateContext calls
                // Create again.
                presenter.SafeDispose();
                presenter = null;
            }
        }

        #endregion
    }
}
