using System.ComponentModel;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{

    public partial class OrionwMBusELCDStatusPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private BindingSource bsDataContext;
        private Label lblMeterSizeAndType;
        private Label lblUnitOfMeasure;
        private Label label7;
        private Label lblDials;
        private Label lblReverseFlowTotal;
        private Label lblTotal;
        private GroupBox groupBox1;
        private CheckBox chkBEncoderProgrammed;
        private CheckBox chkBEncoderTemperature;
        private CheckBox chkBEncoderError;
        private CheckBox chkBBrokenPipe;
        private CheckBox chkBNoUsage;
        private CheckBox chkBLeak;
        private CheckBox chkBEncoderTamper;
        private CheckBox chkBEncoderEndofLife;
        private CheckBox chkBLowBattery;
        private CheckBox chkBBadEncoder;
        private CheckBox chkBReverseFlow;
        private CheckBox chkBTamper;
        private TransparentPanel transparentPanel1;
        private Label label3;
        private Label label2;
        private GroupBox groupBox2;
        private CheckBox checkBox1;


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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrionwMBusELCDStatusPanel));
            this.lblMeterSizeAndType = new System.Windows.Forms.Label();
            this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
            this.lblUnitOfMeasure = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblDials = new System.Windows.Forms.Label();
            this.lblReverseFlowTotal = new System.Windows.Forms.Label();
            this.lblTotal = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.transparentPanel1 = new TransparentPanel();
            this.chkBBrokenPipe = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.chkBEncoderProgrammed = new System.Windows.Forms.CheckBox();
            this.chkBEncoderTemperature = new System.Windows.Forms.CheckBox();
            this.chkBEncoderError = new System.Windows.Forms.CheckBox();
            this.chkBNoUsage = new System.Windows.Forms.CheckBox();
            this.chkBLeak = new System.Windows.Forms.CheckBox();
            this.chkBEncoderTamper = new System.Windows.Forms.CheckBox();
            this.chkBEncoderEndofLife = new System.Windows.Forms.CheckBox();
            this.chkBLowBattery = new System.Windows.Forms.CheckBox();
            this.chkBReverseFlow = new System.Windows.Forms.CheckBox();
            this.chkBTamper = new System.Windows.Forms.CheckBox();
            this.chkBBadEncoder = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.transparentPanel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMeterSizeAndType
            // 
            this.lblMeterSizeAndType.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "MeterSizeType", true));
            resources.ApplyResources(this.lblMeterSizeAndType, "lblMeterSizeAndType");
            this.lblMeterSizeAndType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMeterSizeAndType.Name = "lblMeterSizeAndType";
            // 
            // bsDataContext
            // 
            this.bsDataContext.DataSource = typeof(CalvaVo.FieldSoftware.OrionEndpointUtility.Model.OrionwMBusELCDExtendedStatusViewModel);
            // 
            // lblUnitOfMeasure
            // 
            this.lblUnitOfMeasure.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "UnitOfMeasure", true));
            resources.ApplyResources(this.lblUnitOfMeasure, "lblUnitOfMeasure");
            this.lblUnitOfMeasure.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblUnitOfMeasure.Name = "lblUnitOfMeasure";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label7.Name = "label7";
            // 
            // lblDials
            // 
            this.lblDials.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "Dials", true));
            resources.ApplyResources(this.lblDials, "lblDials");
            this.lblDials.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDials.Name = "lblDials";
            // 
            // lblReverseFlowTotal
            // 
            resources.ApplyResources(this.lblReverseFlowTotal, "lblReverseFlowTotal");
            this.lblReverseFlowTotal.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblReverseFlowTotal.Name = "lblReverseFlowTotal";
            // 
            // lblTotal
            // 
            this.lblTotal.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "ReverseFlowTotal", true));
            resources.ApplyResources(this.lblTotal, "lblTotal");
            this.lblTotal.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTotal.Name = "lblTotal";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.transparentPanel1);
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.chkBEncoderProgrammed);
            this.groupBox1.Controls.Add(this.chkBEncoderTemperature);
            this.groupBox1.Controls.Add(this.chkBEncoderError);
            this.groupBox1.Controls.Add(this.chkBNoUsage);
            this.groupBox1.Controls.Add(this.chkBLeak);
            this.groupBox1.Controls.Add(this.chkBEncoderTamper);
            this.groupBox1.Controls.Add(this.chkBEncoderEndofLife);
            this.groupBox1.Controls.Add(this.chkBLowBattery);
            this.groupBox1.Controls.Add(this.chkBReverseFlow);
            this.groupBox1.Controls.Add(this.chkBTamper);
            this.groupBox1.Controls.Add(this.chkBBadEncoder);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.ForeColor = System.Drawing.Color.FromArgb(0, 109, 202);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // transparentPanel1
            // 
            this.transparentPanel1.Controls.Add(this.chkBBrokenPipe);
            resources.ApplyResources(this.transparentPanel1, "transparentPanel1");
            this.transparentPanel1.Name = "transparentPanel1";
            // 
            // chkBBrokenPipe
            // 
            this.chkBBrokenPipe.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "BrokenPipe", true));
            this.chkBBrokenPipe.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "BrokenPipe", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.chkBBrokenPipe, "chkBBrokenPipe");
            this.chkBBrokenPipe.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBBrokenPipe.Name = "chkBBrokenPipe";
            this.chkBBrokenPipe.TabStop = false;
            this.chkBBrokenPipe.UseVisualStyleBackColor = true;
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "EncoderRemovalText", true));
            this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EncoderRemoval", true));
            this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "EncoderRemoval", true));
            this.checkBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.TabStop = false;
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // chkBEncoderProgrammed
            // 
            resources.ApplyResources(this.chkBEncoderProgrammed, "chkBEncoderProgrammed");
            this.chkBEncoderProgrammed.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "EncoderProgrammed", true));
            this.chkBEncoderProgrammed.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EncoderProgrammed", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.chkBEncoderProgrammed.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBEncoderProgrammed.Name = "chkBEncoderProgrammed";
            this.chkBEncoderProgrammed.TabStop = false;
            this.chkBEncoderProgrammed.UseVisualStyleBackColor = true;
            // 
            // chkBEncoderTemperature
            // 
            resources.ApplyResources(this.chkBEncoderTemperature, "chkBEncoderTemperature");
            this.chkBEncoderTemperature.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "EncoderTemperature", true));
            this.chkBEncoderTemperature.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EncoderTemperature", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.chkBEncoderTemperature.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBEncoderTemperature.Name = "chkBEncoderTemperature";
            this.chkBEncoderTemperature.TabStop = false;
            this.chkBEncoderTemperature.UseVisualStyleBackColor = true;
            // 
            // chkBEncoderError
            // 
            resources.ApplyResources(this.chkBEncoderError, "chkBEncoderError");
            this.chkBEncoderError.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "EncoderError", true));
            this.chkBEncoderError.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EncoderError", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.chkBEncoderError.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBEncoderError.Name = "chkBEncoderError";
            this.chkBEncoderError.TabStop = false;
            this.chkBEncoderError.UseVisualStyleBackColor = true;
            // 
            // chkBNoUsage
            // 
            resources.ApplyResources(this.chkBNoUsage, "chkBNoUsage");
            this.chkBNoUsage.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "NoUsage", true));
            this.chkBNoUsage.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "NoUsage", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.chkBNoUsage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBNoUsage.Name = "chkBNoUsage";
            this.chkBNoUsage.TabStop = false;
            this.chkBNoUsage.UseVisualStyleBackColor = true;
            // 
            // chkBLeak
            // 
            resources.ApplyResources(this.chkBLeak, "chkBLeak");
            this.chkBLeak.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "Leak", true));
            this.chkBLeak.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "Leak", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.chkBLeak.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBLeak.Name = "chkBLeak";
            this.chkBLeak.TabStop = false;
            this.chkBLeak.UseVisualStyleBackColor = true;
            // 
            // chkBEncoderTamper
            // 
            resources.ApplyResources(this.chkBEncoderTamper, "chkBEncoderTamper");
            this.chkBEncoderTamper.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "EncoderTamper", true));
            this.chkBEncoderTamper.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EncoderTamper", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.chkBEncoderTamper.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "EncoderTamperText", true));
            this.chkBEncoderTamper.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBEncoderTamper.Name = "chkBEncoderTamper";
            this.chkBEncoderTamper.TabStop = false;
            this.chkBEncoderTamper.UseVisualStyleBackColor = true;
            // 
            // chkBEncoderEndofLife
            // 
            resources.ApplyResources(this.chkBEncoderEndofLife, "chkBEncoderEndofLife");
            this.chkBEncoderEndofLife.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "EncoderEndOfLife", true));
            this.chkBEncoderEndofLife.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EncoderEndOfLife", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.chkBEncoderEndofLife.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBEncoderEndofLife.Name = "chkBEncoderEndofLife";
            this.chkBEncoderEndofLife.TabStop = false;
            this.chkBEncoderEndofLife.UseVisualStyleBackColor = true;
            // 
            // chkBLowBattery
            // 
            resources.ApplyResources(this.chkBLowBattery, "chkBLowBattery");
            this.chkBLowBattery.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "LowBattery", true));
            this.chkBLowBattery.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "LowBattery", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.chkBLowBattery.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBLowBattery.Name = "chkBLowBattery";
            this.chkBLowBattery.TabStop = false;
            this.chkBLowBattery.Tag = " ";
            this.chkBLowBattery.UseVisualStyleBackColor = true;
            // 
            // chkBReverseFlow
            // 
            resources.ApplyResources(this.chkBReverseFlow, "chkBReverseFlow");
            this.chkBReverseFlow.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "ReverseFlow", true));
            this.chkBReverseFlow.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ReverseFlow", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.chkBReverseFlow.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBReverseFlow.Name = "chkBReverseFlow";
            this.chkBReverseFlow.TabStop = false;
            this.chkBReverseFlow.UseVisualStyleBackColor = true;
            // 
            // chkBTamper
            // 
            resources.ApplyResources(this.chkBTamper, "chkBTamper");
            this.chkBTamper.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "Tamper", true));
            this.chkBTamper.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "Tamper", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.chkBTamper.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBTamper.Name = "chkBTamper";
            this.chkBTamper.TabStop = false;
            this.chkBTamper.UseVisualStyleBackColor = true;
            // 
            // chkBBadEncoder
            // 
            this.chkBBadEncoder.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "BadEncoder", true));
            this.chkBBadEncoder.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "BadEncoder", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.chkBBadEncoder, "chkBBadEncoder");
            this.chkBBadEncoder.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBBadEncoder.Name = "chkBBadEncoder";
            this.chkBBadEncoder.TabStop = false;
            this.chkBBadEncoder.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Name = "label2";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.lblTotal);
            this.groupBox2.Controls.Add(this.lblReverseFlowTotal);
            this.groupBox2.Controls.Add(this.lblDials);
            this.groupBox2.Controls.Add(this.lblMeterSizeAndType);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.lblUnitOfMeasure);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.ForeColor = System.Drawing.Color.FromArgb(0, 109, 202);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // OrionwMBusELCDStatusPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "OrionwMBusELCDStatusPanel";
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.transparentPanel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


    }
}
