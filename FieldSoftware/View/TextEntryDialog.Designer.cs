namespace CalvaVo.FieldSoftware.View
{
    partial class TextEntryDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miOk;
        private System.Windows.Forms.MenuItem miCancel;
        private BatteryTitleBar batteryTitleBar;
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.Label lblLabel;
        private System.Windows.Forms.Label lblfeeback;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextEntryDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miOk = new System.Windows.Forms.MenuItem();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.batteryTitleBar = new BatteryTitleBar();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.lblLabel = new System.Windows.Forms.Label();
            this.lblfeeback = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miOk);
            this.mainMenu1.MenuItems.Add(this.miCancel);
            // 
            // miOk
            // 
            resources.ApplyResources(this.miOk, "miOk");
            this.miOk.Click += new System.EventHandler(this.OnOkClick);
            // 
            // miCancel
            // 
            resources.ApplyResources(this.miCancel, "miCancel");
            this.miCancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // batteryTitleBar
            // 
            resources.ApplyResources(this.batteryTitleBar, "batteryTitleBar");
            this.batteryTitleBar.BackColor = System.Drawing.Color.MidnightBlue;
            this.batteryTitleBar.ForeColor = System.Drawing.Color.White;
            this.batteryTitleBar.Name = "batteryTitleBar";
            this.batteryTitleBar.TextAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtValue
            // 
            resources.ApplyResources(this.txtValue, "txtValue");
            this.txtValue.Name = "txtValue";
            this.txtValue.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.txtValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnValueKeyPress);
            // 
            // lblLabel
            // 
            resources.ApplyResources(this.lblLabel, "lblLabel");
            this.lblLabel.Name = "lblLabel";
            // 
            // lblfeeback
            // 
            resources.ApplyResources(this.lblfeeback, "lblfeeback");
            this.lblfeeback.Name = "lblfeeback";
            // 
            // TextEntryDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.lblfeeback);
            this.Controls.Add(this.lblLabel);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.batteryTitleBar);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "TextEntryDialog";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }
    }
}
