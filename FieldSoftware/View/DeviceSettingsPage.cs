using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.View
{
	/// <summary>
	/// Device list page: a menu list bound to a binding source, with add, change and remove buttons
	/// that the up and down keys link to the list ends.
	/// </summary>
	public class DeviceSettingsPage : BaseUserControl, IDeviceSettingPage
	{
		#region Fields
		private System.ComponentModel.IContainer components;
		private MenuListBox deviceListView;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnRemoveDevice;
		private System.Windows.Forms.Button btnChangeDevice;
		private System.Windows.Forms.Button btnAddDevice;
		private System.Windows.Forms.BindingSource bsDevices;
		#endregion

		#region Constructor
		public DeviceSettingsPage()
		{
			InitializeComponent();
			// Device menu items get the detailed renderer; other item types fall back to the
			// default renderer.
			var defaultRenderer = new DefaultMenuSelectionItemRenderer(this.deviceListView);
			defaultRenderer.Renderers.Add(
				typeof(CalvaVo.FieldSoftware.Shell.Model.DeviceMenuModel),
				new DetailedMenuRenderer());
			this.deviceListView.DefaultItemRenderer = defaultRenderer;
			// The selection is cleared before the data source is bound, so the list starts with no
			// selection.
			this.deviceListView.SelectedIndex = -1;
			this.deviceListView.DataSource = this.bsDevices;

			// Up from the first list item moves focus to the remove button; down from the last
			// item moves it to the add button.
			AddKeyHandler(KeyHandlerType.Down, HandleUpKey, ((char)Keys.Up));
			AddKeyHandler(KeyHandlerType.Down, HandleDownKey, ((char)Keys.Down));
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds the list of <see cref="T:System.Windows.Forms.Control"/> hosted in the <see cref="T:CalvaVo.FieldSoftware.View.IChildView"/> to the base Add method.
		/// </summary>
		/// <param name="controls">The collection of <see cref="T:System.Windows.Forms.Control"/>.</param>
		public override void Add(System.Collections.IList controls)
		{
			base.Add(controls);
			// Focus goes to the list once the hosted controls are added, so the arrow keys act on
			// it first.
			this.deviceListView.Focus();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - 
		/// do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(DeviceSettingsPage));
			this.deviceListView = new MenuListBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnRemoveDevice = new System.Windows.Forms.Button();
			this.btnChangeDevice = new System.Windows.Forms.Button();
			this.btnAddDevice = new System.Windows.Forms.Button();
			this.bsDevices = new System.Windows.Forms.BindingSource(this.components);
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bsDevices)).BeginInit();
			this.SuspendLayout();
			// 
			// deviceListView
			// 
			resources.ApplyResources(this.deviceListView, "deviceListView");
			this.deviceListView.ItemFont = new System.Drawing.Font("Tahoma", 12F,
				System.Drawing.FontStyle.Regular);
			this.deviceListView.Name = "deviceListView";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.btnRemoveDevice);
			this.panel1.Controls.Add(this.btnChangeDevice);
			this.panel1.Controls.Add(this.btnAddDevice);
			this.panel1.Name = "panel1";
			// 
			// btnRemoveDevice
			// 
			resources.ApplyResources(this.btnRemoveDevice, "btnRemoveDevice");
			this.btnRemoveDevice.BackColor = System.Drawing.SystemColors.Window;
			this.btnRemoveDevice.Name = "btnRemoveDevice";
			// 
			// btnChangeDevice
			// 
			resources.ApplyResources(this.btnChangeDevice, "btnChangeDevice");
			this.btnChangeDevice.BackColor = System.Drawing.SystemColors.Window;
			this.btnChangeDevice.Name = "btnChangeDevice";
			// 
			// btnAddDevice
			// 
			resources.ApplyResources(this.btnAddDevice, "btnAddDevice");
			this.btnAddDevice.BackColor = System.Drawing.SystemColors.Window;
			this.btnAddDevice.Name = "btnAddDevice";
			// 
			// DeviceSettingsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.deviceListView);
			this.Controls.Add(this.panel1);
			this.Name = "DeviceSettingsPage";
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.bsDevices)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Properities

		/// <summary>
		/// Sets the UI DataContext.
		/// </summary>
		/// <value>The data context.</value>
		public object DataContext
		{
			set
			{
				// The list reads from bsDevices, so a new data context replaces the shown devices
				// without rebinding the list.
				this.bsDevices.DataSource = value;
			}
		}

		/// <summary>
		/// Gets the SelectedMenuIndex.
		/// </summary>
		/// <value>The selected menu index.</value>
		public int SelectedMenuIndex
		{
			get
			{
				// This is -1 when nothing is selected.
				return this.deviceListView.SelectedIndex;
			}
		}

		/// <summary>
		/// Sets whether the change and remove actions are enabled.
		/// </summary>
		public bool ActionsEnabled
		{
			set
			{
				// Add stays enabled; only change and remove depend on this value.
				this.btnChangeDevice.Enabled = value;
				this.btnRemoveDevice.Enabled = value;
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// Occurs when [selected index changed].
		/// </summary>
		public event System.EventHandler SelectedIndexChanged
		{
			add
			{
				// Subscribers are attached straight to the list's event, so the sender they
				// receive is the list, not this page.
				this.deviceListView.SelectedIndexChanged += value;
			}
			remove
			{
				this.deviceListView.SelectedIndexChanged -= value;
			}
		}

		/// <summary>
		/// Occurs when [add device].
		/// </summary>
		public event System.EventHandler AddDevice
		{
			add
			{
				this.btnAddDevice.Click += value;
			}
			remove
			{
				this.btnAddDevice.Click -= value;
			}
		}

		/// <summary>
		/// Occurs when [change device].
		/// </summary>
		public event System.EventHandler ChangeDevice
		{
			add
			{
				this.btnChangeDevice.Click += value;
			}
			remove
			{
				this.btnChangeDevice.Click -= value;
			}
		}

		/// <summary>
		/// Occurs when [item selected].
		/// </summary>
		public event EventHandler<CalvaVo.FieldSoftware.EventArgs<int>> ItemSelected
		{
			add
			{
				this.deviceListView.ItemSelected += value;
			}
			remove
			{
				this.deviceListView.ItemSelected -= value;
			}
		}

		/// <summary>
		/// Occurs when [remove device].
		/// </summary>
		public event System.EventHandler RemoveDevice
		{
			add
			{
				this.btnRemoveDevice.Click += value;
			}
			remove
			{
				this.btnRemoveDevice.Click -= value;
			}
		}
		#endregion

		void IDeviceSettingPage.Invalidate()
		{
			// The list keeps cached item renderings, so a changed device only shows after they are
			// rebuilt.
			this.deviceListView.UpdateCachedRendering();
		}

		#region Help handlers

		private bool HandleDownKey()
		{
			bool handled = false;
			// Down on the last item leaves the list for the add button. With an empty list the
			// count minus one is -1, which matches no selection.
			if (this.deviceListView.Focused && this.deviceListView.SelectedIndex == bsDevices.Count - 1)
			{
				this.btnAddDevice.Focus();
				handled = true;
			}
			else if(this.btnRemoveDevice.Focused)
			{ // should only be able to focus here when nothing is in the list.
				this.deviceListView.Focus();
				// Index 0 is set even when the list is empty.
				this.deviceListView.SelectedIndex = 0;
				handled = true;
			}
			// False lets the key take its default handling.
			return handled;
		}

		private bool HandleUpKey()
		{
			bool handled = false;
			// Up on the first item leaves the list for the remove button.
			if (this.deviceListView.Focused && this.deviceListView.SelectedIndex == 0)
			{
				this.btnRemoveDevice.Focus();
				handled = true;
			}
			else if (this.btnAddDevice.Focused && bsDevices.Count != 0)
			{
				deviceListView.Focus();
				deviceListView.SelectedIndex = bsDevices.Count - 1;
				handled = true;
			}
			return handled;
		}

		#endregion

	}
}
