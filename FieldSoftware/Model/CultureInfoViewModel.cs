/*
 * Wraps a CultureInfo for display as its English name followed by its culture name, such as
 * "English (United States) (en-US)".
 */
using System.Globalization;

namespace CalvaVo.FieldSoftware.Model
{
    public class CultureInfoViewModel
    {
        public CultureInfoViewModel(CultureInfo value)
        {
            this.Value = value;
        }

        public CultureInfo Value { get; set; }

        public override string ToString() { return string.Format("{0} ({1})", this.Value.EnglishName, this.Value); }
    }
}
