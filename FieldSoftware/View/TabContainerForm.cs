/*
 * Main window that hosts each module on its own tab of a vertical tab control. ConfigureTab adds a
 * tab with a localized caption and a Created tag. Selecting a tab raises TabChanged, then raises
 * OpenModuleApplication with the selected index while that tab's tag is not Initialized, which
 * lets the module load lazily. AllocateVisualContext returns a host whose callback sets the tag to
 * Initialized, and after that reselecting the tab raises only TabChanged. The constructor
 * registers the window for device-interface notifications, WndProc publishes a DeviceChanged
 * message on WM_DEVICECHANGE, and Display signals the starting tab before running the message
 * loop.
 */
namespace CalvaVo.FieldSoftware.View
{
   using System;
   using System.ComponentModel;
   using System.Drawing;
   using System.Linq;
   using System.Reflection;
   using System.Resources;
   using System.Runtime.InteropServices;
   using System.Windows.Forms;
   using CalvaVo.FieldSoftware.IocContainer;
   using CalvaVo.FieldSoftware.Native;
   using CalvaVo.FieldSoftware.Shell.View;

   /// <summary>
   /// Container for the visual components of modules. Each tab in this container will represent one module.
   /// </summary>
   public class TabContainerForm : BaseForm, ITabContainerForm, IApplicationShell
   {
      #region Private Fields

      /// <summary>
      /// OnTabControlSelected and SignalOpen raise handlers stored under these keys, and the
      /// TabChanged and OpenModuleApplication accessors store handlers under the same keys.
      /// </summary>
      private const string tabChangedEventKey = "TabContainerForm.TabChanged";
      private const string openModuleApplicationEventKey = "TabContainerForm.OpenModuleApplication";

      private EventHandler<CancelEventArgs<string>> closeModuleApplication;
      private EventHandler openSetting;

      private System.ComponentModel.IContainer components = null;
      private bool isSettingEnabled;

      #endregion

      #region Constructor

      public TabContainerForm()
      {
         this.InitializeComponent();

         verticalTabControl.DrawMode = TabDrawMode.OwnerDrawFixed;

         // Register to listen for device changes.
         NativeMethods.DEV_BROADCAST_DEVICEINTERFACE dbh = new NativeMethods.DEV_BROADCAST_DEVICEINTERFACE();
         // The same size goes into dbcc_size and into the unmanaged buffer, so the structure's
         // declared size matches the memory RegisterDeviceNotification reads.
         int size = Marshal.SizeOf(dbh);
         dbh.dbcc_size = size;
         dbh.dbcc_devicetype = NativeMethods.DBT_DEVTYP_DEVICEINTERFACE;
         dbh.dbcc_reserved = 0;
         dbh.dbcc_name = 0;
         // The structure is copied into unmanaged memory because RegisterDeviceNotification takes
         // a pointer. Passing Handle makes WinForms create the window if it does not exist yet, so
         // notifications reach WndProc.
         IntPtr devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(size);
         Marshal.StructureToPtr(dbh, devBroadcastDeviceInterfaceBuffer, true);

         // Must use WIN32 handle API.
         IntPtr handle = NativeMethods.RegisterDeviceNotification(Handle, devBroadcastDeviceInterfaceBuffer, 0);
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// TabChanged is raised before SignalOpen, so listeners switch mode before any module open is
      /// requested.
      /// </summary>
      private void OnTabControlSelected(object sender, TabControlEventArgs e)
      {
         // Fire event to switch the AppMode.
         Events.CallEvent(tabChangedEventKey, sender, EventArgs.Empty);

         // Lazy load the module.
         SignalOpen();
      }

      private void SignalOpen()
      {
         // Requires every tab to carry a TabState tag, as ConfigureTab sets; unboxing a null or
         // other tag throws. For example, a new tab (Created) raises the open event with its
         // index, while a tab already marked Initialized does not.
         if (verticalTabControl.SelectedTab != null
            && (TabState)verticalTabControl.SelectedTab.Tag != TabState.Initialized)
         {
            // Signal to the View that the tab is about to open.
            Events.CallEvent(openModuleApplicationEventKey, this, new EventArgs<int>(this.verticalTabControl.SelectedIndex));
         }
      }

      #endregion

      #region Public Properties

      public string SelectedTabName
      {
         // Throws NullReferenceException when no tab is selected.
         get { return this.verticalTabControl.SelectedTab.Name; }
         set
         {
            // Matching is ordinal and case-sensitive, and an unknown name yields null.
            this.verticalTabControl.SelectedTab = this.verticalTabControl.TabPages
               .OfType<TabPage>()
               .FirstOrDefault(item => string.Equals(value, item.Name));
         }
      }
      public bool SettingsEnabled { get { return this.isSettingEnabled; } set { this.isSettingEnabled = value; } }

      public string Title
      {
         set
         {
            InvokeIfRequired(() => this.Text = value);
         }
      }

      #endregion

      #region Public Methods

      public void ActivateVisualContext(string name)
      {
         this.SelectedTabName = name;
      }

      public void AddHomeScreenOption(string name, Image image)
      {
         ConfigureTab(name);
      }

      public IParentView AllocateVisualContext(string name)
      {
         TabPage tabPage = verticalTabControl.TabPages
            .OfType<TabPage>()
            .FirstOrDefault(item => string.Equals(name, item.Name));

         // Returns null for an unknown name. The callback marks the tab Initialized, which stops
         // SignalOpen from requesting the module again.
         return tabPage == null
                   ? null
                   : new ParentViewControlHost(tabPage, () => tabPage.Tag = TabState.Initialized);
      }

      public void RemoveVisualContext(string name)
      {

      }

      public void RemoveHomeScreenOption(string name)
      {
         TabPage tabPage = verticalTabControl.TabPages
            .OfType<TabPage>()
            .FirstOrDefault(item => string.Equals(name, item.Name));
         // Names that match no tab are ignored.
         if (tabPage != null)
         {
            verticalTabControl.TabPages.Remove(tabPage);
         }
      }

      public void ConfigureTab(string tabName)
      {
         TabPage tabPage = new TabPage();
         tabPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
         tabPage.Name = tabName;
         // The Created tag makes the first selection of this tab, or Display, raise
         // OpenModuleApplication.
         tabPage.Tag = TabState.Created;
         tabPage.BackColor = System.Drawing.SystemColors.Window;

         var container = IocContainer.Container.Instance;
         // The caption is looked up in the container's ResourceManager and culture, using a key
         // derived from this type and the tab name. Name keeps the raw tab name, which the lookups
         // by name match against.
         tabPage.Text = container.GetInstance<ResourceManager>().GetString(this.GetType().GetResourceKey(tabName), container.GetInstance<System.Globalization.CultureInfo>());
         this.verticalTabControl.TabPages.Add(tabPage);
      }

      public void Display()
      {
         // Signals the tab that is already selected at start, since no Selected event has occurred
         // for it.
         this.SignalOpen();

         // Application.Run blocks until the form closes.
         Application.Run(this);
      }
      #endregion

      #region Public Events

      public event EventHandler<CancelEventArgs<string>> CloseModuleApplication
      {
         add { this.closeModuleApplication += value; }
         remove { this.closeModuleApplication -= value; }
      }

      public event EventHandler TabChanged
      {
         add { this.Events.AddHandler(tabChangedEventKey, value); }
         remove { this.Events.RemoveHandler(tabChangedEventKey, value); }
      }

      public event EventHandler<EventArgs<int>> OpenModuleApplication
      {
         add { this.Events.AddHandler(openModuleApplicationEventKey, value); }
         remove { this.Events.RemoveHandler(openModuleApplicationEventKey, value); }
      }

      public event EventHandler OpenSetting
      {
         add { this.openSetting += value; }
         remove { this.openSetting -= value; }
      }

      #endregion

      #region Protected Methods

      public override void Attach(IChildView child)
      {
         this.SuspendLayout();

         // Adds the child's controls to the selected tab page, so a tab must be selected.
         // Suspending layout batches the resulting layout passes.
         child.Add(this.verticalTabControl.SelectedTab.Controls);

         this.ResumeLayout(false);
      }

      protected override void WndProc(ref Message m) 
      {
         // Publishes for every WM_DEVICECHANGE, whatever the message parameters are.
         if (m.Msg == WindowMessage.WM_DEVICECHANGE)
         {
            if (IocContainer.Container.Instance != null) // This can happen when running integration tests.
            {
               IocContainer.Container.Instance.GetInstance<IMediator>().Publish<Messages.DeviceChanged>(new Messages.DeviceChanged());
            }
         }
 
         // Base processing still runs for all messages, including device changes.
         base.WndProc(ref m);
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }

         base.Dispose(disposing);
      }

