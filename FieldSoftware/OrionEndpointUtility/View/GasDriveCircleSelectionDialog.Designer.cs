namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    partial class GasDriveCircleSelectionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GasDriveCircleSelectionDialog));
			this.btnCancel = new System.Windows.Forms.Button();
			this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
			this.btnSelect = new System.Windows.Forms.Button();
			this.lblDirection = new System.Windows.Forms.Label();
			this.btnMeterDirection = new System.Windows.Forms.Button();
			this.btnRemote = new System.Windows.Forms.Button();
			this.btnIntegral = new System.Windows.Forms.Button();
			this.btnTypeAll = new System.Windows.Forms.Button();
			this.lbDriveCircles = new System.Windows.Forms.ListBox();
			this.btnDials8 = new System.Windows.Forms.Button();
			this.btnDials7 = new System.Windows.Forms.Button();
			this.btnDials6 = new System.Windows.Forms.Button();
			this.btnDials5 = new System.Windows.Forms.Button();
			this.btnResAll = new System.Windows.Forms.Button();
			this.btnDialsAll = new System.Windows.Forms.Button();
			this.btnUnitsAll = new System.Windows.Forms.Button();
			this.btnRes100 = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.btnDials4 = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.btnUnitsMeters = new System.Windows.Forms.Button();
			this.btnUnitsFeet = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.btnRes1000 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.buttonsFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
			this.buttonsFlowLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// bsDataContext
			// 
			this.bsDataContext.DataSource = typeof(CalvaVo.FieldSoftware.OrionEndpointUtility.Model.DriveCircleSelectionDialogViewModel);
			// 
			// btnSelect
			// 
			this.btnSelect.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "ActionText", true));
			this.btnSelect.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnSelect, "btnSelect");
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Click += new System.EventHandler(this.OnSelectClick);
			// 
			// lblDirection
			// 
			this.lblDirection.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "MeterDirection", true));
			resources.ApplyResources(this.lblDirection, "lblDirection");
			this.lblDirection.Name = "lblDirection";
			// 
			// btnMeterDirection
			// 
			this.btnMeterDirection.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnMeterDirection, "btnMeterDirection");
			this.btnMeterDirection.Name = "btnMeterDirection";
			// 
			// btnRemote
			// 
			this.btnRemote.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnRemote, "btnRemote");
			this.btnRemote.Name = "btnRemote";
			// 
			// btnIntegral
			// 
			this.btnIntegral.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnIntegral, "btnIntegral");
			this.btnIntegral.Name = "btnIntegral";
			// 
			// btnTypeAll
			// 
			this.btnTypeAll.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnTypeAll, "btnTypeAll");
			this.btnTypeAll.Name = "btnTypeAll";
			// 
			// lbDriveCircles
			// 
			this.lbDriveCircles.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.lbDriveCircles, "lbDriveCircles");
			this.lbDriveCircles.Name = "lbDriveCircles";
			this.lbDriveCircles.SelectedIndexChanged += new System.EventHandler(this.OnDriveCirclesSelectedIndexChanged);
			// 
			// btnDials8
			// 
			this.btnDials8.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnDials8, "btnDials8");
			this.btnDials8.Name = "btnDials8";
			// 
			// btnDials7
			// 
			this.btnDials7.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnDials7, "btnDials7");
			this.btnDials7.Name = "btnDials7";
			// 
			// btnDials6
			// 
			this.btnDials6.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnDials6, "btnDials6");
			this.btnDials6.Name = "btnDials6";
			// 
			// btnDials5
			// 
			this.btnDials5.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnDials5, "btnDials5");
			this.btnDials5.Name = "btnDials5";
			// 
			// btnResAll
			// 
			this.btnResAll.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnResAll, "btnResAll");
			this.btnResAll.Name = "btnResAll";
			// 
			// btnDialsAll
			// 
			this.btnDialsAll.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnDialsAll, "btnDialsAll");
			this.btnDialsAll.Name = "btnDialsAll";
			// 
			// btnUnitsAll
			// 
			this.btnUnitsAll.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnUnitsAll, "btnUnitsAll");
			this.btnUnitsAll.Name = "btnUnitsAll";
			// 
			// btnRes100
			// 
			this.btnRes100.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnRes100, "btnRes100");
			this.btnRes100.Name = "btnRes100";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// btnDials4
			// 
			this.btnDials4.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnDials4, "btnDials4");
			this.btnDials4.Name = "btnDials4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// btnUnitsMeters
			// 
			this.btnUnitsMeters.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnUnitsMeters, "btnUnitsMeters");
			this.btnUnitsMeters.Name = "btnUnitsMeters";
			// 
			// btnUnitsFeet
			// 
			this.btnUnitsFeet.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnUnitsFeet, "btnUnitsFeet");
			this.btnUnitsFeet.Name = "btnUnitsFeet";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// btnRes1000
			// 
			this.btnRes1000.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.btnRes1000, "btnRes1000");
			this.btnRes1000.Name = "btnRes1000";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// textBox1
			// 
			this.textBox1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "PressureFactor", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "#.000000"));
			this.textBox1.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			// 
			// buttonsFlowLayout
			// 
			this.buttonsFlowLayout.Controls.Add(this.btnCancel);
			this.buttonsFlowLayout.Controls.Add(this.btnSelect);
			resources.ApplyResources(this.buttonsFlowLayout, "buttonsFlowLayout");
			this.buttonsFlowLayout.Name = "buttonsFlowLayout";
			// 
			// GasDriveCircleSelectionDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonsFlowLayout);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnRes1000);
			this.Controls.Add(this.lblDirection);
			this.Controls.Add(this.btnMeterDirection);
			this.Controls.Add(this.btnRemote);
			this.Controls.Add(this.btnIntegral);
			this.Controls.Add(this.btnTypeAll);
			this.Controls.Add(this.lbDriveCircles);
			this.Controls.Add(this.btnDials8);
			this.Controls.Add(this.btnDials7);
			this.Controls.Add(this.btnDials6);
			this.Controls.Add(this.btnDials5);
			this.Controls.Add(this.btnResAll);
			this.Controls.Add(this.btnDialsAll);
			this.Controls.Add(this.btnUnitsAll);
			this.Controls.Add(this.btnRes100);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.btnDials4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.btnUnitsMeters);
			this.Controls.Add(this.btnUnitsFeet);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "GasDriveCircleSelectionDialog";
			this.buttonsFlowLayout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.BindingSource bsDataContext;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Label lblDirection;
        private System.Windows.Forms.Button btnMeterDirection;
        private System.Windows.Forms.Button btnRemote;
        private System.Windows.Forms.Button btnIntegral;
        private System.Windows.Forms.Button btnTypeAll;
        private System.Windows.Forms.ListBox lbDriveCircles;
        private System.Windows.Forms.Button btnDials8;
        private System.Windows.Forms.Button btnDials7;
        private System.Windows.Forms.Button btnDials6;
        private System.Windows.Forms.Button btnDials5;
        private System.Windows.Forms.Button btnResAll;
        private System.Windows.Forms.Button btnDialsAll;
        private System.Windows.Forms.Button btnUnitsAll;
        private System.Windows.Forms.Button btnRes100;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnDials4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnUnitsMeters;
        private System.Windows.Forms.Button btnUnitsFeet;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnRes1000;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.FlowLayoutPanel buttonsFlowLayout;
    }
}
