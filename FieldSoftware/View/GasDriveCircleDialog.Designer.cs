namespace CalvaVo.FieldSoftware.View
{
    partial class GasDriveCircleDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GasDriveCircleDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miSelect = new System.Windows.Forms.MenuItem();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.lblTitle = new BatteryTitleBar();
            this.btnIntegral = new System.Windows.Forms.Button();
            this.btnRemote = new System.Windows.Forms.Button();
            this.btnTypeAll = new System.Windows.Forms.Button();
            this.btnUnitsMeters = new System.Windows.Forms.Button();
            this.btnUnitsFeet = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.btnDials4 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.btnRes1000 = new System.Windows.Forms.Button();
            this.btnRes100 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.btnUnitsAll = new System.Windows.Forms.Button();
            this.btnDialsAll = new System.Windows.Forms.Button();
            this.btnResAll = new System.Windows.Forms.Button();
            this.btnDials5 = new System.Windows.Forms.Button();
            this.btnDials7 = new System.Windows.Forms.Button();
            this.btnDials6 = new System.Windows.Forms.Button();
            this.btnDials8 = new System.Windows.Forms.Button();
            this.lbDriveCircles = new System.Windows.Forms.ListBox();
            this.btnMeterDirection = new System.Windows.Forms.Button();
            this.lblDirection = new System.Windows.Forms.Label();
            this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
            this.lblPressure = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.pSelectionOptions = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
            this.pSelectionOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miSelect);
            this.mainMenu1.MenuItems.Add(this.miCancel);
            // 
            // miSelect
            // 
            resources.ApplyResources(this.miSelect, "miSelect");
            this.miSelect.Click += new System.EventHandler(this.OnOkClick);
            // 
            // miCancel
            // 
            resources.ApplyResources(this.miCancel, "miCancel");
            this.miCancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TextAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnIntegral
            // 
            resources.ApplyResources(this.btnIntegral, "btnIntegral");
            this.btnIntegral.Name = "btnIntegral";
            // 
            // btnRemote
            // 
            resources.ApplyResources(this.btnRemote, "btnRemote");
            this.btnRemote.Name = "btnRemote";
            // 
            // btnTypeAll
            // 
            resources.ApplyResources(this.btnTypeAll, "btnTypeAll");
            this.btnTypeAll.Name = "btnTypeAll";
            // 
            // btnUnitsMeters
            // 
            resources.ApplyResources(this.btnUnitsMeters, "btnUnitsMeters");
            this.btnUnitsMeters.Name = "btnUnitsMeters";
            // 
            // btnUnitsFeet
            // 
            resources.ApplyResources(this.btnUnitsFeet, "btnUnitsFeet");
            this.btnUnitsFeet.Name = "btnUnitsFeet";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnDials4
            // 
            resources.ApplyResources(this.btnDials4, "btnDials4");
            this.btnDials4.Name = "btnDials4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnRes1000
            // 
            resources.ApplyResources(this.btnRes1000, "btnRes1000");
            this.btnRes1000.Name = "btnRes1000";
            // 
            // btnRes100
            // 
            resources.ApplyResources(this.btnRes100, "btnRes100");
            this.btnRes100.Name = "btnRes100";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // btnUnitsAll
            // 
            resources.ApplyResources(this.btnUnitsAll, "btnUnitsAll");
            this.btnUnitsAll.Name = "btnUnitsAll";
            // 
            // btnDialsAll
            // 
            resources.ApplyResources(this.btnDialsAll, "btnDialsAll");
            this.btnDialsAll.Name = "btnDialsAll";
            // 
            // btnResAll
            // 
            resources.ApplyResources(this.btnResAll, "btnResAll");
            this.btnResAll.Name = "btnResAll";
            // 
            // btnDials5
            // 
            resources.ApplyResources(this.btnDials5, "btnDials5");
            this.btnDials5.Name = "btnDials5";
            // 
            // btnDials7
            // 
            resources.ApplyResources(this.btnDials7, "btnDials7");
            this.btnDials7.Name = "btnDials7";
            // 
            // btnDials6
            // 
            resources.ApplyResources(this.btnDials6, "btnDials6");
            this.btnDials6.Name = "btnDials6";
            // 
            // btnDials8
            // 
            resources.ApplyResources(this.btnDials8, "btnDials8");
            this.btnDials8.Name = "btnDials8";
            // 
            // lbDriveCircles
            // 
            resources.ApplyResources(this.lbDriveCircles, "lbDriveCircles");
            this.lbDriveCircles.Name = "lbDriveCircles";
            this.lbDriveCircles.SelectedIndexChanged += new System.EventHandler(this.OnDriveCirclesSelectedIndexChanged);
            // 
            // btnMeterDirection
            // 
            resources.ApplyResources(this.btnMeterDirection, "btnMeterDirection");
            this.btnMeterDirection.Name = "btnMeterDirection";
            // 
            // lblDirection
            // 
            resources.ApplyResources(this.lblDirection, "lblDirection");
            this.lblDirection.Name = "lblDirection";
            // 
            // lblPressure
            // 
            resources.ApplyResources(this.lblPressure, "lblPressure");
            this.lblPressure.Name = "lblPressure";
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // pSelectionOptions
            // 
            this.pSelectionOptions.Controls.Add(this.lblPressure);
            this.pSelectionOptions.Controls.Add(this.textBox1);
            this.pSelectionOptions.Controls.Add(this.label2);
            this.pSelectionOptions.Controls.Add(this.btnUnitsFeet);
            this.pSelectionOptions.Controls.Add(this.lblDirection);
            this.pSelectionOptions.Controls.Add(this.btnUnitsMeters);
            this.pSelectionOptions.Controls.Add(this.btnMeterDirection);
            this.pSelectionOptions.Controls.Add(this.label3);
            this.pSelectionOptions.Controls.Add(this.btnRemote);
            this.pSelectionOptions.Controls.Add(this.btnDials4);
            this.pSelectionOptions.Controls.Add(this.btnIntegral);
            this.pSelectionOptions.Controls.Add(this.label4);
            this.pSelectionOptions.Controls.Add(this.btnTypeAll);
            this.pSelectionOptions.Controls.Add(this.btnRes100);
            this.pSelectionOptions.Controls.Add(this.btnRes1000);
            this.pSelectionOptions.Controls.Add(this.btnDials8);
            this.pSelectionOptions.Controls.Add(this.btnUnitsAll);
            this.pSelectionOptions.Controls.Add(this.btnDials7);
            this.pSelectionOptions.Controls.Add(this.btnDialsAll);
            this.pSelectionOptions.Controls.Add(this.btnDials6);
            this.pSelectionOptions.Controls.Add(this.btnResAll);
            this.pSelectionOptions.Controls.Add(this.btnDials5);
            resources.ApplyResources(this.pSelectionOptions, "pSelectionOptions");
            this.pSelectionOptions.Name = "pSelectionOptions";
            // 
            // GasDriveCircleDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.lbDriveCircles);
            this.Controls.Add(this.pSelectionOptions);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "GasDriveCircleDialog";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
            this.pSelectionOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private BatteryTitleBar lblTitle;
        private System.Windows.Forms.Button btnIntegral;
        private System.Windows.Forms.Button btnRemote;
        private System.Windows.Forms.Button btnTypeAll;
        private System.Windows.Forms.Button btnUnitsMeters;
        private System.Windows.Forms.Button btnUnitsFeet;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnDials4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnRes1000;
        private System.Windows.Forms.Button btnRes100;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnUnitsAll;
        private System.Windows.Forms.Button btnDialsAll;
        private System.Windows.Forms.Button btnResAll;
        private System.Windows.Forms.Button btnDials5;
        private System.Windows.Forms.Button btnDials7;
        private System.Windows.Forms.Button btnDials6;
        private System.Windows.Forms.Button btnDials8;
        private System.Windows.Forms.ListBox lbDriveCircles;
        private System.Windows.Forms.BindingSource bsDataContext;
        private System.Windows.Forms.MenuItem miSelect;
        private System.Windows.Forms.MenuItem miCancel;
        private System.Windows.Forms.Button btnMeterDirection;
        private System.Windows.Forms.Label lblDirection;
        private System.Windows.Forms.Label lblPressure;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Panel pSelectionOptions;
    }
}
