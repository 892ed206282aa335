using System.Drawing;
using System.Windows.Forms;

using CalvaVo.FieldSoftware.RouteReading.View;

namespace CalvaVo.FieldSoftware.View
{
	partial class ProgressReporterForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblProgressText;
		private BatteryTitleBar batteryTitleBar;
		private MenuListBox menuListBox;
		private System.Windows.Forms.Panel progressDisplay;
		private ProgressBarControl progressBarControl1;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressReporterForm));
			this.lblProgressText = new System.Windows.Forms.Label();
			this.batteryTitleBar = new BatteryTitleBar();
			this.menuListBox = new MenuListBox();
			this.progressDisplay = new System.Windows.Forms.Panel();
			this.progressBarControl1 = new ProgressBarControl();
			this.progressDisplay.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblProgressText
			// 
			resources.ApplyResources(this.lblProgressText, "lblProgressText");
			this.lblProgressText.Name = "lblProgressText";
			// 
			// batteryTitleBar
			// 
			this.batteryTitleBar.BackColor = System.Drawing.Color.MidnightBlue;
			resources.ApplyResources(this.batteryTitleBar, "batteryTitleBar");
			this.batteryTitleBar.ForeColor = System.Drawing.Color.White;
			this.batteryTitleBar.Name = "batteryTitleBar";
			this.batteryTitleBar.TextAlignment = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// menuListBox
			// 
			resources.ApplyResources(this.menuListBox, "menuListBox");
			this.menuListBox.ItemFont = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
			this.menuListBox.Name = "menuListBox";
			// 
			// progressDisplay
			// 
			this.progressDisplay.Controls.Add(this.lblProgressText);
			this.progressDisplay.Controls.Add(this.progressBarControl1);
			resources.ApplyResources(this.progressDisplay, "progressDisplay");
			this.progressDisplay.Name = "progressDisplay";
			// 
			// progressBarControl1
			// 
			resources.ApplyResources(this.progressBarControl1, "progressBarControl1");
			this.progressBarControl1.Name = "progressBarControl1";
			// 
			// ProgressReporterForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.menuListBox);
			this.Controls.Add(this.progressDisplay);
			this.Controls.Add(this.batteryTitleBar);
			this.MinimizeBox = false;
			this.Name = "ProgressReporterForm";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.progressDisplay.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
