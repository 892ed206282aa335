/*
 * A white panel with one group box that shows an endpoint's date and time and an encoder/pulse
 * register type choice, bound to the view model through two BindingSources. Setting DataContext
 * hands the model to both BindingRefreshers: bsIrData gets its OrionIrData, and bsDataContext gets
 * the model itself. The two buttons raise SetTime and SetType through the Events list on a
 * separate thread. EngineeringMode shows or hides the register-type controls and is driven one way
 * from the model.
 */
#region Using declarations

using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;
using System;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    public class OrionV5CellularAdvancedIrView : BaseUserControl, IOrionV5CellularAdvancedIrView
    {
        /// <summary>
        /// Keys into the Events handler list; the add, remove and raise of each event must use the
        /// same key.
        /// </summary>
        private const String setTimeKey = "IOrionV5CellularAdvancedIrDialog.SetTime";
        private const String setTypeKey = "IOrionV5CellularAdvancedIrDialog.SetType";

        public OrionV5CellularAdvancedIrView() {
            InitializeComponent();
            refresher = new BindingRefresher(this, bsDataContext);
            // Mono's BindingSource takes a parent BindingSource's list whole, without its
            // DataMember, so bsIrData is given the view model's OrionIrData itself.
            bsIrData.DataMember = string.Empty;
            // Giving the type rather than null keeps a schema, so the ActionsEnabled bindings
            // resolve before any model is set. It also replaces the designer's chaining to
            // bsDataContext, so this must run after InitializeComponent.
            bsIrData.DataSource = typeof(OrionIRData);
            irDataRefresher = new BindingRefresher(this, bsIrData);

            // With DataSourceUpdateMode.Never, visibility changes on the panel are not written
            // back to the view model.
            DataBindings.Add(new Binding("EngineeringMode", bsDataContext, "EngineeringMode", false,  DataSourceUpdateMode.Never)); 
        }
        
        public object DataContext
        {
            // Set only; every binding on the panel goes through bsDataContext, and bsIrData through
            // its OrionIrData member (given to it here, see the constructor).
            set
            {
                InvokeIfRequired(() =>
                {
                    var model = value as OrionV5CellularAdvancedIrViewModel;
                    // Any value that is not the view model, null included, falls back to the
                    // OrionIRData type so the schema is kept.
                    irDataRefresher.SetDataSource(model != null ? (object)model.OrionIrData : typeof(OrionIRData));
                    refresher.SetDataSource(value);
                });
            }
        }

        public event EventHandler SetTime
        {
            add { Events.AddHandler(setTimeKey, value); }
            remove { Events.RemoveHandler(setTimeKey, value); }
        }

        public event EventHandler SetType
        {
            add { Events.AddHandler(setTypeKey, value); }
            remove { Events.RemoveHandler(setTypeKey, value); }
        }

        private void btnSetDateTime_Click(object sender, EventArgs e) {
            // To avoid the Shell blocking on the IR we must process this
            // call on a separate thread.
            Events.CallThreadedEvent(setTimeKey, sender, e);
        }

        private void OnSetRegisterType(object sender, EventArgs e) {
            // To avoid the Shell blocking on the IR we must process this
            // call on a separate thread.
            Events.CallThreadedEvent(setTypeKey, sender, e);
        }

        /// <summary>
        ///   Gets or sets a value indicating whether or not the buttons are allowed to be 
        ///   used according to the Stealth/Engineering mode operational state.
        /// </summary>
        /// 
        /// <value>
        ///   True when the register type controls are visible.
        /// </value>
        /// 
        /// <remarks>
        ///   This is required to enable the Engineering/Stealth mode switching, otherwise the UI
        ///   shows the user buttons on the opening screen no matter what Engineering/Stealth state the
        ///   application is in.
        /// </remarks>
        public Boolean EngineeringMode {
            // True only when all three controls are visible; one hidden control makes it false.
            get { return btnSetRegisterType.Visible && rboEncoder.Visible
                    && rboRtr.Visible; }
            // The chained assignment gives all three controls the same visibility.
            set { btnSetRegisterType.Visible = rboEncoder.Visible
                    = rboRtr.Visible = value;  } 
        }

        #region Component Designer generated code

        protected override void Dispose(Boolean disposing) {
            // The components container holds both BindingSources, so they are disposed here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrionV5CellularAdvancedIrView));
            this.btnSetDateTime = new System.Windows.Forms.Button();
            this.bsIrData = new System.Windows.Forms.BindingSource(this.components);
            this.btnSetRegisterType = new System.Windows.Forms.Button();
            this.rboEncoder = new System.Windows.Forms.RadioButton();
            this.rboRtr = new System.Windows.Forms.RadioButton();
            this.lblDateTime_value = new System.Windows.Forms.Label();
            this.lblDateTime = new System.Windows.Forms.Label();
            this.gbV5 = new System.Windows.Forms.GroupBox();
            this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bsIrData)).BeginInit();
            this.gbV5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSetDateTime
            // 
            this.btnSetDateTime.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsIrData, "ActionsEnabled", true));
            this.btnSetDateTime.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnSetDateTime, "btnSetDateTime");
            this.btnSetDateTime.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSetDateTime.Name = "btnSetDateTime";
            this.btnSetDateTime.UseVisualStyleBackColor = true;
            this.btnSetDateTime.Click += new System.EventHandler(this.btnSetDateTime_Click);
            // 
            // bsIrData
            // 
            this.bsIrData.DataMember = "OrionIrData";
            this.bsIrData.DataSource = this.bsDataContext;
            // 
            // btnSetRegisterType
            // 
            this.btnSetRegisterType.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsIrData, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.btnSetRegisterType.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnSetRegisterType, "btnSetRegisterType");
            this.btnSetRegisterType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSetRegisterType.Name = "btnSetRegisterType";
            this.btnSetRegisterType.UseVisualStyleBackColor = true;
            this.btnSetRegisterType.Click += new System.EventHandler(this.OnSetRegisterType);
            // 
            // rboEncoder
            // 
            this.rboEncoder.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "IsEncoder", true));
            this.rboEncoder.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsIrData, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.rboEncoder, "rboEncoder");
            this.rboEncoder.ForeColor = System.Drawing.Color.Black;
            this.rboEncoder.Name = "rboEncoder";
            // 
            // rboRtr
            // 
            this.rboRtr.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "IsPulse", true));
            this.rboRtr.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsIrData, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            resources.ApplyResources(this.rboRtr, "rboRtr");
            this.rboRtr.ForeColor = System.Drawing.Color.Black;
            this.rboRtr.Name = "rboRtr";
            // 
            // lblDateTime_value
            // 
            this.lblDateTime_value.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "EndpointDateTime", true));
            resources.ApplyResources(this.lblDateTime_value, "lblDateTime_value");
            this.lblDateTime_value.ForeColor = System.Drawing.Color.Black;
            this.lblDateTime_value.Name = "lblDateTime_value";
            // 
            // lblDateTime
            // 
            resources.ApplyResources(this.lblDateTime, "lblDateTime");
            this.lblDateTime.ForeColor = System.Drawing.Color.Black;
            this.lblDateTime.Name = "lblDateTime";
            // 
            // gbV5
            // 
            this.gbV5.Controls.Add(this.lblDateTime_value);
            this.gbV5.Controls.Add(this.rboRtr);
            this.gbV5.Controls.Add(this.lblDateTime);
            this.gbV5.Controls.Add(this.rboEncoder);
            this.gbV5.Controls.Add(this.btnSetRegisterType);
            this.gbV5.Controls.Add(this.btnSetDateTime);
            this.gbV5.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "SectionText", true));
            resources.ApplyResources(this.gbV5, "gbV5");
            this.gbV5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(109)))), ((int)(((byte)(202)))));
            this.gbV5.Name = "gbV5";
            this.gbV5.TabStop = false;
            // 
            // bsDataContext
            // 
            this.bsDataContext.DataSource = typeof(CalvaVo.FieldSoftware.OrionEndpointUtility.Model.OrionV5CellularAdvancedIrViewModel);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.gbV5);
            this.Name = "OrionV5CellularAdvancedIrView";
            ((System.ComponentModel.ISupportInitialize)(this.bsIrData)).EndInit();
            this.gbV5.ResumeLayout(false);
            this.gbV5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Refreshes bsDataContext; irDataRefresher does the same for bsIrData.
        /// </summary>
        private BindingRefresher refresher;
        private BindingRefresher irDataRefresher;

        private BindingSource bsDataContext;
        private Button btnSetDateTime;
        private Button btnSetRegisterType;
        private RadioButton rboEncoder;
        private RadioButton rboRtr;
        private Label lblDateTime_value;
        private Label lblDateTime;
        private GroupBox gbV5;
        private BindingSource bsIrData;

        #endregion
    }
}
