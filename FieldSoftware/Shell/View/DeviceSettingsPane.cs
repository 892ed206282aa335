/*
 * Shows configured devices as a list view under a button strip that has Add Device and Remove
 * Device buttons. Button clicks are raised as the AddDevice and RemoveDevice events through the
 * component's Events list, keyed by constant strings. The Remove button stays hidden while nothing
 * is selected. Callers read SelectedIndices to decide which rows to pass to
 * RemoveConfiguredDevice.
 */
namespace CalvaVo.FieldSoftware.Shell.View
{
   using System;
   using CalvaVo.FieldSoftware.View;
   using System.Linq;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;

   using Action = System.Action;

   public class DeviceSettingsPane : BaseUserControl, IDeviceSettingsPane
   {
      #region Private Fields

      /// <summary>
      /// Each key links a button callback to the handlers that the matching event accessor stores
      /// in Events, so the callback and the accessor must use the same constant.
      /// </summary>
      private const string addDeviceKey = "DeviceSettingsPane.AddDevice";
      private const string removeDeviceKey = "DeviceSettingsPane.RemoveDevice";
      /// <summary>
      /// Kept so that selection changes can later toggle this button's visibility.
      /// </summary>
      private ButtonTabControl.RenderingModel removeButton;
      private System.ComponentModel.IContainer components = null;

      #endregion

      #region Constructor

      public DeviceSettingsPane()
      {
         InitializeComponent();

         buttonTabControl1.AddButton("Add Device", () => Events.CallEvent(addDeviceKey, this, EventArgs.Empty));
         this.removeButton = buttonTabControl1.AddButton("Remove Device", () => Events.CallEvent(removeDeviceKey, this, EventArgs.Empty));
         // Starts hidden because the list has no selection when the pane is created.
         this.removeButton.AssignState(ButtonTabControl.RenderingState.Visible, false);
      }

      #endregion

      #region Private Methods

      private void OnSelectedIndexChanged(object sender, EventArgs e)
      {
         // Shows Remove only while at least one row is selected; Invalidate then asks the strip to
         // repaint with the new state.
         this.removeButton.AssignState(ButtonTabControl.RenderingState.Visible, this.styledListView1.SelectedIndices.Count != 0);
         this.buttonTabControl1.Invalidate();
      }

      #endregion

      #region Public Properties

      public IList<int> SelectedIndices
      {
         get
         {
            // SelectedIndices is a non-generic collection, so OfType<int> types it and ToList
            // returns a snapshot that does not track later selection changes.
            return this.styledListView1.SelectedIndices
               .OfType<int>()
               .ToList();
         }
      }

      #endregion

      #region Public Methods

      public void AddConfiguredDevice(string name, Image icon)
      {
         this.styledListView1.Items.Add(name);
      }

      public void RemoveConfiguredDevice(int index)
      {
         // RemoveAt throws ArgumentOutOfRangeException for an index outside the current item
         // range.
         this.styledListView1.Items.RemoveAt(index);
      }

      #endregion

      #region Public Events

      public event EventHandler AddDevice
      {
         add { this.Events.AddHandler(addDeviceKey, value); }
         remove { this.Events.RemoveHandler(addDeviceKey, value); }
      }

      public event EventHandler RemoveDevice
      {
         add { this.Events.AddHandler(removeDeviceKey, value); }
         remove { this.Events.RemoveHandler(removeDeviceKey, value); }
      }

      #endregion

      #region Component Designer

      private Panel panel1;
      private ButtonTabControl buttonTabControl1;
      private CalvaVo.FieldSoftware.View.StyledListView styledListView1;
      private ImageList imDeviceLargeIcons;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.buttonTabControl1 = new ButtonTabControl();
         this.panel1 = new System.Windows.Forms.Panel();
         this.styledListView1 = new CalvaVo.FieldSoftware.View.StyledListView();
         this.imDeviceLargeIcons = new ImageList(this.components);
         this.SuspendLayout();
         // 
         // buttonTabControl1
         // 
         this.buttonTabControl1.Dock = System.Windows.Forms.DockStyle.Top;
         this.buttonTabControl1.Location = new System.Drawing.Point(0, 0);
         this.buttonTabControl1.Name = "buttonTabControl1";
         this.buttonTabControl1.Size = new System.Drawing.Size(539, 35);
         this.buttonTabControl1.TabIndex = 0;
         // 
         // panel1
         // 
         this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.panel1.Location = new System.Drawing.Point(0, 336);
         this.panel1.Name = "panel1";
         this.panel1.Size = new System.Drawing.Size(539, 77);
         this.panel1.TabIndex = 1;
         // 
         // styledListView1
         // 
         this.styledListView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.styledListView1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.styledListView1.LargeImageList = this.imDeviceLargeIcons;
         this.styledListView1.Location = new System.Drawing.Point(0, 35);
         this.styledListView1.Name = "styledListView1";
         this.styledListView1.Size = new System.Drawing.Size(539, 301);
         this.styledListView1.TabIndex = 0;
         this.styledListView1.UseCompatibleStateImageBehavior = false;
         this.styledListView1.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);

         // 
         // imDeviceLargeIcons
         // 
         this.imDeviceLargeIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
         this.imDeviceLargeIcons.ImageSize = new System.Drawing.Size(112, 112);
         this.imDeviceLargeIcons.TransparentColor = System.Drawing.Color.Transparent;
         // 
         // DeviceSettingsPane
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.styledListView1);
         this.Controls.Add(this.panel1);
         this.Controls.Add(this.buttonTabControl1);
         this.Name = "DeviceSettingsPane";
         this.Size = new System.Drawing.Size(539, 413);
         this.ResumeLayout(false);
      }

      #endregion
   }
}
