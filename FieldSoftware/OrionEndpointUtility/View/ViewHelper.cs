/*
 * Rebinds a ComboBox to new data through a BindingSource while keeping its SelectedValue binding,
 * and supplies two input handlers: one turns empty converted values into null, the other limits
 * typed keys to digits, control keys and the current culture's minus sign and decimal separator.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    public static class ViewHelper
    {
        public static void LoadDataSource(this ComboBox comboBox, BindingSource bindingSource, object dataSource, string displayMember, string valueMember)
        {
            // The SelectedValue binding is detached before the data swap and re-added afterwards,
            // so it is not attached while the items change.
            var b = comboBox.DataBindings["SelectedValue"];
            if (b != null)
            {
                comboBox.DataBindings.Remove(b);
            }
            if (comboBox.DataSource != null)
            {
                comboBox.DataSource = null;
            }
            comboBox.DisplayMember = displayMember;
            comboBox.ValueMember = valueMember;
            if (bindingSource.DataSource != null)
            {
                bindingSource.DataSource = null;
            }
            bindingSource.DataSource = dataSource;
            comboBox.DataSource = bindingSource;
            if (b != null)
            {
                comboBox.DataBindings.Add(b);
            }
        }

        public static void LoadFieldItemDataSource(this ComboBox comboBox, BindingSource bindingSource, object dataSource)
        {
            comboBox.LoadDataSource(bindingSource, dataSource, "DisplayName", "Value");
        }

        public static void AllowNullable(object sender, ConvertEventArgs e)
        {
            // An empty string becomes null, so a cleared field binds as no value.
            if (e.Value.ToString().Length == 0)
            {
                e.Value = null;
            }
        }

        public static void OnlyAllowDigits(object sender, KeyPressEventArgs e)
        {
            // With an en-US culture, '-' and '.' pass, Backspace passes as a control key, and 'a'
            // is marked handled and dropped.
            if (!char.IsControl(e.KeyChar) && !NumberFormatInfo.CurrentInfo.NegativeSign.Equals(e.KeyChar.ToString()) && !NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Equals(e.KeyChar.ToString()))
            {
                e.Handled = !char.IsDigit(e.KeyChar);
            }
        }
    }
}
