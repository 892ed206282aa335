/*
 * A read-only status panel for a mag meter, built as a WinForms user control from check boxes and
 * labels. The constructor builds the fixed layout through InitializeComponent. Values arrive
 * through the write-only DataContext property: each assignment replaces the BindingSource's data
 * source, and only the first one also ties each bound control to a named property of that source.
 * Later assignments reuse those bindings, which follow the new source. Dispose releases the
 * components container, which owns the BindingSource.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// Displays read only status information about a mag meter
    /// </summary>
    public class MagMeterExtendedStatusControl : BaseUserControl, IMagMeterExtendedStatusControl, IChildView, IView, IDisposable, CalvaVo.FieldSoftware.ISynchronizer
    {
        /// <summary>
        /// Container created first in InitializeComponent and passed to the BindingSource, so
        /// disposing it in Dispose also disposes the BindingSource.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Single source that every binding refers to, so swapping its DataSource refreshes all
        /// bound controls without touching their DataBindings collections.
        /// </summary>
        private BindingSource bsDataContext;
        private CheckBox checkBox1;
        private Label lblUnitOfMeasure;
        private Label lblMagMeterSize;
        private Label label2;
        private Label label1;
        private Label lblSecondayFlowTotal;
        private Label lblDialsValue;
        private Label lblDials;
        private Label lblFlowRate;
        private CheckBox chkEmptyPipe;
        private CheckBox chkLeak;
        private CheckBox chkDetectorAlarm;
        private CheckBox chkADERangeAlarm;
        private Label lblProductCode;
        private Label label4;
        private CheckBox chkReverseFlow;
        private CheckBox chkBadEncoder;
        private CheckBox chkFlowSimulationStatus;
        private CheckBox chkFullScaleFlow;
        private CheckBox chkRolloverError;
        private CheckBox chkRolloverStatus;
        private Label label3;
        private Label lblMeasuringMode;
        /// <summary>
        /// Guard that keeps bindings from being added twice. A second Binding on the same control
        /// property throws ArgumentException.
        /// </summary>
        private bool dataBindingSetup = false;

        /// <summary>
        /// Releases the container's components only on an explicit dispose (disposing true), then
        /// always lets the base control release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private Label label6;
        private Label lblResolution;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.lblUnitOfMeasure = new System.Windows.Forms.Label();
            this.lblMagMeterSize = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblSecondayFlowTotal = new System.Windows.Forms.Label();
            this.lblDialsValue = new System.Windows.Forms.Label();
            this.lblDials = new System.Windows.Forms.Label();
            this.lblFlowRate = new System.Windows.Forms.Label();
            this.chkEmptyPipe = new System.Windows.Forms.CheckBox();
            this.chkLeak = new System.Windows.Forms.CheckBox();
            this.chkDetectorAlarm = new System.Windows.Forms.CheckBox();
            this.chkADERangeAlarm = new System.Windows.Forms.CheckBox();
            this.lblProductCode = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.chkReverseFlow = new System.Windows.Forms.CheckBox();
            this.chkBadEncoder = new System.Windows.Forms.CheckBox();
            this.chkFlowSimulationStatus = new System.Windows.Forms.CheckBox();
            this.chkFullScaleFlow = new System.Windows.Forms.CheckBox();
            this.chkRolloverError = new System.Windows.Forms.CheckBox();
            this.chkRolloverStatus = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblMeasuringMode = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblResolution = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            this.checkBox1.AutoCheck = false;
            this.checkBox1.BackColor = System.Drawing.Color.Transparent;
            this.checkBox1.Enabled = false;
            this.checkBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.checkBox1.Location = new System.Drawing.Point(214, 0);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(105, 20);
            this.checkBox1.TabIndex = 155;
            this.checkBox1.Text = "Encoder Error";
            // 
            // lblUnitOfMeasure
            // 
            this.lblUnitOfMeasure.Location = new System.Drawing.Point(49, 118);
            this.lblUnitOfMeasure.Name = "lblUnitOfMeasure";
            this.lblUnitOfMeasure.Size = new System.Drawing.Size(74, 21);
            // 
            // lblMagMeterSize
            // 
            this.lblMagMeterSize.Location = new System.Drawing.Point(98, 97);
            this.lblMagMeterSize.Name = "lblMagMeterSize";
            this.lblMagMeterSize.Size = new System.Drawing.Size(219, 21);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(5, 119);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 21);
            this.label2.Text = "Units:";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(5, 98);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 21);
            this.label1.Text = "Size && Type:";
            // 
            // lblSecondayFlowTotal
            // 
            this.lblSecondayFlowTotal.Location = new System.Drawing.Point(155, 139);
            this.lblSecondayFlowTotal.Name = "lblSecondayFlowTotal";
            this.lblSecondayFlowTotal.Size = new System.Drawing.Size(109, 21);
            // 
            // lblDialsValue
            // 
            this.lblDialsValue.Location = new System.Drawing.Point(268, 78);
            this.lblDialsValue.Name = "lblDialsValue";
            this.lblDialsValue.Size = new System.Drawing.Size(24, 21);
            // 
            // lblDials
            // 
            this.lblDials.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblDials.Location = new System.Drawing.Point(221, 78);
            this.lblDials.Name = "lblDials";
            this.lblDials.Size = new System.Drawing.Size(40, 21);
            this.lblDials.Text = "Dials";
            // 
            // lblFlowRate
            // 
            this.lblFlowRate.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblFlowRate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblFlowRate.Location = new System.Drawing.Point(5, 139);
            this.lblFlowRate.Name = "lblFlowRate";
            this.lblFlowRate.Size = new System.Drawing.Size(144, 21);
            this.lblFlowRate.Text = "Secondary Flow Total:";
            // 
            // chkEmptyPipe
            // 
            this.chkEmptyPipe.AutoCheck = false;
            this.chkEmptyPipe.BackColor = System.Drawing.Color.Transparent;
            this.chkEmptyPipe.Enabled = false;
            this.chkEmptyPipe.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.chkEmptyPipe.Location = new System.Drawing.Point(112, 0);
            this.chkEmptyPipe.Name = "chkEmptyPipe";
            this.chkEmptyPipe.Size = new System.Drawing.Size(105, 20);
            this.chkEmptyPipe.TabIndex = 149;
            this.chkEmptyPipe.Text = "Removal";
            // 
            // chkLeak
            // 
            this.chkLeak.AutoCheck = false;
            this.chkLeak.BackColor = System.Drawing.Color.Transparent;
            this.chkLeak.Enabled = false;
            this.chkLeak.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.chkLeak.Location = new System.Drawing.Point(214, 19);
            this.chkLeak.Name = "chkLeak";
            this.chkLeak.Size = new System.Drawing.Size(105, 20);
            this.chkLeak.TabIndex = 148;
            this.chkLeak.Text = "Leak";
            // 
            // chkDetectorAlarm
            // 
            this.chkDetectorAlarm.AutoCheck = false;
            this.chkDetectorAlarm.Enabled = false;
            this.chkDetectorAlarm.Location = new System.Drawing.Point(2, 19);
            this.chkDetectorAlarm.Name = "chkDetectorAlarm";
            this.chkDetectorAlarm.Size = new System.Drawing.Size(112, 20);
            this.chkDetectorAlarm.TabIndex = 146;
            this.chkDetectorAlarm.Text = "Detector Alarm";
            // 
            // chkADERangeAlarm
            // 
            this.chkADERangeAlarm.AutoCheck = false;
            this.chkADERangeAlarm.BackColor = System.Drawing.Color.Transparent;
            this.chkADERangeAlarm.Enabled = false;
            this.chkADERangeAlarm.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.chkADERangeAlarm.Location = new System.Drawing.Point(2, 0);
            this.chkADERangeAlarm.Name = "chkADERangeAlarm";
            this.chkADERangeAlarm.Size = new System.Drawing.Size(105, 20);
            this.chkADERangeAlarm.TabIndex = 144;
            this.chkADERangeAlarm.Text = "Range Alarm";
            // 
            // lblProductCode
            // 
            this.lblProductCode.Location = new System.Drawing.Point(98, 78);
            this.lblProductCode.Name = "lblProductCode";
            this.lblProductCode.Size = new System.Drawing.Size(117, 21);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label4.Location = new System.Drawing.Point(5, 78);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(102, 21);
            this.label4.Text = "Product Code:";
            // 
            // chkReverseFlow
            // 
            this.chkReverseFlow.AutoCheck = false;
            this.chkReverseFlow.BackColor = System.Drawing.Color.Transparent;
            this.chkReverseFlow.Enabled = false;
            this.chkReverseFlow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.chkReverseFlow.Location = new System.Drawing.Point(2, 38);
            this.chkReverseFlow.Name = "chkReverseFlow";
            this.chkReverseFlow.Size = new System.Drawing.Size(105, 20);
            this.chkReverseFlow.TabIndex = 166;
            this.chkReverseFlow.Text = "Reverse Flow";
            // 
            // chkBadEncoder
            // 
            this.chkBadEncoder.Location = new System.Drawing.Point(214, 38);
            this.chkBadEncoder.Name = "chkBadEncoder";
            this.chkBadEncoder.Size = new System.Drawing.Size(100, 20);
            this.chkBadEncoder.TabIndex = 167;
            this.chkBadEncoder.Text = "Bad Encoder";
            // 
            // chkFlowSimulationStatus
            // 
            this.chkFlowSimulationStatus.Location = new System.Drawing.Point(112, 19);
            this.chkFlowSimulationStatus.Name = "chkFlowSimulationStatus";
            this.chkFlowSimulationStatus.Size = new System.Drawing.Size(100, 20);
            this.chkFlowSimulationStatus.TabIndex = 168;
            this.chkFlowSimulationStatus.Text = "Flow Status";
            // 
            // chkFullScaleFlow
            // 
            this.chkFullScaleFlow.Location = new System.Drawing.Point(112, 38);
            this.chkFullScaleFlow.Name = "chkFullScaleFlow";
            this.chkFullScaleFlow.Size = new System.Drawing.Size(100, 20);
            this.chkFullScaleFlow.TabIndex = 169;
            this.chkFullScaleFlow.Text = "Full Scale";
            // 
            // chkRolloverError
            // 
            this.chkRolloverError.Location = new System.Drawing.Point(2, 57);
            this.chkRolloverError.Name = "chkRolloverError";
            this.chkRolloverError.Size = new System.Drawing.Size(105, 20);
            this.chkRolloverError.TabIndex = 180;
            this.chkRolloverError.Text = "Rollover Error";
            // 
            // chkRolloverStatus
            // 
            this.chkRolloverStatus.Location = new System.Drawing.Point(112, 57);
            this.chkRolloverStatus.Name = "chkRolloverStatus";
            this.chkRolloverStatus.Size = new System.Drawing.Size(113, 20);
            this.chkRolloverStatus.TabIndex = 181;
            this.chkRolloverStatus.Text = "Rollover Status";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label3.Location = new System.Drawing.Point(5, 160);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(118, 21);
            this.label3.Text = "Measuring Mode:";
            // 
            // lblMeasuringMode
            // 
            this.lblMeasuringMode.Location = new System.Drawing.Point(155, 160);
            this.lblMeasuringMode.Name = "lblMeasuringMode";
            this.lblMeasuringMode.Size = new System.Drawing.Size(159, 21);
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label6.Location = new System.Drawing.Point(129, 118);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(79, 21);
            this.label6.Text = "Resolution:";
            // 
            // lblResolution
            // 
            this.lblResolution.Location = new System.Drawing.Point(214, 118);
            this.lblResolution.Name = "lblResolution";
            this.lblResolution.Size = new System.Drawing.Size(100, 21);
            // 
            // MagMeterStatusControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.lblResolution);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblMeasuringMode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.chkRolloverStatus);
            this.Controls.Add(this.chkRolloverError);
            this.Controls.Add(this.chkFullScaleFlow);
            this.Controls.Add(this.chkFlowSimulationStatus);
            this.Controls.Add(this.chkBadEncoder);
            this.Controls.Add(this.chkReverseFlow);
            this.Controls.Add(this.lblProductCode);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.lblUnitOfMeasure);
            this.Controls.Add(this.lblMagMeterSize);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblSecondayFlowTotal);
            this.Controls.Add(this.lblDialsValue);
            this.Controls.Add(this.lblDials);
            this.Controls.Add(this.lblFlowRate);
            this.Controls.Add(this.chkEmptyPipe);
            this.Controls.Add(this.chkLeak);
            this.Controls.Add(this.chkDetectorAlarm);
            this.Controls.Add(this.chkADERangeAlarm);
            this.Name = "MagMeterStatusControl";
            this.Size = new System.Drawing.Size(320, 181);
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Only builds the layout. No control is bound and all value labels stay blank until
        /// DataContext is first assigned.
        /// </summary>
        public MagMeterExtendedStatusControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the data source on every assignment before any binding exists, so the first set
        /// of bindings reads from the assigned object at once. For example, assigning object A and
        /// then object B binds once to A, and the same bindings then show B.
        /// </summary>
        public object DataContext { set { { bsDataContext.DataSource = value;

            if (!dataBindingSetup)
            {
                // Only MagMeterExtendedStatusViewModel's names are bound: the ELCD panel's
                // EncoderProgrammedVisible/ExceedingMaxFlowVisible (properties this control lacks),
                // removal text, and second Checked bindings (Tamper, Programmed) on the alarm boxes
                // made binding throw.
                // Every binding uses formatting and OnPropertyChanged, so values refresh as the
                // data object raises change notifications. The check boxes have AutoCheck off and
                // are disabled, so they only display values and never write back.
                this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "EncoderError", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                // Label texts bind to the Text property. The formattingEnabled argument (true)
                // lets non-string values such as numbers be converted for display.
                this.lblUnitOfMeasure.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "UnitOfMeasure", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.lblMagMeterSize.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "MagMeterSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.lblSecondayFlowTotal.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "SecondaryFlowTotal", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.lblDialsValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "Dials", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                // The check box titled "Removal" is bound to the Removal property even though its
                // field name differs.
                this.chkEmptyPipe.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "Removal", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.chkLeak.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "Leak", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.lblProductCode.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "ProductCode", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.chkADERangeAlarm.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "ADERangeAlarm", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.chkDetectorAlarm.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "DetectorAlarm", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                // This check box and the next three are bound like the alarm boxes above. Their
                // AutoCheck and Enabled values are not set in InitializeComponent, unlike
                // chkADERangeAlarm or chkLeak.
                this.chkFlowSimulationStatus.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "FlowSimulationStatus", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.chkFullScaleFlow.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "FullScale", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.chkRolloverStatus.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "RolloverStatus", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.chkRolloverError.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "RolloverError", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.lblResolution.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "Resolution", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.lblMeasuringMode.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "MeasuringMode", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                // Set only after every Add has returned. If one Add throws, the flag stays false
                // and the next assignment runs this whole block again.
                dataBindingSetup = true;
            }
        } 
        }
        }

    }

}
