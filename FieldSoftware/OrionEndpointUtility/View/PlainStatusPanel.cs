/*
 * Base panel that subclasses fill from their constructors. AddFlag lays read-only check boxes in
 * two columns, AddValue adds caption-and-value label rows under them, and AddButton adds a button
 * below. Positions are computed from running counters, so flags go before values and buttons.
 * Every binding is one-way from the view model held by bsDataContext, whose instance arrives
 * through DataContext.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Base of the plain status panels: read-only check boxes for the status flags and label
    /// pairs for the values, all bound to the panel's view model through one binding source.
    /// </summary>
    public class PlainStatusPanel : BaseUserControl
    {
        private const int RowHeight = 24;
        private readonly BindingSource bsDataContext;
        private readonly BindingRefresher refresher;
        /// <summary>
        /// flagCount places the next flag; valueTop is the y of the next value row or button, and
        /// stays 0 until a flag is added.
        /// </summary>
        private int flagCount;
        private int valueTop;

        protected PlainStatusPanel(Type modelType)
        {
            bsDataContext = new BindingSource();
            // Binding to the type lets subclasses create bindings before a view model instance
            // exists.
            bsDataContext.DataSource = modelType;
            refresher = new BindingRefresher(this, bsDataContext);
            // Scroll bars appear when the rows run past the panel.
            AutoScroll = true;
            MinimumSize = new Size(440, 200);
        }

        /// <summary>
        /// Set from worker threads too; the binding source changes on the panel's thread.
        /// </summary>
        public object DataContext
        {
            set { InvokeIfRequired(() => refresher.SetDataSource(value)); }
        }

        /// <summary>
        /// A flag in two columns; textProperty binds the caption, visibleProperty whether it shows.
        /// </summary>
        protected void AddFlag(string caption, string property, string textProperty = null, string visibleProperty = null)
        {
            var box = new CheckBox();
            box.Text = caption;
            // The box only shows the flag: clicks don't toggle it and Tab skips it.
            box.AutoCheck = false;
            box.TabStop = false;
            // Even indices go left and odd ones right, two per 24-pixel row: flag 0 at (8, 8),
            // flag 1 at (223, 8), flag 2 at (8, 32).
            box.Location = new Point(8 + (flagCount % 2) * 215, 8 + (flagCount / 2) * RowHeight);
            box.Size = new Size(210, RowHeight - 2);
            box.DataBindings.Add(new Binding("Checked", bsDataContext, property, true, DataSourceUpdateMode.Never));
            if (textProperty != null)
            {
                box.DataBindings.Add(new Binding("Text", bsDataContext, textProperty, true, DataSourceUpdateMode.Never));
            }
            if (visibleProperty != null)
            {
                box.DataBindings.Add(new Binding("Visible", bsDataContext, visibleProperty, true, DataSourceUpdateMode.Never));
            }
            Controls.Add(box);
            flagCount++;
            // Recomputed from the count, so value rows added before a flag would be overlapped.
            // After three flags, (3 + 1) / 2 = 2 rows give 16 + 48 = 64; after eight flags it is
            // 112.
            valueTop = 16 + ((flagCount + 1) / 2) * RowHeight;
        }

        protected void AddValue(string caption, string property)
        {
            var name = new Label();
            name.Text = caption;
            name.Location = new Point(8, valueTop);
            name.Size = new Size(170, RowHeight - 4);
            var value = new Label();
            value.Location = new Point(180, valueTop);
            value.Size = new Size(250, RowHeight - 4);
            value.DataBindings.Add(new Binding("Text", bsDataContext, property, true, DataSourceUpdateMode.Never));
            Controls.Add(name);
            Controls.Add(value);
            valueTop += RowHeight;
        }

        protected Button AddButton(string text, string visibleProperty, EventHandler click)
        {
            var button = new Button();
            button.Text = text;
            // The button sits 4 pixels under the current rows and reserves 36 pixels, so a further
            // button goes below it.
            button.Location = new Point(8, valueTop + 4);
            button.Size = new Size(220, 28);
            button.UseVisualStyleBackColor = true;
            if (visibleProperty != null)
            {
                button.DataBindings.Add(new Binding("Visible", bsDataContext, visibleProperty, true, DataSourceUpdateMode.Never));
            }
            button.Click += click;
            Controls.Add(button);
            valueTop += 36;
            return button;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bsDataContext.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
