/*
 * Provides a full-screen form that hosts child views in a panel beneath a title bar that shows the
 * text and icons. Its two soft keys (btnMenu on the left, btnBack on the right) get their text and
 * enabled state from a view model through a BindingSource. A menu under the left key is built at
 * runtime: ConfigureMenu stores an action for a key, and AddMenu shows an entry only for keys that
 * already have an action. A nested component hides the device task bar when it is created and on
 * each activation. Because it sits in the form's components container, disposing the form shows
 * the task bar again.
 */
using CalvaVo.FieldSoftware.Shell.View;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Shell.Model;
using System.Text.RegularExpressions;

namespace CalvaVo.FieldSoftware.View
{
    public class MenuHost : BaseForm, IMenuHostShell
    {
        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu;
        private MenuItem btnMenu;
        private MenuItem btnBack;
        private BindingSource bsDataContext;
        private Panel pChildren;
        private BatteryTitleBar batteryTitleBar1;
        /// <summary>
        /// Allow the menus to be add / removed dynamically
        /// </summary>
        private Dictionary<String, Action> menuEvents;
        /// <summary>
        /// Maps each key to the MenuItem shown for it. AddMenu checks it to avoid duplicates, and
        /// UnconfigureMenu and ClearMenus remove entries through it.
        /// </summary>
        private Dictionary<String, MenuItem> menuItems;
        private Regex menuResourceKeyReplaceRegex;

