/*
 * Wraps one docked menu list box behind IKioskPage: data goes in through LaunchItemDataSource, and
 * the selection comes back through SelectedMenuIndex and the forwarded ItemSelected event.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.View
{
    public class KioskPage : BaseUserControl, IKioskPage
    {
        private System.ComponentModel.IContainer components;
        private MenuListBox mlbLaunchItems;

        public KioskPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because mlbLaunchItems is null until that method
            // creates it.
            this.mlbLaunchItems.DefaultItemRenderer = new LaunchItemMenuItemRenderer();
        }

        #region IKioskPage Members

        public object LaunchItemDataSource
        {
            set
            {
                this.mlbLaunchItems.DataSource = value;
            }
        }

        public int SelectedMenuIndex
        {
            get { return this.mlbLaunchItems.SelectedIndex; }
        }

        /// <summary>
        /// Explicit implementation, so it runs only through IKioskPage and leaves
        /// Control.Invalidate alone; it refreshes the list's cached rendering.
        /// </summary>
        void IKioskPage.Invalidate()
        {
            this.mlbLaunchItems.UpdateCachedRendering();
        }

        /// <summary>
        /// Add and remove go straight to the list box, so this page holds no handler list of its
        /// own.
        /// </summary>
        public event EventHandler<EventArgs<int>> ItemSelected
        {
            add { this.mlbLaunchItems.ItemSelected += value; }
            remove { this.mlbLaunchItems.ItemSelected -= value; }
        }

        #endregion

        #region IChildView Members

        public override void Add(IList controls)
        {
            base.Add(controls);
            // Focus is requested after base.Add has run.
            this.mlbLaunchItems.Focus();
        }

        #endregion

        #region component initialization code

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
            this.mlbLaunchItems = new MenuListBox();
            this.SuspendLayout();
            // 
            // mlbLaunchItems
            // 
            this.mlbLaunchItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mlbLaunchItems.ItemFont = new Font("Tahoma", 12F, FontStyle.Regular);
            this.mlbLaunchItems.Location = new Point(0, 0);
            this.mlbLaunchItems.Name = "mlbLaunchItems";
            this.mlbLaunchItems.Size = new Size(320, 180);

            // 
            // KioskPage
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.mlbLaunchItems);
            this.Name = "KioskPage";
            this.Size = new Size(320, 180);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
