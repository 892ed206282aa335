/*
 * Message object carrying a CultureInfo that is fixed when the message is constructed.
 */
using System.Globalization;

namespace CalvaVo.FieldSoftware.Messages
{
    public class CultureChanged
    {
        public CultureChanged(CultureInfo culture)
        {
            this.Culture = culture;
        }

        public CultureInfo Culture { get; private set; }
    }
}