        /// <summary>
        /// This is also registered in components, so disposing the form disposes it and shows the
        /// task bar again.
        /// </summary>
        private HideTaskBarComponent hideTaskBar;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes hideTaskBar, which shows the task bar again.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MenuHost));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.btnMenu = new System.Windows.Forms.MenuItem();
            this.btnBack = new System.Windows.Forms.MenuItem();
            this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
            this.pChildren = new System.Windows.Forms.Panel();
            this.batteryTitleBar1 = new BatteryTitleBar();
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.btnMenu);
            this.mainMenu.MenuItems.Add(this.btnBack);
            // 
            // btnMenu
            // 
            resources.ApplyResources(this.btnMenu, "btnMenu");
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            // 
            // bsDataContext
            // 
            this.bsDataContext.DataSource = typeof(CalvaVo.FieldSoftware.Shell.Model.ApplicationShellViewModel);
            // 
            // pChildren
            // 
            resources.ApplyResources(this.pChildren, "pChildren");
            this.pChildren.Name = "pChildren";
            // 
            // batteryTitleBar1
            // 
            resources.ApplyResources(this.batteryTitleBar1, "batteryTitleBar1");
            this.batteryTitleBar1.BackColor = System.Drawing.Color.MidnightBlue;
            this.batteryTitleBar1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "Title", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.batteryTitleBar1.ForeColor = System.Drawing.Color.White;
            this.batteryTitleBar1.Name = "batteryTitleBar1";
            this.batteryTitleBar1.TextAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // MenuHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pChildren);
            this.Controls.Add(this.batteryTitleBar1);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "MenuHost";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Constructor

        public MenuHost()
        {
            InitializeComponent();

            // Add the hide task bar to the components for the form
            hideTaskBar = new HideTaskBarComponent();
            this.components.Add(hideTaskBar);

            // Bind all the IApplicationView properties to our binding source / view model
            DataBindings.Add("LeftText",    bsDataContext, "LeftText",  true);
            // Like LeftText above, each binding pushes the view model member into the form
            // property of the same name. That property forwards to the left (btnMenu) or right
            // (btnBack) soft key.
            DataBindings.Add("LeftEnabled", bsDataContext, "LeftEnabled", true);
            DataBindings.Add("RightText",   bsDataContext, "RightText", true);
            DataBindings.Add("RightEnabled",bsDataContext, "RightEnabled", true);

            // Create all of the menu buckets
            menuEvents = new Dictionary<string,Action>();
            menuItems = new Dictionary<string, MenuItem>();
            // Matches any single character that is not an ASCII letter or digit.
            menuResourceKeyReplaceRegex = new Regex(@"[^a-zA-Z0-9]|\s+");
        }

        #endregion

        #region IApplicationView Members

        /// <summary>
        /// The left soft key is also the parent of every item added through AddMenu and
        /// AddMenuSeperator.
        /// </summary>
        public string LeftText
        {
            get
            {
                return btnMenu.Text;
            }
            set
            {
                btnMenu.Text = value;
            }
        }

        public bool LeftEnabled
        {
            get
            {
                return btnMenu.Enabled;
            }
            set
            {
                btnMenu.Enabled = value;
            }
        }

        public string RightText
        {
            get
            {
                return btnBack.Text;
            }
            set
            {
                btnBack.Text = value;
            }
        }

        public bool RightEnabled
        {
            get
            {
                return btnBack.Enabled;
            }
            set
            {
                btnBack.Enabled = value;
            }
        }

        /// <summary>
        /// This setter only runs through InvokeIfRequired, like AddIcon and Invalidate(Action).
        /// ClearIcons and the menu methods touch their controls directly on the calling thread.
        /// </summary>
        public string ApplicationTitle
        {
            set
            {
                Action action = () =>
                    {
                        this.Text = value;
                    };

                InvokeIfRequired(action);
            }
        }

        /// <summary>
        /// Replacing the data source rebinds the title text and the four soft-key properties to the
        /// new object.
        /// </summary>
        public object DataContext
        {
            set
            {
                bsDataContext.DataSource = value;
            }
        }

        /// <summary>
        /// This is true when the left key has any child, including separators.
        /// </summary>
        public bool IsMenuVisible
        {
            get
            {
                return btnMenu.MenuItems.Count > 0;
            }
        }

        /// <summary>
        /// Will associate a title with a MenuItem. If the menu item already exists, this method
        /// will do nothing because the menu already exists. 
        /// </summary>
        /// <param name="menuTitle">Menu key</param>
        public void AddMenu(String menuTitle)
        {
            // Nothing happens unless ConfigureMenu registered an action for the key and no item is
            // shown for it yet. The entry's text is looked up in GlobalResources by the key.
            if (menuEvents.ContainsKey(menuTitle) && !menuItems.ContainsKey(menuTitle))
            {
                MenuItem item = new MenuItem();
                item.Text = GlobalResources.GetString(menuTitle);
                item.Click += (obj, e) =>
                {
                    // The action is looked up at click time, so a later ConfigureMenu for the same
                    // key changes what an existing entry does.
                    menuEvents[menuTitle]();
                };

                btnMenu.MenuItems.Add(item);
                menuItems[menuTitle] = item;
            }
        }

        /// <summary>
        /// This follows the same rules as AddMenu(String), but the caller supplies the text
        /// directly.
        /// </summary>
        public void AddMenu(String menuTitle, string resourcesString)
        {
            if (menuEvents.ContainsKey(menuTitle) && !menuItems.ContainsKey(menuTitle))
            {
                MenuItem item = new MenuItem();
                item.Text = resourcesString;
                item.Click += (obj, e) =>
                {
                    menuEvents[menuTitle]();
                };

                btnMenu.MenuItems.Add(item);
                menuItems[menuTitle] = item;
            }
        }

        /// <summary>
        /// Separators are not recorded in menuItems, so only ClearMenus removes them, and each call
        /// adds another one.
        /// </summary>
        public void AddMenuSeperator()
        {
            MenuItem item = new MenuItem();
            item.Text = "-";
            btnMenu.MenuItems.Add(item);
        }

        public void AddIcon(string key)
        {
            Action action = () =>
                {
                    this.batteryTitleBar1.AddIcon(key);
                };

            InvokeIfRequired(action);
        }

        public void AddIcon(string key, Action click)
        {
            Action action = () =>
                {
                    this.batteryTitleBar1.AddIcon(key, click);
                };

            InvokeIfRequired(action);
        }

        public void ClearIcons()
        {
            this.batteryTitleBar1.ClearIcons();
        }

        /// <summary>
        /// Registered actions stay in menuEvents, so the same keys can be shown again with AddMenu
        /// without calling ConfigureMenu.
        /// </summary>
        public void ClearMenus()
        {
            btnMenu.MenuItems.Clear();
            menuItems.Clear();
        }

        /// <summary>
        /// This only registers or replaces the action; AddMenu must still be called to show an
        /// entry.
        /// </summary>
        public void ConfigureMenu(string menuTitle, Action onClick)
        {
            menuEvents[menuTitle] = onClick;
        }

        /// <summary>
        /// This method will suspend the form and will execute the action. 
        /// It will then resume the form and will call invalide.
        /// </summary>
        /// <param name="action"></param>
        public void Invalidate(Action action)
        {
            // Drawing is suspended while the action runs and then resumed before the repaint is
            // requested. If the action throws, ResumeDrawing and Invalidate are not reached.
            Action currentAction = () => {
                this.SuspendDrawing();
                if (action != null) {
                    action();
                }
                this.ResumeDrawing();
                Invalidate();
            };

            InvokeIfRequired(currentAction);
        }

        /// <summary>
        /// Keys without a registered action are ignored, even if an item was shown for them
        /// earlier.
        /// </summary>
        public void UnconfigureMenu(string menuTitle)
        {
            if (menuEvents.ContainsKey(menuTitle))
            {
                // The shown menu item is removed with its action, so it cannot be clicked
                // without one.
                menuEvents.Remove(menuTitle);
                MenuItem item;
                if (menuItems.TryGetValue(menuTitle, out item))
                {
                    btnMenu.MenuItems.Remove(item);
                    menuItems.Remove(menuTitle);
                }
            }
        }

        /// <summary>
        /// Show the application shell to the user
        /// </summary>
        public void Display()
        {
            // Application.Run makes this the main form and blocks until it closes.
            Application.Run(this);
        }

        #region Events

        /// <summary>
        /// Subscribers attach directly to the left soft key's Click event.
        /// </summary>
        event EventHandler IMenuHostShell.Left
        {
            add
            {
                btnMenu.Click += value;
            }
            remove
            {
                btnMenu.Click -= value;
            }
        }

        /// <summary>
        /// Subscribers attach directly to the right soft key's Click event.
        /// </summary>
        event EventHandler IMenuHostShell.Right
        {
            add
            {
                btnBack.Click += value;
            }
            remove
            {
                btnBack.Click -= value;
            }
        }

        #endregion

        #endregion

        #region IParentView Members

        /// <summary>
        /// The child adds its own controls into pChildren, which fills the area the title bar
        /// leaves free.
        /// </summary>
        public override void Attach(IChildView child)
        {
           child.Add(this.pChildren.Controls);
        }

        #endregion

        #region Overrides

        protected override void OnActivated(EventArgs e)
        {
            // The task bar is looked up and hidden again each time the form is activated.
            this.hideTaskBar.EnsureHidden();
            base.OnActivated(e);
        }

        #region IMenuHostShell

        void IMenuHostShell.Activate()
        {
            this.Activate();
        }

        event EventHandler IMenuHostShell.Activated
        {
            add
            {
                this.Activated += value;
            }
            remove
            {
                this.Activated -= value;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Implementing IComponent lets the form's container dispose this object, which shows the
        /// task bar again.
        /// </summary>
        private class HideTaskBarComponent : IComponent
        {
            const int SW_HIDE = 0, SW_SHOW = 5;
            IntPtr taskbarPointer;

            [DllImport("coredll.dll", SetLastError = true)]
            static extern bool EnableWindow(IntPtr hWnd, bool enable);
            [DllImport("coredll.dll", SetLastError = true)]
            static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
            [DllImport("coredll.dll", SetLastError = true)]
            static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

            #region Constructor Methods

            public HideTaskBarComponent()
            {
                this.EnsureHidden();
            }

            /// <summary>
            /// If Dispose is never called, finalization still shows the task bar.
            /// </summary>
            ~HideTaskBarComponent()
            {
                Dispose(true);
            }

            #endregion

            /// <summary>
            /// Disposes the component and all sub components
            /// </summary>
            /// <param name="disposing">
            /// If true will dispose all components, if false will only dispose the un-managed components
            /// </param>
            protected virtual void Dispose(bool disposing)
            {
                // The guard makes sure the task bar is shown and Disposed is raised once, whether
                // disposal comes from Dispose or from the finalizer.
                if (!this.IsDisposed)
                {
                    // This uses the handle found by the most recent EnsureHidden.
                    ShowWindow(this.taskbarPointer, (int)SW_SHOW);
                    this.IsDisposed = true;
                    EventHandler handler = this.Disposed;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }

            /// <summary>
            /// Indicates wether this component has been disposed
            /// </summary>
            protected bool IsDisposed
            {
                get;
                private set;
            }

            /// <summary>
            /// Hides the task bar
            /// </summary>
            public void EnsureHidden()
            {
                // The window of class HHTaskBar is looked up on every call, and its handle is kept
                // so Dispose can show it again.
                this.taskbarPointer = FindWindow("HHTaskBar", null);
                ShowWindow(this.taskbarPointer, (int)SW_HIDE);
            }

            #region IComponent Members


            public event EventHandler Disposed;

            public ISite Site
            {
                get;
                set;
            }

            public void Dispose()
            {
                Dispose(true);
                // Disposal is already done here, so the finalizer does not need to run.
                GC.SuppressFinalize(this);
            }

            #endregion
        }
    }
}
