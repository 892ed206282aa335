/*
 * Shows a modal Windows Forms dialog that tracks five steps (encoder check, modem start, network
 * registration, sending data, refreshing data) with a status icon beside each label. A view model
 * assigned through DataContext is handed to a BindingRefresher over bsDataContext. Form-level
 * bindings then push the view model's step states into the StartupTaskState properties. Those
 * properties keep each step's state as a resource key in its PictureBox's Tag and load the
 * matching image. Cancel closes the dialog with a Cancel result, while Retry forwards clicks to
 * handlers of the Retry event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.View;
using IContainer = System.ComponentModel.IContainer;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    public class NetworkTestDialog : BaseForm, INetworkTestDialog
    {
        private IContainer components;
        private Button btnRetry;
        private Button btnCancel;
        private BindingSource bsDataContext;
        private Label lbEncoderConnectivity;
        private Label label2;
        private Label label3;
        private PictureBox pbEncoderConnectivity;
        private PictureBox pbStartingModem;
        private PictureBox pbSendingData;
        private Label label1;
        private PictureBox pbRefreshingData;
        private Label lblInstructions;
        private PictureBox pbRegsitering;
        private Label label4;

        /// <summary>
        /// Key under which Retry handlers are kept in Events; the event accessors and OnRetryClick
        /// must use this same key or clicks reach no handler.
        /// </summary>
        private string RetryKey = "Retry.NetworkTestInput";
        private BindingRefresher refresher;

        public NetworkTestDialog()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because bsDataContext only exists after it runs.
            refresher = new BindingRefresher(this, bsDataContext);

            // Called during ctor.  Automated layout during design mode causes de-serialization to 
            // generate default/null values for the controls.  Ugh.
            DataBindings.Add(new Binding("CheckingEncoder", bsDataContext, "CheckingEncoder", true, DataSourceUpdateMode.Never));
            DataBindings.Add(new Binding("StartingModem", bsDataContext, "StartingModem", true, DataSourceUpdateMode.Never));
            DataBindings.Add(new Binding("Registering", bsDataContext, "Registering", true, DataSourceUpdateMode.Never));
            DataBindings.Add(new Binding("SendingData", bsDataContext, "SendingData", true, DataSourceUpdateMode.Never));
            // Only this binding may write the form's value back to the view model; every other
            // binding here uses Never and flows from the source only.
            DataBindings.Add(new Binding("RetryVisible", bsDataContext, "RetryVisible", true, DataSourceUpdateMode.OnPropertyChanged));
            DataBindings.Add(new Binding("EncoderVisible", bsDataContext, "EncoderVisible", true, DataSourceUpdateMode.Never));
            DataBindings.Add(new Binding("RefreshingData", bsDataContext, "RefreshingData", true, DataSourceUpdateMode.Never));
        }

        #region Designer

        /// <summary>
        /// bsDataContext was created with components as its container, so disposing components also
        /// releases the binding source.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NetworkTestDialog));
            btnRetry = new Button();
            btnCancel = new Button();
            bsDataContext = new BindingSource(components);
            lbEncoderConnectivity = new Label();
            label2 = new Label();
            label3 = new Label();
            pbEncoderConnectivity = new PictureBox();
            pbStartingModem = new PictureBox();
            pbSendingData = new PictureBox();
            pbRefreshingData = new PictureBox();
            label1 = new Label();
            lblInstructions = new Label();
            pbRegsitering = new PictureBox();
            label4 = new Label();
            ((ISupportInitialize)bsDataContext).BeginInit();
            ((ISupportInitialize)pbEncoderConnectivity).BeginInit();
            ((ISupportInitialize)pbStartingModem).BeginInit();
            ((ISupportInitialize)pbSendingData).BeginInit();
            ((ISupportInitialize)pbRefreshingData).BeginInit();
            ((ISupportInitialize)pbRegsitering).BeginInit();
            SuspendLayout();
            // 
            // btnRetry
            // 
            btnRetry.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRetry.Font = new Font("Microsoft Sans Serif", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnRetry.Location = new Point(193, 273);
            btnRetry.Margin = new Padding(2);
            btnRetry.Name = "btnRetry";
            btnRetry.Size = new Size(70, 54);
            btnRetry.TabIndex = 1;
            btnRetry.Text = "Retry";
            btnRetry.UseVisualStyleBackColor = true;
            btnRetry.Visible = false;
            btnRetry.Click += new EventHandler(OnRetryClick);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DataBindings.Add(new Binding("Text", bsDataContext, "CancelText", true, DataSourceUpdateMode.OnPropertyChanged));
            btnCancel.Font = new Font("Microsoft Sans Serif", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnCancel.Location = new Point(267, 273);
            btnCancel.Margin = new Padding(2);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(70, 54);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(OnCancelClick);
            // 
            // bsDataContext
            // 
            bsDataContext.DataSource = typeof(NetworkTestInputViewModel);
            // 
            // lbEncoderConnectivity
            // 
            lbEncoderConnectivity.Font = new Font("Microsoft Sans Serif", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lbEncoderConnectivity.Location = new Point(71, 61);
            lbEncoderConnectivity.Margin = new Padding(2, 0, 2, 0);
            lbEncoderConnectivity.Name = "lbEncoderConnectivity";
            lbEncoderConnectivity.Size = new Size(266, 26);
            lbEncoderConnectivity.TabIndex = 3;
            lbEncoderConnectivity.Text = "Confirming Encoder Connectivity";
            lbEncoderConnectivity.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            label2.Font = new Font("Microsoft Sans Serif", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.Location = new Point(71, 107);
            label2.Margin = new Padding(2, 0, 2, 0);
            label2.Name = "label2";
            label2.Size = new Size(266, 26);
            label2.TabIndex = 4;
            label2.Text = "Starting Modem";
            label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            label3.Font = new Font("Microsoft Sans Serif", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label3.Location = new Point(71, 199);
            label3.Margin = new Padding(2, 0, 2, 0);
            label3.Name = "label3";
            label3.Size = new Size(266, 26);
            label3.TabIndex = 5;
            label3.Text = "Sending Data";
            label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pbEncoderConnectivity
            // 
            pbEncoderConnectivity.Location = new Point(11, 61);
            pbEncoderConnectivity.Margin = new Padding(2);
            pbEncoderConnectivity.MaximumSize = new Size(25, 26);
            pbEncoderConnectivity.MinimumSize = new Size(25, 26);
            pbEncoderConnectivity.Name = "pbEncoderConnectivity";
            pbEncoderConnectivity.Size = new Size(25, 26);
            pbEncoderConnectivity.SizeMode = PictureBoxSizeMode.StretchImage;
            pbEncoderConnectivity.TabIndex = 6;
            pbEncoderConnectivity.TabStop = false;
            // 
            // pbStartingModem
            // 
            pbStartingModem.Location = new Point(11, 107);
            pbStartingModem.Margin = new Padding(2);
            pbStartingModem.MaximumSize = new Size(25, 26);
            pbStartingModem.MinimumSize = new Size(25, 26);
            pbStartingModem.Name = "pbStartingModem";
            pbStartingModem.Size = new Size(25, 26);
            pbStartingModem.SizeMode = PictureBoxSizeMode.StretchImage;
            pbStartingModem.TabIndex = 7;
            pbStartingModem.TabStop = false;
            // 
            // pbSendingData
            // 
            pbSendingData.Location = new Point(11, 199);
            pbSendingData.Margin = new Padding(2);
            pbSendingData.MaximumSize = new Size(25, 26);
            pbSendingData.MinimumSize = new Size(25, 26);
            pbSendingData.Name = "pbSendingData";
            pbSendingData.Size = new Size(25, 26);
            pbSendingData.SizeMode = PictureBoxSizeMode.StretchImage;
            pbSendingData.TabIndex = 8;
            pbSendingData.TabStop = false;
            // 
            // pbRefreshingData
            // 
            pbRefreshingData.Location = new Point(11, 245);
            pbRefreshingData.Margin = new Padding(2);
            pbRefreshingData.MaximumSize = new Size(25, 26);
            pbRefreshingData.MinimumSize = new Size(25, 26);
            pbRefreshingData.Name = "pbRefreshingData";
            pbRefreshingData.Size = new Size(25, 26);
            pbRefreshingData.SizeMode = PictureBoxSizeMode.StretchImage;
            pbRefreshingData.TabIndex = 10;
            pbRefreshingData.TabStop = false;
            // 
            // label1
            // 
            label1.Font = new Font("Microsoft Sans Serif", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(71, 245);
            label1.Margin = new Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new Size(266, 26);
            label1.TabIndex = 9;
            label1.Text = "Refreshing Data";
            label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblInstructions
            // 
            lblInstructions.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblInstructions.Location = new Point(12, 9);
            lblInstructions.Name = "lblInstructions";
            lblInstructions.Size = new Size(325, 50);
            lblInstructions.TabIndex = 11;
            lblInstructions.Text = "IR head must remain in alignment with endpoint LED during this process.";
            lblInstructions.TextAlign = ContentAlignment.TopCenter;
            // 
            // pbRegsitering
            // 
            pbRegsitering.Location = new Point(11, 153);
            pbRegsitering.Margin = new Padding(2);
            pbRegsitering.MaximumSize = new Size(25, 26);
            pbRegsitering.MinimumSize = new Size(25, 26);
            pbRegsitering.Name = "pbRegsitering";
            pbRegsitering.Size = new Size(25, 26);
            pbRegsitering.SizeMode = PictureBoxSizeMode.StretchImage;
            pbRegsitering.TabIndex = 13;
            pbRegsitering.TabStop = false;
            // 
            // label4
            // 
            label4.Font = new Font("Microsoft Sans Serif", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label4.Location = new Point(71, 153);
            label4.Margin = new Padding(2, 0, 2, 0);
            label4.Name = "label4";
            label4.Size = new Size(266, 26);
            label4.TabIndex = 12;
            label4.Text = "Registering on the Network";
            label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // NetworkTestDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(348, 338);
            Controls.Add(pbRegsitering);
            Controls.Add(label4);
            Controls.Add(lblInstructions);
            Controls.Add(pbRefreshingData);
            Controls.Add(label1);
            Controls.Add(pbSendingData);
            Controls.Add(pbStartingModem);
            Controls.Add(pbEncoderConnectivity);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(lbEncoderConnectivity);
            Controls.Add(btnCancel);
            Controls.Add(btnRetry);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NetworkTestDialog";
            StartPosition = FormStartPosition.CenterParent;
            Text = "ORION Cellular LTE Activation";
            TopMost = true;
            ((ISupportInitialize)bsDataContext).EndInit();
            ((ISupportInitialize)pbEncoderConnectivity).EndInit();
            ((ISupportInitialize)pbStartingModem).EndInit();
            ((ISupportInitialize)pbSendingData).EndInit();
            ((ISupportInitialize)pbRefreshingData).EndInit();
            ((ISupportInitialize)pbRegsitering).EndInit();
            ResumeLayout(false);
        }

        #endregion

        #region IView Implementation

        object INetworkTestDialog.DataContext
        {
            // Write-only: the view model goes to the refresher, which rebinds bsDataContext and so
            // updates every binding set up in the constructor.
            set { refresher.SetDataSource(value); }
        }

        /// <summary>
        /// Shows the dialog modally over the parent view (a form or a control on one).
        /// </summary>
        public void Display(IView parent)
        {
            var control = parent as Control;
            // A parent that is not a Control, or a control not placed on a form, gives a null
            // owner.
            ShowDialog(control != null ? control.FindForm() : null);
        }

        #endregion

        #region INetworkTestDialog properties

        public bool RetryVisible
        {
            get { return btnRetry.Visible; }
            set { btnRetry.Visible = value; }
        }

        public bool EncoderVisible
        {
            get { return pbEncoderConnectivity.Visible; }
            // The setter hides the icon and the label together, but the getter reads only the
            // icon.
            set { pbEncoderConnectivity.Visible = lbEncoderConnectivity.Visible = value; }
        }

        #endregion

        #region INetworkTestDialog Events

        private void OnCancelClick(object sender, EventArgs e)
        {
            // On a modal form, setting DialogResult closes it and makes ShowDialog return Cancel.
            DialogResult = DialogResult.Cancel;
        }

        private void OnRetryClick(object sender, EventArgs e)
        {
            // Passes the button as sender to whatever handlers are stored under RetryKey.
            Events.CallThreadedEvent(RetryKey, sender, e);
        }

        #endregion

        #region INetworkTestDialog Events

        public event EventHandler Retry
        {
            add { Events.AddHandler(RetryKey, value);  }
            remove { Events.RemoveHandler(RetryKey, value); }
        }

        #endregion

        #region INetworkTestDialog ViewModel Operations

        public StartupTaskState CheckingEncoder
        {
            get { return GetTaskState(pbEncoderConnectivity); }
            set { SetTaskState(value, pbEncoderConnectivity); }
        }

        public StartupTaskState StartingModem
        {
            get { return GetTaskState(pbStartingModem); }
            set { SetTaskState(value, pbStartingModem); }
        }

        public StartupTaskState Registering
        {
            get { return GetTaskState(pbRegsitering); }
            set { SetTaskState(value, pbRegsitering); }
        }

        public StartupTaskState SendingData
        {
            get { return GetTaskState(pbSendingData); }
            set { SetTaskState(value, pbSendingData); }
        }

        public StartupTaskState RefreshingData
        {
            get { return GetTaskState(pbRefreshingData); }
            set { SetTaskState(value, pbRefreshingData); }
        }

        /// <summary>
        /// Recovers the state from the Tag string rather than the image. A null Tag or any unknown
        /// string maps to Pending; for example, Tag "GenericError" gives Failure.
        /// </summary>
        private StartupTaskState GetTaskState(PictureBox pb)
        {
            switch (pb.Tag as String)
            {
                case "Hourglass":
                    return StartupTaskState.Active;
                case "GenericError":
                    return StartupTaskState.Failure;
                case "GreenCheck":
                    return StartupTaskState.Complete;
                default:
                    return StartupTaskState.Pending;
            }
        }

        private void SetTaskState(StartupTaskState state, PictureBox pb)
        {
            // Comparing first means repeated pushes of the same state from the bindings do not
            // reload the image resource.
            if (state != GetTaskState(pb))
            {
                switch (state)
                {
                    case StartupTaskState.Pending:
                        pb.Tag = null;
                        pb.Image = null;
                        break;
                    case StartupTaskState.Active:
                        AssignImage("Hourglass", pb);
                        break;
                    case StartupTaskState.Failure:
                        AssignImage("GenericError", pb);
                        break;
                    case StartupTaskState.Complete:
                        AssignImage("GreenCheck", pb);
                        break;
                    // An undefined enum value clears the image but leaves Tag as it was, so
                    // GetTaskState still reports the earlier state.
                    default:
                        pb.Image = null;
                        break;
                }
            }
        }

        private void AssignImage(String resource, PictureBox pb)
        {
            pb.Tag = resource;
            // The Tag is set even if the lookup fails. A missing or non-image resource gives null,
            // so the box shows blank while GetTaskState still reports the new state.
            pb.Image = Resources.ResourceManager.GetObject(resource) as Image;
        }

        private void SetDialogResultOk()
        {
            DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
