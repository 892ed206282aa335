/*
 * A maximized dialog with a title bar, a panel that hosts a child view, and a menu with Program
 * and Close items. Clicking Program raises the Program event through the form's Events list under
 * programEventKey, the same key that the event's add and remove accessors use. Setters that
 * callers may use from other threads go through InvokeIfRequired. Editable adds or removes the
 * Program item, and Close stays last in the menu.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;


namespace CalvaVo.FieldSoftware.View
{
    public class ExtendedStatusForm : BaseForm, IExtendedStatusForm
    {
        /// <summary>
        /// OnProgramClick and the Program accessors must use this same key, or the handlers would
        /// never be reached.
        /// </summary>
        private const string programEventKey = "ExtendedStatusForm.Program";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu;
        private BatteryTitleBar batteryTitleBar;
        private System.Windows.Forms.MenuItem miClose;
        private System.Windows.Forms.Panel pStatusControlContainer;
        private System.Windows.Forms.MenuItem miProgram;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtendedStatusForm));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.miProgram = new System.Windows.Forms.MenuItem();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.batteryTitleBar = new BatteryTitleBar();
            this.pStatusControlContainer = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.miProgram);
            this.mainMenu.MenuItems.Add(this.miClose);
            // 
            // miProgram
            // 
            resources.ApplyResources(this.miProgram, "miProgram");
            this.miProgram.Click += new System.EventHandler(this.OnProgramClick);
            // 
            // miClose
            // 
            resources.ApplyResources(this.miClose, "miClose");
            this.miClose.Click += new System.EventHandler(this.OnCloseClick);
            // 
            // batteryTitleBar
            // 
            this.batteryTitleBar.BackColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.batteryTitleBar, "batteryTitleBar");
            this.batteryTitleBar.ForeColor = System.Drawing.Color.White;
            this.batteryTitleBar.Name = "batteryTitleBar";
            this.batteryTitleBar.TextAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // pStatusControlContainer
            // 
            resources.ApplyResources(this.pStatusControlContainer, "pStatusControlContainer");
            this.pStatusControlContainer.Name = "pStatusControlContainer";
            // 
            // ExtendedStatusForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pStatusControlContainer);
            this.Controls.Add(this.batteryTitleBar);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "ExtendedStatusForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        public ExtendedStatusForm()
        {
            InitializeComponent();
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            this.Close();
        }
        private void OnProgramClick(object sender, EventArgs e)
        {
            // The handlers are looked up by programEventKey, the key the Program event stores them
            // under.
            this.Events.CallThreadedEvent(programEventKey, sender, e);
        }
        public bool ActionsEnabled
        {
            set
            {
                InvokeIfRequired(() =>
                {
                    // Both menu items are enabled or disabled together, so the user cannot close
                    // the form while actions are disabled.
                    miProgram.Enabled = miClose.Enabled = value;
                });
            }
        }

        public bool Editable
        {
            // No separate field holds this value; it is true exactly when miProgram is in the
            // menu.
            get { return mainMenu.MenuItems.Contains(miProgram); }
            set
            {
                // This check stops miProgram from being added twice when Editable is set to true
                // repeatedly.
                if (Editable != value)
                {
                    if (value)
                    {
                        // Close is removed and then re-added after Program to keep Close last. For
                        // example, [Close] becomes [Program, Close].
                        mainMenu.MenuItems.Remove(miClose);
                        mainMenu.MenuItems.Add(miProgram);
                        mainMenu.MenuItems.Add(miClose);
                    }
                    else
                    {
                        mainMenu.MenuItems.Remove(miProgram);
                    }
                }
            }
        }
        public string Title
        {
            set
            {
                InvokeIfRequired(() =>
                {
                    batteryTitleBar.Text = value;
                });
            }
        }

        /// <summary>
        /// The explicit interface version marshals to the UI thread, while OnCloseClick is already
        /// on that thread and calls Close directly.
        /// </summary>
        void IExtendedStatusForm.Close()
        {
            InvokeIfRequired(() =>
            {
                this.Close();
            });
        }

        public void Display()
        {
            // ShowDialog blocks until the form closes, so Display returns only after Close runs.
            ShowDialog();
        }

        public event EventHandler Program
        {
            add { this.Events.AddHandler(programEventKey, value); }
            remove { this.Events.RemoveHandler(programEventKey, value); }
        }

        public override void Attach(IChildView child)
        {
            child.Add(pStatusControlContainer.Controls);
        }

        /// <summary>
        /// Only the two menu items' texts are reapplied for the new culture.
        /// </summary>
        protected override void ChangeComponentsCulture(ComponentResourceManager resources, CultureInfo culture)
        {
            resources.ApplyResources(miClose, "miClose", culture);
            resources.ApplyResources(miProgram, "miProgram", culture);
        }
	}
}
