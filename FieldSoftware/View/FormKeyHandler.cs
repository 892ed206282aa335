namespace CalvaVo.FieldSoftware.View
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Runs registered actions for keys pressed on the control it is attached to. An action that
    /// returns true marks the key as handled.
    /// </summary>
    public class FormKeyHandler
    {
        private readonly List<Handler> handlers = new List<Handler>();
        private Control attached;
        private Keys heldKey;
        private bool holdHandled;

        /// <summary>
        /// Adds a handler; with a keyCount above 0 only that many of the keys are listened for.
        /// KeyPress/KeyPressed compare the typed character, KeyDown/Down/KeyUp/Hold the key code.
        /// </summary>
        public void AddHandler(KeyHandlerType type, Func<bool> action, int keyCount, params char[] keysPressed)
        {
            var keys = keyCount > 0 ? keysPressed.Take(keyCount).ToArray() : keysPressed;
            handlers.Add(new Handler { Type = type, Action = action, Keys = keys });
        }

        public void Attach(Control control)
        {
            Detach();
            if (control == null)
            {
                return;
            }

            attached = control;
            attached.KeyDown += OnKeyDown;
            attached.KeyUp += OnKeyUp;
            attached.KeyPress += OnKeyPress;
        }

        public void Detach()
        {
            if (attached != null)
            {
                attached.KeyDown -= OnKeyDown;
                attached.KeyUp -= OnKeyUp;
                attached.KeyPress -= OnKeyPress;
                attached = null;
            }
        }

        private bool Run(KeyHandlerType type, char key)
        {
            var handled = false;
            foreach (var handler in handlers.Where(item => item.Type == type && item.Keys.Contains(key)).ToList())
            {
                handled |= handler.Action();
            }
            return handled;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            var key = (char)e.KeyCode;
            if (heldKey == e.KeyCode)
            {
                // A repeated key down is a held key; its hold handlers run once per hold.
                if (!holdHandled)
                {
                    holdHandled = Run(KeyHandlerType.Hold, key);
                }
                e.Handled |= holdHandled;
            }
            heldKey = e.KeyCode;
            e.Handled |= Run(KeyHandlerType.KeyDown, key);
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            heldKey = Keys.None;
            holdHandled = false;
            e.Handled |= Run(KeyHandlerType.KeyUp, (char)e.KeyCode);
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled |= Run(KeyHandlerType.KeyPress, e.KeyChar);
        }

        private class Handler
        {
            public KeyHandlerType Type;
            public Func<bool> Action;
            public char[] Keys;
        }
    }
}