      #endregion

      #region Component Designer

      private VerticalTabControl verticalTabControl;

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabContainerForm));
         this.verticalTabControl = new VerticalTabControl();
         this.SuspendLayout();
         // 
         // verticalTabControl
         // 
         this.verticalTabControl.Alignment = System.Windows.Forms.TabAlignment.Left;
         this.verticalTabControl.AllowDrop = true;
         this.verticalTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
         this.verticalTabControl.DrawMode = TabDrawMode.OwnerDrawFixed;
         this.verticalTabControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.verticalTabControl.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(121)))), ((int)(((byte)(183)))), ((int)(((byte)(231)))));
         this.verticalTabControl.HighlightFillAlpha = 0;
         this.verticalTabControl.HighlightFillAlphaMouse = 100;
         this.verticalTabControl.HighlightFillAlphaNormal = 0;
         this.verticalTabControl.HighlightWidth = 2;
         this.verticalTabControl.ItemSize = new System.Drawing.Size(54, 159);
         this.verticalTabControl.Location = new System.Drawing.Point(0, 0);
         this.verticalTabControl.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
         this.verticalTabControl.Multiline = true;
         this.verticalTabControl.Name = "verticalTabControl";
         this.verticalTabControl.Rounding = 20;
         this.verticalTabControl.SelectedIndex = 0;
         this.verticalTabControl.Size = new System.Drawing.Size(671, 315);
         this.verticalTabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
         this.verticalTabControl.TabIndex = 0;
         this.verticalTabControl.UseHighlighFill = false;
         this.verticalTabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.OnTabControlSelected);
         // 
         // TabContainerForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(671, 315);
         this.Controls.Add(this.verticalTabControl);
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
         this.Name = "TabContainerForm";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
         this.Text = "Title";
         this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
         this.ResumeLayout(false);
      }

      #endregion

      #region ITabContainerForm

      /// <summary>
      /// Explicit interface members forward to the Form's own size and icon properties.
      /// </summary>
      int  ITabContainerForm.Height { get { return this.Height; } set { this.Height = value; } }
      int  ITabContainerForm.Width { get { return this.Width; } set { this.Width = value; } }

      System.Drawing.Icon IApplicationShell.Icon { get { return this.Icon; } set { this.Icon = value; } }

      /// <summary>
      /// ConfigureTab sets Created, and the AllocateVisualContext host callback sets Initialized.
      /// </summary>
      public enum TabState
      {
         Created,
         Initialized,
      }
      #endregion
   }
}
