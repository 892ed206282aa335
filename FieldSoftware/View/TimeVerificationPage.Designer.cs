namespace CalvaVo.FieldSoftware.View
{
    partial class TimeVerificationPage
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label lblTimeDisplay;
        private System.Windows.Forms.Label lblNotification;
        private System.Windows.Forms.Timer updateTimer;
        private System.Windows.Forms.BindingSource bsDataContext;
        private System.Windows.Forms.Button btnChangeTime;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeVerificationPage));
            this.lblTimeDisplay = new System.Windows.Forms.Label();
            this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
            this.lblNotification = new System.Windows.Forms.Label();
            this.updateTimer = new System.Windows.Forms.Timer();
            this.btnChangeTime = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTimeDisplay
            // 
            resources.ApplyResources(this.lblTimeDisplay, "lblTimeDisplay");
            this.lblTimeDisplay.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "TimeText", true));
            this.lblTimeDisplay.Name = "lblTimeDisplay";
            // 
            // bsDataContext
            // 
            this.bsDataContext.DataSource = typeof(CalvaVo.FieldSoftware.Shell.Model.TimeVerificationViewModel);
            // 
            // lblNotification
            // 
            resources.ApplyResources(this.lblNotification, "lblNotification");
            this.lblNotification.Name = "lblNotification";
            // 
            // btnChangeTime
            // 
            resources.ApplyResources(this.btnChangeTime, "btnChangeTime");
            this.btnChangeTime.Name = "btnChangeTime";
            // 
            // TimeVerificationPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnChangeTime);
            this.Controls.Add(this.lblTimeDisplay);
            this.Controls.Add(this.lblNotification);
            this.Name = "TimeVerificationPage";
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
