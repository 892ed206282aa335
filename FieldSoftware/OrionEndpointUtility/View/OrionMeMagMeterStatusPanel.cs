/*
 * Shows a meter's status flags as check boxes and its meter details as labels, all bound through
 * one BindingSource. Callers hand in a view model through DataContext or Update, which passes it
 * to a BindingRefresher built over that source on the UI thread. Each flag binds both Checked and
 * Enabled to the same property, so a cleared flag also looks disabled.
 */
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    public class OrionMeMagMeterStatusPanel : BaseUserControl, IOrionMeMagMeterStatusPanel, ISynchronizer
    {
        private IContainer components;
        private TransparentPanel transparentPanel1;
        private BindingSource bsDataContext;
        private CheckBox chkBRemoval;
        private GroupBox groupBox1;
        private CheckBox chkBRolloverStatus;
        private CheckBox chkBLeak;
        private CheckBox chkBRolloverError;
        private CheckBox chkBDetectorAlarm;
        private CheckBox chkBBadEncoder;
        private CheckBox chkBEncoderError;
        private CheckBox chkBReverseFlow;
        private CheckBox chkBRangeAlarm;
        private Label lblProductCode;
        private Label lblProductCodeName;
        private Label lblDials;
        private Label label7;
        private GroupBox groupBox2;
        private CheckBox chkBFullScale;
        private CheckBox chkBFlowStatus;
        private Label lblSecondaryFlowTotalName;
        private Label lblResolutionName;
        private Label lblResolution;
        private Label lblUnitOfMeasure;
        private Label lblUnitOfMeasureName;
        private Label lblMeterSize;
        private Label lblMeterSizeName;
        private Label lblSecondaryFlowTotal;
        private Label lblMeasuringModeName;
        private Label lblMeasuringMode;

        public OrionMeMagMeterStatusPanel()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because bsDataContext exists only after it runs.
            refresher = new BindingRefresher(this, bsDataContext);

            // Under Mono (X11) a window cannot be see-through: in front of the flags the
            // click-blocking transparent panel paints them over. It goes behind them, and the
            // flags ignore clicks themselves, so the panel stays read-only.
            transparentPanel1.SendToBack();
            // The as-cast skips transparentPanel1, so only the flag check boxes in groupBox1 are
            // changed.
            foreach (Control control in groupBox1.Controls)
            {
                var check = control as CheckBox;
                if (check != null) check.AutoCheck = false;
            }
        }

        private BindingRefresher refresher;

        public object DataContext
        {
            set { Update(value); }
        }

        /// <summary>
        /// Invoke blocks the calling thread until the UI thread has applied the new data source.
        /// </summary>
        public void Update(object value)
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => refresher.SetDataSource(value)));
            }
            else
            {
                refresher.SetDataSource(value);
            }
        }

        /// <summary>
        /// components owns bsDataContext, which was created with it, so disposing components also
        /// disposes the binding source.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting DataSource to the view model type lets the bindings find their property names
        /// before any instance arrives; the designer Text values show only until bound data
        /// replaces them.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            transparentPanel1 = new TransparentPanel();
            bsDataContext = new BindingSource(components);
            chkBRemoval = new CheckBox();
            groupBox1 = new GroupBox();
            chkBFullScale = new CheckBox();
            chkBFlowStatus = new CheckBox();
            chkBRolloverStatus = new CheckBox();
            chkBLeak = new CheckBox();
            chkBRolloverError = new CheckBox();
            chkBDetectorAlarm = new CheckBox();
            chkBBadEncoder = new CheckBox();
            chkBEncoderError = new CheckBox();
            chkBReverseFlow = new CheckBox();
            chkBRangeAlarm = new CheckBox();
            lblProductCode = new Label();
            lblProductCodeName = new Label();
            lblDials = new Label();
            label7 = new Label();
            groupBox2 = new GroupBox();
            lblMeasuringModeName = new Label();
            lblMeasuringMode = new Label();
            lblSecondaryFlowTotal = new Label();
            lblSecondaryFlowTotalName = new Label();
            lblResolutionName = new Label();
            lblResolution = new Label();
            lblUnitOfMeasure = new Label();
            lblUnitOfMeasureName = new Label();
            lblMeterSize = new Label();
            lblMeterSizeName = new Label();
            ((ISupportInitialize)bsDataContext).BeginInit();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // transparentPanel1
            // 
            transparentPanel1.Location = new Point(9, 21);
            transparentPanel1.Name = "transparentPanel1";
            transparentPanel1.Size = new Size(442, 108);
            transparentPanel1.TabIndex = 12;
            // 
            // bsDataContext
            // 
            bsDataContext.DataSource = typeof(OrionMeMagMeterExtendedStatusViewModel);
            // 
            // chkBRemoval
            // 
            chkBRemoval.AutoSize = true;
            chkBRemoval.DataBindings.Add(new Binding("Checked", bsDataContext, "Removal", true));
            chkBRemoval.DataBindings.Add(new Binding("Enabled", bsDataContext, "Removal", true));
            chkBRemoval.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBRemoval.ForeColor = SystemColors.ControlText;
            chkBRemoval.ImeMode = ImeMode.NoControl;
            chkBRemoval.Location = new Point(11, 99);
            chkBRemoval.Name = "chkBRemoval";
            chkBRemoval.Size = new Size(82, 20);
            chkBRemoval.TabIndex = 46;
            chkBRemoval.TabStop = false;
            chkBRemoval.Text = "Removal";
            chkBRemoval.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(transparentPanel1);
            groupBox1.Controls.Add(chkBFullScale);
            groupBox1.Controls.Add(chkBFlowStatus);
            groupBox1.Controls.Add(chkBRemoval);
            groupBox1.Controls.Add(chkBRolloverStatus);
            groupBox1.Controls.Add(chkBLeak);
            groupBox1.Controls.Add(chkBRolloverError);
            groupBox1.Controls.Add(chkBDetectorAlarm);
            groupBox1.Controls.Add(chkBBadEncoder);
            groupBox1.Controls.Add(chkBEncoderError);
            groupBox1.Controls.Add(chkBReverseFlow);
            groupBox1.Controls.Add(chkBRangeAlarm);
            groupBox1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            groupBox1.ForeColor = Color.FromArgb(0, 109, 202);
            groupBox1.Location = new Point(0, 2);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(454, 129);
            groupBox1.TabIndex = 51;
            groupBox1.TabStop = false;
            groupBox1.Text = "Status Indicators";
            // 
            // chkBFullScale
            // 
            chkBFullScale.AutoSize = true;
            chkBFullScale.DataBindings.Add(new Binding("Checked", bsDataContext, "FullScaleFlow", true));
            chkBFullScale.DataBindings.Add(new Binding("Enabled", bsDataContext, "FullScaleFlow", true));
            chkBFullScale.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBFullScale.ForeColor = SystemColors.ControlText;
            chkBFullScale.ImeMode = ImeMode.NoControl;
            chkBFullScale.Location = new Point(140, 99);
            chkBFullScale.Name = "chkBFullScale";
            chkBFullScale.Size = new Size(86, 20);
            chkBFullScale.TabIndex = 49;
            chkBFullScale.TabStop = false;
            chkBFullScale.Text = "Full Scale";
            chkBFullScale.UseVisualStyleBackColor = true;
            // 
            // chkBFlowStatus
            // 
            chkBFlowStatus.AutoSize = true;
            chkBFlowStatus.DataBindings.Add(new Binding("Checked", bsDataContext, "FlowSimulationStatus", true));
            chkBFlowStatus.DataBindings.Add(new Binding("Enabled", bsDataContext, "FlowSimulationStatus", true));
            chkBFlowStatus.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBFlowStatus.ForeColor = SystemColors.ControlText;
            chkBFlowStatus.ImeMode = ImeMode.NoControl;
            chkBFlowStatus.Location = new Point(140, 73);
            chkBFlowStatus.Name = "chkBFlowStatus";
            chkBFlowStatus.Size = new Size(95, 20);
            chkBFlowStatus.TabIndex = 48;
            chkBFlowStatus.TabStop = false;
            chkBFlowStatus.Text = "Flow Status";
            chkBFlowStatus.UseVisualStyleBackColor = true;
            // 
            // chkBRolloverStatus
            // 
            chkBRolloverStatus.AutoSize = true;
            chkBRolloverStatus.DataBindings.Add(new Binding("Checked", bsDataContext, "RolloverStatus", true));
            chkBRolloverStatus.DataBindings.Add(new Binding("Enabled", bsDataContext, "RolloverStatus", true));
            chkBRolloverStatus.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBRolloverStatus.ForeColor = SystemColors.ControlText;
            chkBRolloverStatus.ImeMode = ImeMode.NoControl;
            chkBRolloverStatus.Location = new Point(140, 47);
            chkBRolloverStatus.Name = "chkBRolloverStatus";
            chkBRolloverStatus.Size = new Size(118, 20);
            chkBRolloverStatus.TabIndex = 45;
            chkBRolloverStatus.TabStop = false;
            chkBRolloverStatus.Text = "Rollover Status";
            chkBRolloverStatus.UseVisualStyleBackColor = true;
            // 
            // chkBLeak
            // 
            chkBLeak.AutoSize = true;
            chkBLeak.DataBindings.Add(new Binding("Checked", bsDataContext, "Leak", true));
            chkBLeak.DataBindings.Add(new Binding("Enabled", bsDataContext, "Leak", true));
            chkBLeak.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBLeak.ForeColor = SystemColors.ControlText;
            chkBLeak.ImeMode = ImeMode.NoControl;
            chkBLeak.Location = new Point(281, 47);
            chkBLeak.Name = "chkBLeak";
            chkBLeak.Size = new Size(57, 20);
            chkBLeak.TabIndex = 44;
            chkBLeak.TabStop = false;
            chkBLeak.Text = "Leak";
            chkBLeak.UseVisualStyleBackColor = true;
            // 
            // chkBRolloverError
            // 
            chkBRolloverError.AutoSize = true;
            chkBRolloverError.DataBindings.Add(new Binding("Checked", bsDataContext, "RolloverError", true));
            chkBRolloverError.DataBindings.Add(new Binding("Enabled", bsDataContext, "RolloverError", true));
            chkBRolloverError.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBRolloverError.ForeColor = SystemColors.ControlText;
            chkBRolloverError.ImeMode = ImeMode.NoControl;
            chkBRolloverError.Location = new Point(140, 21);
            chkBRolloverError.Name = "chkBRolloverError";
            chkBRolloverError.Size = new Size(110, 20);
            chkBRolloverError.TabIndex = 43;
            chkBRolloverError.TabStop = false;
            chkBRolloverError.Text = "Rollover Error";
            chkBRolloverError.UseVisualStyleBackColor = true;
            // 
            // chkBDetectorAlarm
            // 
            chkBDetectorAlarm.AutoSize = true;
            chkBDetectorAlarm.DataBindings.Add(new Binding("Checked", bsDataContext, "DetectorAlarm", true));
            chkBDetectorAlarm.DataBindings.Add(new Binding("Enabled", bsDataContext, "DetectorAlarm", true));
            chkBDetectorAlarm.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBDetectorAlarm.ForeColor = SystemColors.ControlText;
            chkBDetectorAlarm.ImeMode = ImeMode.NoControl;
            chkBDetectorAlarm.Location = new Point(11, 47);
            chkBDetectorAlarm.Name = "chkBDetectorAlarm";
            chkBDetectorAlarm.Size = new Size(116, 20);
            chkBDetectorAlarm.TabIndex = 42;
            chkBDetectorAlarm.TabStop = false;
            chkBDetectorAlarm.Text = "Detector Alarm";
            chkBDetectorAlarm.UseVisualStyleBackColor = true;
            // 
            // chkBBadEncoder
            // 
            chkBBadEncoder.AutoSize = true;
            chkBBadEncoder.DataBindings.Add(new Binding("Checked", bsDataContext, "BadEncoder", true));
            chkBBadEncoder.DataBindings.Add(new Binding("Enabled", bsDataContext, "BadEncoder", true));
            chkBBadEncoder.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBBadEncoder.ForeColor = SystemColors.ControlText;
            chkBBadEncoder.ImeMode = ImeMode.NoControl;
            chkBBadEncoder.Location = new Point(281, 73);
            chkBBadEncoder.Name = "chkBBadEncoder";
            chkBBadEncoder.Size = new Size(106, 20);
            chkBBadEncoder.TabIndex = 40;
            chkBBadEncoder.TabStop = false;
            chkBBadEncoder.Text = "Bad Encoder";
            chkBBadEncoder.UseVisualStyleBackColor = true;
            // 
            // chkBEncoderError
            // 
            chkBEncoderError.AutoSize = true;
            chkBEncoderError.DataBindings.Add(new Binding("Checked", bsDataContext, "EncoderError", true));
            chkBEncoderError.DataBindings.Add(new Binding("Enabled", bsDataContext, "EncoderError", true));
            chkBEncoderError.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBEncoderError.ForeColor = SystemColors.ControlText;
            chkBEncoderError.ImeMode = ImeMode.NoControl;
            chkBEncoderError.Location = new Point(281, 21);
            chkBEncoderError.Name = "chkBEncoderError";
            chkBEncoderError.Size = new Size(110, 20);
            chkBEncoderError.TabIndex = 38;
            chkBEncoderError.TabStop = false;
            chkBEncoderError.Text = "Encoder Error";
            chkBEncoderError.UseVisualStyleBackColor = true;
            // 
            // chkBReverseFlow
            // 
            chkBReverseFlow.AutoSize = true;
            chkBReverseFlow.DataBindings.Add(new Binding("Checked", bsDataContext, "ReverseFlow", true));
            chkBReverseFlow.DataBindings.Add(new Binding("Enabled", bsDataContext, "ReverseFlow", true));
            chkBReverseFlow.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBReverseFlow.ForeColor = SystemColors.ControlText;
            chkBReverseFlow.ImeMode = ImeMode.NoControl;
            chkBReverseFlow.Location = new Point(11, 73);
            chkBReverseFlow.Name = "chkBReverseFlow";
            chkBReverseFlow.Size = new Size(110, 20);
            chkBReverseFlow.TabIndex = 37;
            chkBReverseFlow.TabStop = false;
            chkBReverseFlow.Text = "Reverse Flow";
            chkBReverseFlow.UseVisualStyleBackColor = true;
            // 
            // chkBRangeAlarm
            // 
            chkBRangeAlarm.AutoSize = true;
            chkBRangeAlarm.DataBindings.Add(new Binding("Checked", bsDataContext, "ADERangeAlarm", true));
            chkBRangeAlarm.DataBindings.Add(new Binding("Enabled", bsDataContext, "ADERangeAlarm", true));
            chkBRangeAlarm.Font = new Font("Microsoft Sans Serif", 9.75F);
            chkBRangeAlarm.ForeColor = SystemColors.ControlText;
            chkBRangeAlarm.ImeMode = ImeMode.NoControl;
            chkBRangeAlarm.Location = new Point(11, 21);
            chkBRangeAlarm.Name = "chkBRangeAlarm";
            chkBRangeAlarm.Size = new Size(106, 20);
            chkBRangeAlarm.TabIndex = 35;
            chkBRangeAlarm.TabStop = false;
            chkBRangeAlarm.Text = "Range Alarm";
            chkBRangeAlarm.UseVisualStyleBackColor = true;
            // 
            // lblProductCode
            // 
            lblProductCode.DataBindings.Add(new Binding("Text", bsDataContext, "ProductCode", true));
            lblProductCode.Font = new Font("Microsoft Sans Serif", 9.75F);
            lblProductCode.ForeColor = SystemColors.ControlText;
            lblProductCode.ImeMode = ImeMode.NoControl;
            lblProductCode.Location = new Point(-3, 22);
            lblProductCode.Name = "lblProductCode";
            lblProductCode.Size = new Size(129, 18);
            lblProductCode.TabIndex = 34;
            lblProductCode.Text = "4294967296";
            lblProductCode.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblProductCodeName
            // 
            lblProductCodeName.Font = new Font("Microsoft Sans Serif", 8.25F);
            lblProductCodeName.ForeColor = SystemColors.ControlText;
            lblProductCodeName.ImeMode = ImeMode.NoControl;
            lblProductCodeName.Location = new Point(-3, 40);
            lblProductCodeName.Name = "lblProductCodeName";
            lblProductCodeName.Size = new Size(129, 13);
            lblProductCodeName.TabIndex = 33;
            lblProductCodeName.Text = "Product Code";
            lblProductCodeName.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblDials
            // 
            lblDials.DataBindings.Add(new Binding("Text", bsDataContext, "Dials", true));
            lblDials.Font = new Font("Microsoft Sans Serif", 9.75F);
            lblDials.ForeColor = SystemColors.ControlText;
            lblDials.ImeMode = ImeMode.NoControl;
            lblDials.Location = new Point(418, 43);
            lblDials.Name = "lblDials";
            lblDials.Size = new Size(30, 16);
            lblDials.TabIndex = 28;
            lblDials.Text = "8";
            lblDials.TextAlign = ContentAlignment.TopCenter;
            // 
            // label7
            // 
            label7.Font = new Font("Microsoft Sans Serif", 8.25F);
            label7.ForeColor = SystemColors.ControlText;
            label7.ImeMode = ImeMode.NoControl;
            label7.Location = new Point(418, 59);
            label7.Name = "label7";
            label7.Size = new Size(30, 13);
            label7.TabIndex = 27;
            label7.Text = "Dials";
            label7.TextAlign = ContentAlignment.TopCenter;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(lblMeasuringModeName);
            groupBox2.Controls.Add(lblMeasuringMode);
            groupBox2.Controls.Add(lblSecondaryFlowTotal);
            groupBox2.Controls.Add(lblSecondaryFlowTotalName);
            groupBox2.Controls.Add(lblResolutionName);
            groupBox2.Controls.Add(lblResolution);
            groupBox2.Controls.Add(lblUnitOfMeasure);
            groupBox2.Controls.Add(lblUnitOfMeasureName);
            groupBox2.Controls.Add(lblMeterSize);
            groupBox2.Controls.Add(lblMeterSizeName);
            groupBox2.Controls.Add(lblProductCode);
            groupBox2.Controls.Add(lblProductCodeName);
            groupBox2.Controls.Add(lblDials);
            groupBox2.Controls.Add(label7);
            groupBox2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            groupBox2.ForeColor = Color.FromArgb(0, 109, 202);
            groupBox2.Location = new Point(0, 137);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(454, 116);
            groupBox2.TabIndex = 52;
            groupBox2.TabStop = false;
            groupBox2.Text = "Meter Information";
            // 
            // lblMeasuringModeName
            // 
            lblMeasuringModeName.Font = new Font("Microsoft Sans Serif", 8.25F);
            lblMeasuringModeName.ForeColor = SystemColors.ControlText;
            lblMeasuringModeName.ImeMode = ImeMode.NoControl;
            lblMeasuringModeName.Location = new Point(278, 85);
            lblMeasuringModeName.Name = "lblMeasuringModeName";
            lblMeasuringModeName.Size = new Size(129, 13);
            lblMeasuringModeName.TabIndex = 44;
            lblMeasuringModeName.Text = "Measuring Mode";
            lblMeasuringModeName.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblMeasuringMode
            // 
            lblMeasuringMode.DataBindings.Add(new Binding("Text", bsDataContext, "MeasuringMode", true));
            lblMeasuringMode.Font = new Font("Microsoft Sans Serif", 9.75F);
            lblMeasuringMode.ForeColor = SystemColors.ControlText;
            lblMeasuringMode.ImeMode = ImeMode.NoControl;
            lblMeasuringMode.Location = new Point(278, 67);
            lblMeasuringMode.Name = "lblMeasuringMode";
            lblMeasuringMode.Size = new Size(129, 18);
            lblMeasuringMode.TabIndex = 43;
            lblMeasuringMode.Text = "4294967296";
            lblMeasuringMode.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblSecondaryFlowTotal
            // 
            lblSecondaryFlowTotal.DataBindings.Add(new Binding("Text", bsDataContext, "SecondaryFlowTotal", true));
            lblSecondaryFlowTotal.Font = new Font("Microsoft Sans Serif", 9.75F);
            lblSecondaryFlowTotal.ForeColor = SystemColors.ControlText;
            lblSecondaryFlowTotal.ImeMode = ImeMode.NoControl;
            lblSecondaryFlowTotal.Location = new Point(132, 67);
            lblSecondaryFlowTotal.Name = "lblSecondaryFlowTotal";
            lblSecondaryFlowTotal.Size = new Size(129, 18);
            lblSecondaryFlowTotal.TabIndex = 42;
            lblSecondaryFlowTotal.Text = "4294967296";
            lblSecondaryFlowTotal.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblSecondaryFlowTotalName
            // 
            lblSecondaryFlowTotalName.Font = new Font("Microsoft Sans Serif", 8.25F);
            lblSecondaryFlowTotalName.ForeColor = SystemColors.ControlText;
            lblSecondaryFlowTotalName.ImeMode = ImeMode.NoControl;
            lblSecondaryFlowTotalName.Location = new Point(132, 85);
            lblSecondaryFlowTotalName.Name = "lblSecondaryFlowTotalName";
            lblSecondaryFlowTotalName.Size = new Size(129, 13);
            lblSecondaryFlowTotalName.TabIndex = 41;
            lblSecondaryFlowTotalName.Text = "Secondary Flow Total";
            lblSecondaryFlowTotalName.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblResolutionName
            // 
            lblResolutionName.Font = new Font("Microsoft Sans Serif", 8.25F);
            lblResolutionName.ForeColor = SystemColors.ControlText;
            lblResolutionName.ImeMode = ImeMode.NoControl;
            lblResolutionName.Location = new Point(-2, 85);
            lblResolutionName.Name = "lblResolutionName";
            lblResolutionName.Size = new Size(129, 13);
            lblResolutionName.TabIndex = 40;
            lblResolutionName.Text = "Resolution";
            lblResolutionName.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblResolution
            // 
            lblResolution.DataBindings.Add(new Binding("Text", bsDataContext, "Resolution", true));
            lblResolution.Font = new Font("Microsoft Sans Serif", 9.75F);
            lblResolution.ForeColor = SystemColors.ControlText;
            lblResolution.ImeMode = ImeMode.NoControl;
            lblResolution.Location = new Point(-2, 67);
            lblResolution.Name = "lblResolution";
            lblResolution.Size = new Size(129, 18);
            lblResolution.TabIndex = 39;
            lblResolution.Text = "4294967296";
            lblResolution.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblUnitOfMeasure
            // 
            lblUnitOfMeasure.DataBindings.Add(new Binding("Text", bsDataContext, "UnitOfMeasure", true));
            lblUnitOfMeasure.Font = new Font("Microsoft Sans Serif", 9.75F);
            lblUnitOfMeasure.ForeColor = SystemColors.ControlText;
            lblUnitOfMeasure.ImeMode = ImeMode.NoControl;
            lblUnitOfMeasure.Location = new Point(278, 22);
            lblUnitOfMeasure.Name = "lblUnitOfMeasure";
            lblUnitOfMeasure.Size = new Size(129, 18);
            lblUnitOfMeasure.TabIndex = 38;
            lblUnitOfMeasure.Text = "4294967296";
            lblUnitOfMeasure.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblUnitOfMeasureName
            // 
            lblUnitOfMeasureName.Font = new Font("Microsoft Sans Serif", 8.25F);
            lblUnitOfMeasureName.ForeColor = SystemColors.ControlText;
            lblUnitOfMeasureName.ImeMode = ImeMode.NoControl;
            lblUnitOfMeasureName.Location = new Point(278, 40);
            lblUnitOfMeasureName.Name = "lblUnitOfMeasureName";
            lblUnitOfMeasureName.Size = new Size(129, 13);
            lblUnitOfMeasureName.TabIndex = 37;
            lblUnitOfMeasureName.Text = "Units";
            lblUnitOfMeasureName.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblMeterSize
            // 
            lblMeterSize.DataBindings.Add(new Binding("Text", bsDataContext, "MeterSize", true));
            lblMeterSize.Font = new Font("Microsoft Sans Serif", 9.75F);
            lblMeterSize.ForeColor = SystemColors.ControlText;
            lblMeterSize.ImeMode = ImeMode.NoControl;
            lblMeterSize.Location = new Point(138, 22);
            lblMeterSize.Name = "lblMeterSize";
            lblMeterSize.Size = new Size(123, 18);
            lblMeterSize.TabIndex = 36;
            lblMeterSize.Text = "4294967296";
            lblMeterSize.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblMeterSizeName
            // 
            lblMeterSizeName.Font = new Font("Microsoft Sans Serif", 8.25F);
            lblMeterSizeName.ForeColor = SystemColors.ControlText;
            lblMeterSizeName.ImeMode = ImeMode.NoControl;
            lblMeterSizeName.Location = new Point(135, 42);
            lblMeterSizeName.Name = "lblMeterSizeName";
            lblMeterSizeName.Size = new Size(126, 13);
            lblMeterSizeName.TabIndex = 35;
            lblMeterSizeName.Text = "Size and Type";
            lblMeterSizeName.TextAlign = ContentAlignment.TopCenter;
            // 
            // OrionMeMagMeterStatusPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Controls.Add(groupBox2);
            Name = "OrionMeMagMeterStatusPanel";
            Size = new Size(454, 254);
            ((ISupportInitialize)bsDataContext).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
