/*
 * A user control that shows status flags as read-only check boxes and values as labels, all fed
 * from one BindingSource. InitializeComponent builds the controls and takes their layout and
 * captions from resources. Each check box has AutoCheck off, so clicking one never changes it, and
 * only the bindings set its state. Assigning DataContext points the BindingSource at a new object
 * each time, but the bindings are added only on the first assignment. All bindings use
 * DataSourceUpdateMode.Never, so nothing is ever written back to the source object.
 */
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.View
{
	public class ELCDExtendedStatusControl : BaseUserControl, IElcdExtendedStatusControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label lblUnits;
        private System.Windows.Forms.Label lblSizeAndType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkEncTamper;
        private System.Windows.Forms.Label lblReverseFlow;
        private System.Windows.Forms.Label lblDialsValue;
        private System.Windows.Forms.Label lblEncoderValue;
        private System.Windows.Forms.Label lblDials;
        private System.Windows.Forms.Label lblEncoder;
        private System.Windows.Forms.CheckBox chkEncProg;
        private System.Windows.Forms.Label lblFlowRate;
        private System.Windows.Forms.CheckBox chkEndOfLife;
        private System.Windows.Forms.CheckBox chkLowTemp;
        private System.Windows.Forms.CheckBox chkReverseFlow;
        private System.Windows.Forms.CheckBox chkEmptyPipe;
        private System.Windows.Forms.CheckBox chkLeak;
        private System.Windows.Forms.CheckBox chkNoUsage;
        private System.Windows.Forms.CheckBox chkTamper;
        private System.Windows.Forms.CheckBox chkLowBattery;
        private System.Windows.Forms.CheckBox chkIrProgrammed;
        private System.Windows.Forms.CheckBox chkMobileMode;
        private System.Windows.Forms.BindingSource bsDataContext;
        private System.Windows.Forms.CheckBox cbExceedingMaxFlow;

        /// <summary>
        /// Set after the first DataContext assignment has added every binding. Later assignments
        /// only swap the BindingSource's DataSource, because adding a second binding for the same
        /// control property throws.
        /// </summary>
        private bool dataBindingSetup;

        /// <summary>
        /// bsDataContext was created with the components container, so disposing components also
        /// disposes the BindingSource.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit/EndInit around the BindingSource and SuspendLayout/ResumeLayout let all
        /// properties be set before initialization and layout run. The "$this" resource entry
        /// applies the control's own size and text.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ELCDExtendedStatusControl));
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
            this.lblUnits = new System.Windows.Forms.Label();
            this.lblSizeAndType = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chkEncTamper = new System.Windows.Forms.CheckBox();
            this.lblReverseFlow = new System.Windows.Forms.Label();
            this.lblDialsValue = new System.Windows.Forms.Label();
            this.lblEncoderValue = new System.Windows.Forms.Label();
            this.lblDials = new System.Windows.Forms.Label();
            this.lblEncoder = new System.Windows.Forms.Label();
            this.chkEncProg = new System.Windows.Forms.CheckBox();
            this.lblFlowRate = new System.Windows.Forms.Label();
            this.chkEndOfLife = new System.Windows.Forms.CheckBox();
            this.chkLowTemp = new System.Windows.Forms.CheckBox();
            this.chkReverseFlow = new System.Windows.Forms.CheckBox();
            this.chkEmptyPipe = new System.Windows.Forms.CheckBox();
            this.chkLeak = new System.Windows.Forms.CheckBox();
            this.chkNoUsage = new System.Windows.Forms.CheckBox();
            this.chkTamper = new System.Windows.Forms.CheckBox();
            this.chkLowBattery = new System.Windows.Forms.CheckBox();
            this.chkIrProgrammed = new System.Windows.Forms.CheckBox();
            this.chkMobileMode = new System.Windows.Forms.CheckBox();
            this.cbExceedingMaxFlow = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.AutoCheck = false;
            this.checkBox1.BackColor = System.Drawing.Color.Transparent;
            this.checkBox1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.checkBox1.Name = "checkBox1";
            // 
            // lblUnits
            // 
            resources.ApplyResources(this.lblUnits, "lblUnits");
            this.lblUnits.Name = "lblUnits";
            // 
            // lblSizeAndType
            // 
            resources.ApplyResources(this.lblSizeAndType, "lblSizeAndType");
            this.lblSizeAndType.Name = "lblSizeAndType";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // chkEncTamper
            // 
            resources.ApplyResources(this.chkEncTamper, "chkEncTamper");
            this.chkEncTamper.AutoCheck = false;
            this.chkEncTamper.BackColor = System.Drawing.Color.Transparent;
            this.chkEncTamper.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkEncTamper.Name = "chkEncTamper";
            // 
            // lblReverseFlow
            // 
            resources.ApplyResources(this.lblReverseFlow, "lblReverseFlow");
            this.lblReverseFlow.Name = "lblReverseFlow";
            // 
            // lblDialsValue
            // 
            resources.ApplyResources(this.lblDialsValue, "lblDialsValue");
            this.lblDialsValue.Name = "lblDialsValue";
            // 
            // lblEncoderValue
            // 
            resources.ApplyResources(this.lblEncoderValue, "lblEncoderValue");
            this.lblEncoderValue.Name = "lblEncoderValue";
            // 
            // lblDials
            // 
            resources.ApplyResources(this.lblDials, "lblDials");
            this.lblDials.Name = "lblDials";
            // 
            // lblEncoder
            // 
            resources.ApplyResources(this.lblEncoder, "lblEncoder");
            this.lblEncoder.Name = "lblEncoder";
            // 
            // chkEncProg
            // 
            resources.ApplyResources(this.chkEncProg, "chkEncProg");
            this.chkEncProg.AutoCheck = false;
            this.chkEncProg.BackColor = System.Drawing.Color.Transparent;
            this.chkEncProg.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkEncProg.Name = "chkEncProg";
            // 
            // lblFlowRate
            // 
            resources.ApplyResources(this.lblFlowRate, "lblFlowRate");
            this.lblFlowRate.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblFlowRate.Name = "lblFlowRate";
            // 
            // chkEndOfLife
            // 
            resources.ApplyResources(this.chkEndOfLife, "chkEndOfLife");
            this.chkEndOfLife.AutoCheck = false;
            this.chkEndOfLife.BackColor = System.Drawing.Color.Transparent;
            this.chkEndOfLife.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkEndOfLife.Name = "chkEndOfLife";
            // 
            // chkLowTemp
            // 
            resources.ApplyResources(this.chkLowTemp, "chkLowTemp");
            this.chkLowTemp.AutoCheck = false;
            this.chkLowTemp.BackColor = System.Drawing.Color.Transparent;
            this.chkLowTemp.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkLowTemp.Name = "chkLowTemp";
            // 
            // chkReverseFlow
            // 
            resources.ApplyResources(this.chkReverseFlow, "chkReverseFlow");
            this.chkReverseFlow.AutoCheck = false;
            this.chkReverseFlow.BackColor = System.Drawing.Color.Transparent;
            this.chkReverseFlow.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkReverseFlow.Name = "chkReverseFlow";
            // 
            // chkEmptyPipe
            // 
            resources.ApplyResources(this.chkEmptyPipe, "chkEmptyPipe");
            this.chkEmptyPipe.AutoCheck = false;
            this.chkEmptyPipe.BackColor = System.Drawing.Color.Transparent;
            this.chkEmptyPipe.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkEmptyPipe.Name = "chkEmptyPipe";
            // 
            // chkLeak
            // 
            resources.ApplyResources(this.chkLeak, "chkLeak");
            this.chkLeak.AutoCheck = false;
            this.chkLeak.BackColor = System.Drawing.Color.Transparent;
            this.chkLeak.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkLeak.Name = "chkLeak";
            // 
            // chkNoUsage
            // 
            resources.ApplyResources(this.chkNoUsage, "chkNoUsage");
            this.chkNoUsage.AutoCheck = false;
            this.chkNoUsage.BackColor = System.Drawing.Color.Transparent;
            this.chkNoUsage.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkNoUsage.Name = "chkNoUsage";
            // 
            // chkTamper
            // 
            resources.ApplyResources(this.chkTamper, "chkTamper");
            this.chkTamper.AutoCheck = false;
            this.chkTamper.Name = "chkTamper";
            // 
            // chkLowBattery
            // 
            resources.ApplyResources(this.chkLowBattery, "chkLowBattery");
            this.chkLowBattery.AutoCheck = false;
            this.chkLowBattery.BackColor = System.Drawing.Color.Transparent;
            this.chkLowBattery.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkLowBattery.Name = "chkLowBattery";
            // 
            // chkIrProgrammed
            // 
            resources.ApplyResources(this.chkIrProgrammed, "chkIrProgrammed");
            this.chkIrProgrammed.AutoCheck = false;
            this.chkIrProgrammed.BackColor = System.Drawing.Color.Transparent;
            this.chkIrProgrammed.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkIrProgrammed.Name = "chkIrProgrammed";
            // 
            // chkMobileMode
            // 
            resources.ApplyResources(this.chkMobileMode, "chkMobileMode");
            this.chkMobileMode.AutoCheck = false;
            this.chkMobileMode.BackColor = System.Drawing.Color.Transparent;
            this.chkMobileMode.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.chkMobileMode.Name = "chkMobileMode";
            // 
            // cbExceedingMaxFlow
            // 
            resources.ApplyResources(this.cbExceedingMaxFlow, "cbExceedingMaxFlow");
            this.cbExceedingMaxFlow.AutoCheck = false;
            this.cbExceedingMaxFlow.BackColor = System.Drawing.Color.Transparent;
            this.cbExceedingMaxFlow.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.cbExceedingMaxFlow.Name = "cbExceedingMaxFlow";
            // 
            // ELCDExtendedStatusControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.cbExceedingMaxFlow);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.lblUnits);
            this.Controls.Add(this.lblSizeAndType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkEncTamper);
            this.Controls.Add(this.lblReverseFlow);
            this.Controls.Add(this.lblDialsValue);
            this.Controls.Add(this.lblEncoderValue);
            this.Controls.Add(this.lblDials);
            this.Controls.Add(this.lblEncoder);
            this.Controls.Add(this.chkEncProg);
            this.Controls.Add(this.lblFlowRate);
            this.Controls.Add(this.chkEndOfLife);
            this.Controls.Add(this.chkLowTemp);
            this.Controls.Add(this.chkReverseFlow);
            this.Controls.Add(this.chkEmptyPipe);
            this.Controls.Add(this.chkLeak);
            this.Controls.Add(this.chkNoUsage);
            this.Controls.Add(this.chkTamper);
            this.Controls.Add(this.chkLowBattery);
            this.Controls.Add(this.chkIrProgrammed);
            this.Controls.Add(this.chkMobileMode);
            this.Name = "ELCDExtendedStatusControl";
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
            this.ResumeLayout(false);
        }

		/// <summary>
		/// No bindings exist yet, so the controls show their resource defaults until DataContext is
		/// assigned.
		/// </summary>
		public ELCDExtendedStatusControl()
		{
			InitializeComponent();
            
		}

		/// <summary>
		/// This is public so that it can serve as a binding target. The DataContext setter binds it
		/// to the source member of the same name, so the source decides whether chkEncProg is
		/// shown.
		/// </summary>
		public bool EncoderProgrammedVisible
		{
            get { return chkEncProg.Visible; }
            set { chkEncProg.Visible = value; }
        }

        /// <summary>
        /// Bound the same way as EncoderProgrammedVisible, which lets the source hide or show
        /// cbExceedingMaxFlow.
        /// </summary>
        public bool ExceedingMaxFlowVisible
        {
            get { return cbExceedingMaxFlow.Visible; }
            set { cbExceedingMaxFlow.Visible = value; }
        }

        /// <summary>
        /// This property is write-only, and the source object is reached only through
        /// bsDataContext.
        /// </summary>
        public object DataContext
        {
            set
            {
                // The DataSource is set before the bindings are added, so they attach to the
                // current object at once. On later calls, the existing bindings follow the
                // BindingSource to the new object.
                bsDataContext.DataSource = value;
                if (!dataBindingSetup)
                {
                    // The last two arguments turn on formatting, which converts the source value
                    // to the target property's type, and stop changes from flowing back. Each
                    // member name is looked up by this exact string, so a misspelled or renamed
                    // member breaks only that binding.
                    this.DataBindings.Add(new Binding("EncoderProgrammedVisible", bsDataContext, "EncoderProgrammedVisible", true, DataSourceUpdateMode.Never));
                    this.DataBindings.Add(new Binding("ExceedingMaxFlowVisible", bsDataContext, "ExceedingMaxFlowVisible", true, DataSourceUpdateMode.Never));
                    // checkBox1 has no resource-specific meaning in code; its Checked state comes
                    // only from EncoderError.
                    this.checkBox1.DataBindings.Add(new Binding("Checked", bsDataContext, "EncoderError", true, DataSourceUpdateMode.Never));
                    this.lblUnits.DataBindings.Add(new Binding("Text", bsDataContext, "UnitOfMeasure", true, DataSourceUpdateMode.Never));
                    this.lblSizeAndType.DataBindings.Add(new Binding("Text", bsDataContext, "MeterSizeAndType", true, DataSourceUpdateMode.Never));

                    this.chkEncTamper.DataBindings.Add(new Binding("Checked", bsDataContext, "EncoderTamper", true, DataSourceUpdateMode.Never));
                    // A second binding on the same control, this time on Text, lets the source
                    // supply both the flag and its caption.
                    this.chkEncTamper.DataBindings.Add(new Binding("Text", bsDataContext, "EncoderTamperText", true, DataSourceUpdateMode.Never));

                    this.lblReverseFlow.DataBindings.Add(new Binding("Text", bsDataContext, "ReverseFlowTotal", true, DataSourceUpdateMode.Never));
                    this.lblDialsValue.DataBindings.Add(new Binding("Text", bsDataContext, "Dials", true, DataSourceUpdateMode.Never));
                    this.lblEncoderValue.DataBindings.Add(new Binding("Text", bsDataContext, "EncoderProtocol", true, DataSourceUpdateMode.Never));

                    this.chkEncProg.DataBindings.Add(new Binding("Checked", bsDataContext, "EncoderProgrammed", true, DataSourceUpdateMode.Never));
                    this.chkEndOfLife.DataBindings.Add(new Binding("Checked", bsDataContext, "EncoderEndOfLife", true, DataSourceUpdateMode.Never));

                    this.chkLowTemp.DataBindings.Add(new Binding("Checked", bsDataContext, "EncoderTemperature", true, DataSourceUpdateMode.Never));
                    this.chkLowTemp.DataBindings.Add(new Binding("Text", bsDataContext, "EncoderTemperatureText", true, DataSourceUpdateMode.Never));

                    this.chkReverseFlow.DataBindings.Add(new Binding("Checked", bsDataContext, "ReverseFlow", true, DataSourceUpdateMode.Never));

                    // The member name is spelled "EncoderRemoval" and binding looks it up by that
                    // exact string; renaming either side breaks the binding.
                    this.chkEmptyPipe.DataBindings.Add(new Binding("Checked", bsDataContext, "EncoderRemoval", true, DataSourceUpdateMode.Never));
                    // As with chkEncTamper, the caption comes from the source, so its resource
                    // text is replaced once binding runs.
                    this.chkEmptyPipe.DataBindings.Add(new Binding("Text", bsDataContext, "EncoderRemovalText", true, DataSourceUpdateMode.Never));

                    this.chkLeak.DataBindings.Add(new Binding("Checked", bsDataContext, "Leak", true, DataSourceUpdateMode.Never));

                    this.chkNoUsage.DataBindings.Add(new Binding("Checked", bsDataContext, "NoUsage", true, DataSourceUpdateMode.Never));

                    this.chkTamper.DataBindings.Add(new Binding("Checked", bsDataContext, "Tamper", true, DataSourceUpdateMode.Never));

                    this.chkLowBattery.DataBindings.Add(new Binding("Checked", bsDataContext, "LowBattery", true, DataSourceUpdateMode.Never));

                    // The member is "Programmed", not a name matching the control. Source member
                    // names here do not follow the control names.
                    this.chkIrProgrammed.DataBindings.Add(new Binding("Checked", bsDataContext, "Programmed", true, DataSourceUpdateMode.Never));

                    this.chkMobileMode.DataBindings.Add(new Binding("Checked", bsDataContext, "MobileModeIndicator", true, DataSourceUpdateMode.Never));
                    this.cbExceedingMaxFlow.DataBindings.Add(new Binding("Checked", bsDataContext, "ExceedingMaxFlow", true, DataSourceUpdateMode.Never));
                    
                    // This is set only after every Add has succeeded in this call.
                    dataBindingSetup = true;
                }
            }
        }

    }
}
