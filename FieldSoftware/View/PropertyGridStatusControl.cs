namespace CalvaVo.FieldSoftware.View
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// A plain status panel: the DataContext's properties in a read-only grid that follows its
    /// changes, and a row of buttons that raise the panel's events.
    /// </summary>
    public class PropertyGridStatusControl : BaseUserControl
    {
        private readonly PropertyGrid grid = new PropertyGrid();
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel();
        private INotifyPropertyChanged observed;

        public PropertyGridStatusControl()
        {
            grid.Dock = DockStyle.Fill;
            grid.ToolbarVisible = false;
            grid.HelpVisible = false;
            grid.Enabled = true;
            buttons.Dock = DockStyle.Bottom;
            buttons.AutoSize = true;
            // The grid is added before the buttons. WinForms docks the last-added control first,
            // so the bottom strip is reserved before the grid fills the rest.
            Controls.Add(grid);
            Controls.Add(buttons);
        }

        public object DataContext
        {
            set
            {
                InvokeIfRequired(() =>
                {
                    // The previous object is unhooked first, so it no longer refreshes this grid
                    // or keeps a reference to it.
                    if (observed != null)
                    {
                        observed.PropertyChanged -= OnDataContextChanged;
                    }
                    // A value without INotifyPropertyChanged is still shown but never refreshed. A
                    // null value empties the grid.
                    observed = value as INotifyPropertyChanged;
                    if (observed != null)
                    {
                        observed.PropertyChanged += OnDataContextChanged;
                    }
                    grid.SelectedObject = value;
                });
            }
        }

        private void OnDataContextChanged(object sender, PropertyChangedEventArgs e)
        {
            // PropertyChanged may be raised on any thread, so the refresh is marshalled to the
            // control's thread.
            InvokeIfRequired(() => grid.Refresh());
        }

        /// <summary>
        /// Adds a button that raises the event stored under <paramref name="eventKey"/>.
        /// </summary>
        protected void AddButton(string text, object eventKey)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (sender, e) => Events.CallEvent(eventKey, this, EventArgs.Empty);
            buttons.Controls.Add(button);
        }

        protected override void Dispose(bool disposing)
        {
            // The handler is removed so the data object does not keep reaching a disposed control.
            if (disposing && observed != null)
            {
                observed.PropertyChanged -= OnDataContextChanged;
                observed = null;
            }
            base.Dispose(disposing);
        }
    }
}
