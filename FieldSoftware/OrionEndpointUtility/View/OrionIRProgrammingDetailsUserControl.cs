using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Orion IR Programming Details User Control
    /// </summary>
    public class OrionIRProgrammingDetailsUserControl : BaseUserControl, IOrionIRProgrammingDetailsUserControl, ISynchronizer
    {
        #region Event Keys

        /// <summary>
        /// Keys into the inherited Events list; each must stay distinct, or two events would share
        /// one handler list.
        /// </summary>
        private const string readEventKey = "IRProgrammingRead.Read";
        private const string highPowerEventKey = "IRProgrammingRead.HighPower";
        private const string programEventKey = "IRProgrammingRead.Program";
        private const string startEventKey = "IRProgrammingRead.Start";
        private const string stopEventKey = "IRProgrammingRead.Stop";
        private const string pauseEventKey = "IRProgrammingRead.Pause";
        private const string toggleUnitEventKey = @"IRProgrammingRead.ToggleUnit";
        private const string quickReadEventKey = @"IRProgrammingRead.QuickRead";

        #endregion

        #region Fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnPause;
        private System.Windows.Forms.Button btnListen;
        private System.Windows.Forms.Button btnForceRead;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Label lblSerialNumber;
        private System.Windows.Forms.Label lblRead;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.Label lblDailyReading;
        private System.Windows.Forms.Label lblFirmware;
        private System.Windows.Forms.Label lblFirmwareVersion;
        private System.Windows.Forms.Button btnHighPower;
        private System.Windows.Forms.Button btnUnit;
        private OrionReadingControl dailyReading;
        private System.Windows.Forms.BindingSource bsDataContext;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private OrionReadingControl orionReadingControl1;
        private BindingRefresher refresher;

        #endregion

        #region Constructor
        
        public OrionIRProgrammingDetailsUserControl()
        {
            InitializeComponent();
            refresher = new BindingRefresher(this, bsDataContext);
            // These bindings use DataSourceUpdateMode.Never, so the visibility properties below
            // only follow the data item and never write back to it. They depend on bsDataContext,
            // so they must come after InitializeComponent.
            DataBindings.Add("HighPowerVisible", bsDataContext, "HighPowerVisible", true, DataSourceUpdateMode.Never);
            // UnitVisible follows IsDual, so the unit button is shown only for dual endpoints.
            DataBindings.Add("UnitVisible", bsDataContext, "IsDual", true, DataSourceUpdateMode.Never);
            DataBindings.Add("FirmwareVersionVisible", bsDataContext, "FirmwareVersionVisible", true, DataSourceUpdateMode.Never);
            DataBindings.Add("DailyReadingVisible", bsDataContext, "DailyReadingVisible", true, DataSourceUpdateMode.Never);
            DataBindings.Add("ListenVisible", bsDataContext, "ListenVisible", true, DataSourceUpdateMode.Never);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting this shows or hides the caption and the daily reading box together; the getter
        /// reads only the caption.
        /// </summary>
        public bool DailyReadingVisible { get { return lblDailyReading.Visible; } set { lblDailyReading.Visible = dailyReading.Visible = value; } }

        /// <summary>
        /// Setting this drives both firmware labels; the getter reads only lblFirmwareVersion.
        /// </summary>
        public bool FirmwareVersionVisible { get { return lblFirmwareVersion.Visible; } set { lblFirmwareVersion.Visible = lblFirmware.Visible = value; } }

        public bool HighPowerVisible { get { return btnHighPower.Visible; } set { btnHighPower.Visible = value; } }

        public bool UnitVisible { get { return btnUnit.Visible; } set { btnUnit.Visible = value; } }

        public bool ListenVisible { get { return btnListen.Visible; } set { btnListen.Visible = value; } }

        /// <summary>
        /// The OrionIRData shown; set from worker threads too, so it changes on the control's
        /// thread.
        /// </summary>
        public object DataContext { set { InvokeIfRequired(() => refresher.SetDataSource(value)); } }

        #endregion

        #region Events

        public event EventHandler HighPower
        {
            add { Events.AddHandler(highPowerEventKey, value); }
            remove { Events.RemoveHandler(highPowerEventKey, value); }
        }

        public event EventHandler Read
        {
            add { Events.AddHandler(readEventKey, value); }
            remove { Events.RemoveHandler(readEventKey, value); }
        }

        public event EventHandler Program
        {
            add { Events.AddHandler(programEventKey, value); }
            remove { Events.RemoveHandler(programEventKey, value); }
        }

        public event EventHandler Start
        {
            add { Events.AddHandler(startEventKey, value); }
            remove { Events.RemoveHandler(startEventKey, value); }
        }

        public event EventHandler Stop
        {
            add { Events.AddHandler(stopEventKey, value); }
            remove { Events.RemoveHandler(stopEventKey, value); }
        }

        public event EventHandler Pause
        {
            add { Events.AddHandler(pauseEventKey, value); }
            remove { Events.RemoveHandler(pauseEventKey, value); }
        }

        public event EventHandler Listen
        {
            // Listen is stored under the quick-read key; the event name and the key differ, so
            // both must change together.
            add { Events.AddHandler(quickReadEventKey, value); }
            remove { Events.RemoveHandler(quickReadEventKey, value); }
        }

        public event EventHandler ToggleUnit
        {
            // ToggleUnit has no key in Events; handlers attach straight to the unit button's
            // Click, so they fire only from that button and are never raised through
            // CallThreadedEvent.
            add { btnUnit.Click += value; }
            remove { btnUnit.Click -= value; }
        }

        public event EventHandler RawReadingChanged
        {
            // Subscribers are forwarded to the main reading box, so they see manual edits there
            // and never changes to the daily reading.
            add { orionReadingControl1.RawReadingChanged += value; }
            remove { orionReadingControl1.RawReadingChanged -= value; } 
        }

        #endregion

        public void SetReadingInputBackColor(Color color)
        {
            InvokeIfRequired(() => orionReadingControl1.InputBackColor = color);
        }

        /// <summary>
        /// Button clicks are relayed as view events so the presenter does the work; the control
        /// itself holds no endpoint logic.
        /// </summary>
        private void OnHighPowerClick(object sender, EventArgs e)
        {
            Events.CallThreadedEvent(highPowerEventKey, sender, e);
        }

        private void OnReadClick(object sender, EventArgs e)
        {
            Events.CallThreadedEvent(readEventKey, sender, e);
        }

        private void btnForceRead_Click(object sender, EventArgs e)
        {
            // Pending edits in the reading box are pushed into the bound data item before the
            // Program handlers are dispatched.
            bsDataContext.EndEdit();
            Events.CallThreadedEvent(programEventKey, sender, e);
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            Events.CallThreadedEvent(startEventKey, sender, e); 
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            Events.CallThreadedEvent(stopEventKey, sender, e);
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            Events.CallThreadedEvent(pauseEventKey, sender, e);
        }

        /// <summary>
        /// Listen is raised with CallEvent rather than CallThreadedEvent, unlike the other buttons,
        /// so its handlers are dispatched differently from Read, Program or the radio actions.
        /// </summary>
        private void OnListen(object sender, EventArgs e) { Events.CallEvent(quickReadEventKey, sender, e); }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // components owns bsDataContext, so it is disposed with the control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrionIRProgrammingDetailsUserControl));
            FormKeyHandler formKeyHandler1 = new FormKeyHandler();
            FormKeyHandler formKeyHandler2 = new FormKeyHandler();
            this.btnPause = new System.Windows.Forms.Button();
            this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
            this.btnListen = new System.Windows.Forms.Button();
            this.btnForceRead = new System.Windows.Forms.Button();
            this.btnRead = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.lblRead = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.lblDailyReading = new System.Windows.Forms.Label();
            this.lblFirmware = new System.Windows.Forms.Label();
            this.lblFirmwareVersion = new System.Windows.Forms.Label();
            this.btnHighPower = new System.Windows.Forms.Button();
            this.btnUnit = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.orionReadingControl1 = new OrionReadingControl();
            this.dailyReading = new OrionReadingControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnPause
            // 
            this.btnPause.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.btnPause, "btnPause");
            this.btnPause.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnPause.Name = "btnPause";
            this.btnPause.UseVisualStyleBackColor = true;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // bsDataContext
            // 
            this.bsDataContext.DataSource = typeof(OrionIRData);
            // 
            // btnListen
            // 
            this.btnListen.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true));
            resources.ApplyResources(this.btnListen, "btnListen");
            this.btnListen.Name = "btnListen";
            this.btnListen.UseVisualStyleBackColor = true;
            this.btnListen.Click += new System.EventHandler(this.OnListen);
            // 
            // btnForceRead
            // 
            this.btnForceRead.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "ActionText", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.btnForceRead.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.btnForceRead, "btnForceRead");
            this.btnForceRead.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnForceRead.Name = "btnForceRead";
            this.btnForceRead.UseVisualStyleBackColor = true;
            this.btnForceRead.Click += new System.EventHandler(this.btnForceRead_Click);
            // 
            // btnRead
            // 
            this.btnRead.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ReadActionEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.OnReadClick);
            // 
            // btnStart
            // 
            this.btnStart.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.btnStart, "btnStart");
            this.btnStart.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnStart.Name = "btnStart";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnStop.Name = "btnStop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "SerialNumber", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.lblSerialNumber, "lblSerialNumber");
            this.lblSerialNumber.Name = "lblSerialNumber";
            // 
            // lblRead
            // 
            resources.ApplyResources(this.lblRead, "lblRead");
            this.lblRead.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblRead.Name = "lblRead";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lblType
            // 
            this.lblType.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "EndpointType", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.lblType, "lblType");
            this.lblType.Name = "lblType";
            // 
            // lblDailyReading
            // 
            resources.ApplyResources(this.lblDailyReading, "lblDailyReading");
            this.lblDailyReading.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDailyReading.Name = "lblDailyReading";
            // 
            // lblFirmware
            // 
            this.lblFirmware.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "FirmwareVersion", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.lblFirmware, "lblFirmware");
            this.lblFirmware.Name = "lblFirmware";
            // 
            // lblFirmwareVersion
            // 
            resources.ApplyResources(this.lblFirmwareVersion, "lblFirmwareVersion");
            this.lblFirmwareVersion.Name = "lblFirmwareVersion";
            // 
            // btnHighPower
            // 
            this.btnHighPower.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true));
            resources.ApplyResources(this.btnHighPower, "btnHighPower");
            this.btnHighPower.Name = "btnHighPower";
            this.btnHighPower.UseVisualStyleBackColor = true;
            this.btnHighPower.Click += new System.EventHandler(this.OnHighPowerClick);
            // 
            // btnUnit
            // 
            this.btnUnit.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "UnitText", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.btnUnit.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true));
            resources.ApplyResources(this.btnUnit, "btnUnit");
            this.btnUnit.Name = "btnUnit";
            this.btnUnit.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox1.Controls.Add(this.lblRead);
            this.groupBox1.Controls.Add(this.lblDailyReading);
            this.groupBox1.Controls.Add(this.orionReadingControl1);
            this.groupBox1.Controls.Add(this.dailyReading);
            this.groupBox1.Controls.Add(this.btnForceRead);
            this.groupBox1.Controls.Add(this.btnRead);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.ForeColor = System.Drawing.Color.FromArgb(0, 109, 202);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // orionReadingControl1
            // 
            this.orionReadingControl1.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.orionReadingControl1.DataBindings.Add(new System.Windows.Forms.Binding("PressureFactor", this.bsDataContext, "PressureFactor", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.orionReadingControl1.DataBindings.Add(new System.Windows.Forms.Binding("RawReading", this.bsDataContext, "Reading", true));
            this.orionReadingControl1.DataBindings.Add(new System.Windows.Forms.Binding("ReadOnly", this.bsDataContext, "ReadingReadOnly", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.orionReadingControl1.DataBindings.Add(new System.Windows.Forms.Binding("SubCountDigits", this.bsDataContext, "ReadingSubCountDigits", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.orionReadingControl1, "orionReadingControl1");
            this.orionReadingControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.orionReadingControl1.InputBackColor = System.Drawing.SystemColors.Window;
            this.orionReadingControl1.KeyHandler = formKeyHandler1;
            this.orionReadingControl1.Name = "orionReadingControl1";
            this.orionReadingControl1.PressureFactor = new decimal(new int[] { 10, 0, 0, 65536 });
            this.orionReadingControl1.RawReading = new uint?(99999999u);
            this.orionReadingControl1.ReadDigitsAllowed = 12;
            this.orionReadingControl1.ReadOnly = false;
            this.orionReadingControl1.SubCountDigits = 2;
            // 
            // dailyReading
            // 
            this.dailyReading.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.dailyReading.DataBindings.Add(new System.Windows.Forms.Binding("PressureFactor", this.bsDataContext, "PressureFactor", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.dailyReading.DataBindings.Add(new System.Windows.Forms.Binding("RawReading", this.bsDataContext, "DailyReading", true));
            this.dailyReading.DataBindings.Add(new System.Windows.Forms.Binding("SubCountDigits", this.bsDataContext, "ReadingSubCountDigits", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.dailyReading, "dailyReading");
            this.dailyReading.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dailyReading.InputBackColor = System.Drawing.SystemColors.Window;
            this.dailyReading.KeyHandler = formKeyHandler2;
            this.dailyReading.Name = "dailyReading";
            this.dailyReading.PressureFactor = new decimal(new int[] { 10, 0, 0, 65536 });
            this.dailyReading.RawReading = new uint?(99999999u);
            this.dailyReading.ReadDigitsAllowed = 12;
            this.dailyReading.ReadOnly = true;
            this.dailyReading.SubCountDigits = 2;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.btnPause);
            this.groupBox2.Controls.Add(this.btnStart);
            this.groupBox2.Controls.Add(this.btnStop);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.ForeColor = System.Drawing.Color.FromArgb(0, 109, 202);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label1
            // 
            this.label1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "RadioStatus", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Name = "label1";
            // 
            // OrionIRProgrammingDetailsUserControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnUnit);
            this.Controls.Add(this.btnHighPower);
            this.Controls.Add(this.lblFirmware);
            this.Controls.Add(this.lblFirmwareVersion);
            this.Controls.Add(this.btnListen);
            this.Controls.Add(this.lblSerialNumber);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblType);
            this.MinimumSize = new System.Drawing.Size(454, 221);
            this.Name = "OrionIRProgrammingDetailsUserControl";
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
