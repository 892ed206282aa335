/*
 * Provides a form base that sends key combinations through a FormKeyHandler attached to the form
 * itself, runs work on the UI thread and reapplies localized resources when the culture changes.
 * The constructor registers one Hold handler and then attaches the handler to the form. Dispose
 * detaches it before base disposal. The AddKeyHandler overloads all end in
 * FormKeyHandler.AddHandler, and Action callbacks are wrapped as Func<bool> that return true.
 */
namespace CalvaVo.FieldSoftware.View
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using CalvaVo.FieldSoftware.Native;

    public class BaseForm : GlassForm, IParentView, ISynchronizer
    {
        private FormKeyHandler keyHandler;

        public BaseForm()
        {
            this.keyHandler = new FormKeyHandler();

            // The lambda returns true only when SafeNativeMethods.IsRanger3 holds and torch.exe
            // has been started with TOGGLE; otherwise it returns false. It is registered with
            // keyCount 1 and the key '^'.
            this.keyHandler.AddHandler(KeyHandlerType.Hold, () =>
            {
                if (SafeNativeMethods.IsRanger3())
                {
                    Process.Start("torch.exe", "TOGGLE");

                    return true;
                }

                return false;

            }, 1, '^');

            this.keyHandler.Attach(this);
        }

        /// <summary>
        /// BeginInvoke queues the call, so from another thread this returns before act runs. On the
        /// UI thread, act runs synchronously before returning.
        /// </summary>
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

        protected virtual void ChangeComponentsCulture(ComponentResourceManager resources, CultureInfo culture)
        {
        }

        /// <summary>
        /// Recurses depth-first, looking up each control by its Name in the form type's resource
        /// set, so nested controls use the form's resources, not their own.
        /// </summary>
        protected virtual void ChangeControlCulture(ComponentResourceManager resources, CultureInfo culture, Control control)
        {
            resources.ApplyResources(control, control.Name, culture);

            foreach (Control childControl in control.Controls)
            {
                this.ChangeControlCulture(resources, culture, childControl);
            }
        }
        protected void ScaleControls()
        {
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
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
            // Overloads without keyCount pass -1 to the full overload.
            this.AddKeyHandler(type, action, -1, keysPressed);
        }

        public void AddKeyHandler(KeyHandlerType type, Action action, int keyCount, params char[] keysPressed)
        {
            // Wraps the Action so the handler always reports true after running it.
            this.keyHandler.AddHandler(type, () =>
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
            this.keyHandler.AddHandler(type, action, keyCount, keysPressed);
        }

        public virtual void ChangeCulture(CultureInfo culture)
        {
            this.InvokeIfRequired(() =>
            {
                this.SuspendDrawing();

                // Built from the runtime type, so a derived form reads its own resource set.
                ComponentResourceManager resources = new ComponentResourceManager(this.GetType());

                this.ChangeControlCulture(resources, culture, this);
                this.ChangeComponentsCulture(resources, culture);

                // Restores 96 DPI scaling after the resources are applied, with the same values
                // ScaleControls sets.
                this.AutoScaleDimensions = new SizeF(96F, 96F);
                this.AutoScaleMode = AutoScaleMode.Dpi;

                this.ResumeDrawing();
            });
        }

        protected override void Dispose(bool disposing)
        {
            // Runs whether disposing is true or false, before base disposal.
            this.keyHandler.Detach();

            base.Dispose(disposing);
        }
    }
}
