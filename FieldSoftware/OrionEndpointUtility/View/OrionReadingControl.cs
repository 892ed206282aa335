using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// A meter reading box. RawReading is the endpoint's raw count; RawReadingChanged is raised
    /// only when the user edits it (so a binding writes the edit back, and the page can mark it).
    /// </summary>
    public class OrionReadingControl : BaseUserControl
    {
        private TextBox input;
        private uint? rawReading;
        private bool updating;

        public OrionReadingControl()
        {
            input = new TextBox();
            input.Dock = DockStyle.Fill;
            input.TextAlign = HorizontalAlignment.Right;
            input.Font = new Font(FontFamily.GenericSansSerif, 11F);
            input.TextChanged += OnInputTextChanged;
            input.KeyPress += OnInputKeyPress;
            Controls.Add(input);
            Height = input.PreferredHeight;
            SubCountDigits = 0;
            PressureFactor = 1m;
            ReadDigitsAllowed = 12;
        }

        public event EventHandler RawReadingChanged;

        [DefaultValue(null)]
        public uint? RawReading
        {
            get { return rawReading; }
            set
            {
                rawReading = value;
                updating = true;
                input.Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
                updating = false;
            }
        }

        /// <summary>
        /// Digits of the raw count below the meter's unit; kept for the families that show them.
        /// </summary>
        public int SubCountDigits { get; set; }

        /// <summary>
        /// Gas pressure compensation factor of the reading; kept with the reading.
        /// </summary>
        public decimal PressureFactor { get; set; }

        public int ReadDigitsAllowed
        {
            get { return input.MaxLength; }
            set { input.MaxLength = value; }
        }

        public bool ReadOnly
        {
            get { return input.ReadOnly; }
            set { input.ReadOnly = value; }
        }

        public Color InputBackColor
        {
            get { return input.BackColor; }
            set { input.BackColor = value; }
        }

        private void OnInputKeyPress(object sender, KeyPressEventArgs e)
        {
            // Digits and editing keys only.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void OnInputTextChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }

            uint value;
            rawReading = uint.TryParse(input.Text, NumberStyles.None, CultureInfo.CurrentCulture, out value) ? value : (uint?)null;

            var handler = RawReadingChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
