/*
 * Provides a user-control base that docks itself into a parent's control list, binds its key
 * handlers to that parent and relocalizes itself when the culture changes. Add inserts the control
 * on the UI thread, then attaches the handler of this control and of each nested BaseUserControl
 * to this control's Parent. Remove detaches them all before the control is taken out.
 * ChangeCulture does nothing when the same CultureInfo instance was applied last; otherwise it
 * reapplies resources recursively and resets DPI scaling. Attach lets a child view add itself into
 * this control's Controls, so views can nest.
 */
namespace CalvaVo.FieldSoftware.View
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;

    public class BaseUserControl : UserControl, IChildView, IParentView, ISynchronizer
    {
        public BaseUserControl()
        {
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            // Created in the constructor, so handlers can be registered with AddKeyHandler before
            // the control is added anywhere.
            this.KeyHandler = new FormKeyHandler();
        }

        public FormKeyHandler KeyHandler { get; set; }

        /// <summary>
        /// Walks this control's whole subtree and attaches every BaseUserControl's handler to this
        /// control's Parent. Nested controls therefore bind to the same host, not to their own
        /// immediate parents.
        /// </summary>
        private void AttachKeyHandlers(Control control)
        {
            BaseUserControl baseControl = control as BaseUserControl;

            if (baseControl != null)
            {
                baseControl.KeyHandler.Attach(this.Parent);
            }

            foreach (Control controlChild in control.Controls)
            {
                this.AttachKeyHandlers(controlChild);
            }
        }

        /// <summary>
        /// Covers the same subtree as AttachKeyHandlers and skips controls whose KeyHandler has
        /// been set to null.
        /// </summary>
        private void DetachKeyHandlers(Control control)
        {
            BaseUserControl baseControl = control as BaseUserControl;

            if (baseControl != null && baseControl.KeyHandler != null)
            {
                baseControl.KeyHandler.Detach();
            }

            foreach (Control controlChild in control.Controls)
            {
                this.DetachKeyHandlers(controlChild);
            }
        }

        /// <summary>
        /// Culture applied most recently by ChangeCulture. It starts null, so the first call with a
        /// non-null culture always applies resources.
        /// </summary>
        private CultureInfo language = null;

        protected virtual void ChangeComponentsCulture(ComponentResourceManager resources, CultureInfo culture)
        {
        }

        protected virtual void ChangeControlCulture(ComponentResourceManager resources, CultureInfo culture, Control control)
        {
            resources.ApplyResources(control, control.Name, culture);

            foreach (Control childControl in control.Controls)
            {
                this.ChangeControlCulture(resources, culture, childControl);
            }
        }

        public void InvokeIfRequired(Action act)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Delegate)act);
            }
            else
            {
                act();
            }
        }
        protected void ScaleControls()
        {
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
        }

        /// <summary>
        /// All of this runs on the UI thread in order: docking fills the parent, adding makes
        /// Parent non-null, and only then can AttachKeyHandlers use Parent.
        /// </summary>
        public virtual void Add(IList controls)
        {
            this.InvokeIfRequired(() =>
            {
                this.Dock = DockStyle.Fill;
                controls.Add(this);
                this.AttachKeyHandlers(this);
            });            
        }

        public virtual void Remove()
        {
            // Runs on the calling thread while Parent is still set. The removal below may be
            // queued through BeginInvoke and happen later.
            this.DetachKeyHandlers(this);

            this.InvokeIfRequired(() =>
            {
                // Parent is null if the control was never added or has already been removed.
                if (this.Parent != null)
                {
                    this.Parent.Controls.Remove(this);
                }
            });
        }

        public virtual void Attach(IChildView child)
        {
            child.Add(this.Controls);
        }

        void ISynchronizer.Invoke(Action action)
        {
            this.InvokeIfRequired(action);
        }

        public void AddKeyHandler(KeyHandlerType type, Action action, params char[] keysPressed)
        {
            // Omitting keyCount passes -1.
            this.AddKeyHandler(type, action, -1, keysPressed);
        }

        public void AddKeyHandler(KeyHandlerType type, Action action, int keyCount, params char[] keysPressed)
        {
            // The wrapper always returns true after running action.
            this.KeyHandler.AddHandler(type, () =>
            {
                action();

                return true;
            }, keyCount, keysPressed);
        }

        public void AddKeyHandler(KeyHandlerType type, Func<bool> action, params char[] keysPressed)
        {
            this.AddKeyHandler(type, action, -1, keysPressed);
        }

        public void AddKeyHandler(KeyHandlerType type, Func<bool> action, int keyCount, params char[] keysPressed)
        {
            this.KeyHandler.AddHandler(type, action, keyCount, keysPressed);
        }

        public virtual void ChangeCulture(CultureInfo culture)
        {
            // The comparison is by reference, so an equal but distinct CultureInfo instance still
            // causes reapplication. language is updated at once, even though the work itself may
            // run later through BeginInvoke.
            if (this.language != culture)
            {
                this.language = culture;

                this.InvokeIfRequired(() =>
                {
                    this.SuspendDrawing();

                    // Built from the runtime type, so a derived control reads its own resource
                    // set.
                    ComponentResourceManager resources = new ComponentResourceManager(this.GetType());

                    this.ChangeControlCulture(resources, culture, this);
                    this.ChangeComponentsCulture(resources, culture);

                    this.ScaleControls();

                    this.ResumeDrawing();
                });
            }
        }

        protected override void Dispose(bool disposing)
        {
            // KeyHandler is a settable property, so it is checked for null before detaching.
            if (this.KeyHandler != null)
            {
                this.KeyHandler.Detach();
            }

            base.Dispose(disposing);
        }
    }
}
