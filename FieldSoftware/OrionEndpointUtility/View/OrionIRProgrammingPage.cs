/*
 * Hosts the IR programming screen. A BindingSource typed to OrionIRProgramingPageViewModel drives
 * the visibility and enabled state of each part through one-way bindings, and BindingRefresher
 * takes the real view model when DataContext is set. The Read click goes out through the Events
 * list under readEventKey, the same key the Read event stores its subscribers under. Three
 * BaseUserControl hosts are exposed as IParentView so that a caller can place a status panel, the
 * ME advanced functions or the V5 functions into them; the page does not pick those children
 * itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The IR Programming page: a Read button until the first read succeeds, then the details
    /// part and, to its right, the status panel of the endpoint's type.
    /// </summary>
    public class OrionIRProgrammingPage : BaseUserControl, IOrionIRProgrammingPage
    {
        /// <summary>
        /// One key both stores Read subscribers and raises them on click; EventHandlerList matches
        /// keys as objects, so both places must use this same constant.
        /// </summary>
        private const string readEventKey = "OrionIRProgrammingPage.Read";

        private BindingSource bsDataContext;
        private BindingRefresher refresher;
        private Button btnRead;
        private Label lblHint;
        private OrionIRProgrammingDetailsUserControl details;
        private GroupBox grpStatus;
        private BaseUserControl statusHost;
        private BaseUserControl advancedHost;
        private BaseUserControl v5Host;

        public OrionIRProgrammingPage()
        {
            bsDataContext = new BindingSource();
            // Bound to the type rather than an instance, so the bindings below can be built before
            // any view model exists.
            bsDataContext.DataSource = typeof(OrionIRProgramingPageViewModel);
            refresher = new BindingRefresher(this, bsDataContext);

            lblHint = new Label();
            lblHint.Text = "Align the IR head with the endpoint's LED, then press Read.";
            lblHint.Location = new Point(12, 14);
            lblHint.Size = new Size(440, 20);
            // Every binding on this page uses DataSourceUpdateMode.Never: the controls only
            // reflect the view model and write nothing back to it.
            lblHint.DataBindings.Add(new Binding("Visible", bsDataContext, "ReadVisible", true, DataSourceUpdateMode.Never));

            btnRead = new Button();
            btnRead.Name = "btnPageRead";
            btnRead.Text = "Read";
            btnRead.Location = new Point(12, 40);
            btnRead.Size = new Size(120, 32);
            btnRead.UseVisualStyleBackColor = true;
            btnRead.DataBindings.Add(new Binding("Visible", bsDataContext, "ReadVisible", true, DataSourceUpdateMode.Never));
            btnRead.DataBindings.Add(new Binding("Enabled", bsDataContext, "ReadEnabled", true, DataSourceUpdateMode.Never));
            // The handler is looked up by readEventKey at click time, so subscribers added after
            // construction are still reached.
            btnRead.Click += (sender, e) => Events.CallThreadedEvent(readEventKey, this, e);

            details = new OrionIRProgrammingDetailsUserControl();
            details.Location = new Point(8, 8);
            details.Size = new Size(470, 240);
            details.DataBindings.Add(new Binding("Visible", bsDataContext, "ReadingDetailsVisible", true, DataSourceUpdateMode.Never));

            statusHost = new BaseUserControl();
            statusHost.Dock = DockStyle.Fill;
            grpStatus = new GroupBox();
            grpStatus.Text = "Status";
            grpStatus.Location = new Point(490, 8);
            grpStatus.Size = new Size(470, 400);
            // Child controls that set no ForeColor of their own inherit this blue.
            grpStatus.ForeColor = Color.FromArgb(0, 109, 202);
            grpStatus.Controls.Add(statusHost);
            grpStatus.DataBindings.Add(new Binding("Visible", bsDataContext, "ExtendedStatusVisible", true, DataSourceUpdateMode.Never));

            advancedHost = new BaseUserControl();
            // The advanced and V5 hosts both sit at (8, 256) under the details, so
            // AdvancedFunctionsVisible and V5FunctionsVisible decide which one shows; if both were
            // true they would overlap.
            advancedHost.Location = new Point(8, 256);
            advancedHost.Size = new Size(470, 360);
            advancedHost.DataBindings.Add(new Binding("Visible", bsDataContext, "AdvancedFunctionsVisible", true, DataSourceUpdateMode.Never));

            v5Host = new BaseUserControl();
            v5Host.Location = new Point(8, 256);
            v5Host.Size = new Size(470, 120);
            v5Host.DataBindings.Add(new Binding("Visible", bsDataContext, "V5FunctionsVisible", true, DataSourceUpdateMode.Never));

            Controls.Add(lblHint);
            Controls.Add(btnRead);
            Controls.Add(details);
            Controls.Add(grpStatus);
            Controls.Add(advancedHost);
            Controls.Add(v5Host);
        }

        public object DataContext
        {
            set { InvokeIfRequired(() => refresher.SetDataSource(value)); }
        }

        public IOrionIRProgrammingDetailsUserControl Details
        {
            get { return details; }
        }

        /// <summary>
        /// statusHost is docked to fill grpStatus, so whatever the caller places in it is framed by
        /// the Status group and shown or hidden with ExtendedStatusVisible.
        /// </summary>
        public IParentView StatusPanelHost
        {
            get { return statusHost; }
        }

        public IParentView AdvancedFunctionsHost
        {
            get { return advancedHost; }
        }

        public IParentView V5FunctionsHost
        {
            get { return v5Host; }
        }

        public event EventHandler Read
        {
            add { Events.AddHandler(readEventKey, value); }
            remove { Events.RemoveHandler(readEventKey, value); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the binding source is disposed here; the child controls are disposed by
                // base.Dispose as members of Controls.
                bsDataContext.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
