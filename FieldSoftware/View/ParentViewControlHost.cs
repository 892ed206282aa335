namespace CalvaVo.FieldSoftware.View
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Lets any control (a tab page, a panel) act as the parent view of a child view. The optional
    /// callback runs after each child is attached.
    /// </summary>
    public class ParentViewControlHost : IParentView
    {
        private Control control;
        private readonly Action attached;
        private readonly FormKeyHandler keyHandler = new FormKeyHandler();

        public ParentViewControlHost(Control control)
            : this(control, null)
        {
        }

        public ParentViewControlHost(Control control, Action attached)
        {
            this.control = control;
            this.attached = attached;
            keyHandler.Attach(control);
        }

        public void Attach(IChildView child)
        {
            child.Add(control.Controls);

            if (attached != null)
            {
                attached();
            }
        }

        public void Invoke(Action action)
        {
            if (control.InvokeRequired)
            {
                control.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        public void AddKeyHandler(KeyHandlerType type, Func<bool> action, int keyCount, params char[] keysPressed)
        {
            keyHandler.AddHandler(type, action, keyCount, keysPressed);
        }

        public void AddKeyHandler(KeyHandlerType type, Func<bool> action, params char[] keysPressed)
        {
            AddKeyHandler(type, action, -1, keysPressed);
        }

        public void AddKeyHandler(KeyHandlerType type, Action action, int keyCount, params char[] keysPressed)
        {
            AddKeyHandler(type, () => { action(); return true; }, keyCount, keysPressed);
        }

        public void AddKeyHandler(KeyHandlerType type, Action action, params char[] keysPressed)
        {
            AddKeyHandler(type, action, -1, keysPressed);
        }

        public void ChangeCulture(CultureInfo culture)
        {
        }

        /// <summary>
        /// Releases the key handlers; the hosted control belongs to its own parent and stays.
        /// </summary>
        public void Dispose()
        {
            keyHandler.Detach();
            control = null;
        }
    }
}
