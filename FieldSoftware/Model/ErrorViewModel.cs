/*
 * Draws one Error as an owner-drawn menu list entry, with an icon picked by the error's type and
 * its message wrapped beside it. ComputeItemHeight scales the icon and padding sizes to the device
 * DPI, measures the wrapped message and stores the results in fields. Render reads those stored
 * fields, so it relies on ComputeItemHeight having run first on a Graphics with the same DPI. Two
 * view models count as equal when they wrap the same Error instance.
 */
using System;
using System.Drawing;
using System.Linq;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Native;

namespace CalvaVo.FieldSoftware.Model
{
    public class ErrorViewModel : IMenuItemRenderer, IEquatable<ErrorViewModel>
    {

        /// <summary>
        /// These hold device pixels written by ComputeItemHeight and read by Render, so Render
        /// draws with the sizes from the latest height computation.
        /// </summary>
        int scalledPadding;
        int scalledIconWidth;
        int scalledIconHeight;

        int scalledMessageHeight;

        int totalHeight;

        public ErrorViewModel(Error error)
        {
            this.Error = error;
            // Icon size and padding are given in 96-DPI pixels and are scaled to the device by
            // ComputeItemHeight.
            MessageFont = new Font("Tahoma", 8, FontStyle.Regular);
            IconSize = new Size(15, 15);
            this.Padding = 5;
        }

        public Error Error
        {
            get;
            set;
        }

        public Font MessageFont
        {
            get;
            set;
        }

        public Size IconSize
        {
            get;
            set;
        }

        public int Padding
        {
            get;
            set;
        }

        /// <summary>
        /// At 96 DPI Scale changes nothing, so with a client width of 240 and a message measuring
        /// 400 by 13, the text area is 240 - 25 - (15 + 15) = 200 wide, giving ceil(400 / 200) = 2
        /// lines and a message height of 26.
        /// </summary>
        public int ComputeItemHeight(Graphics g, Size clientSize, object item)
        {

            scalledIconHeight = g.Scale(this.IconSize.Height);
            scalledIconWidth = g.Scale(this.IconSize.Width);
            scalledPadding = g.Scale(this.Padding);

            SizeF messageSize = g.MeasureString(this.Error.Message, MessageFont);

            // Subtract the padding, icon size and the scroll bars width
            scalledMessageHeight =
                (int)(Math.Ceiling(messageSize.Width / (clientSize.Width - g.Scale(25) - (scalledPadding * 3 + scalledIconWidth))) * messageSize.Height);

            // Continuing the example, the height is 5 * 2 + max(15, 5 + 26) = 41: two paddings
            // around the taller of the icon and the padded text.
            return totalHeight =
                scalledPadding * 2 + Math.Max(scalledIconHeight, scalledPadding + scalledMessageHeight);
        }

        public void Render(Graphics graphics, Cache<string, IDisposable> components, object item, bool isSelected, int width, int verticalOffSet)
        {
            // Render the icon
            graphics.DrawAlphaImage(components, Error.Type.ToString() + ".png", scalledPadding, verticalOffSet + scalledPadding, scalledIconWidth, scalledIconHeight);

            // Render the title and text
            Brush textBrush = components.Get<SolidBrush, IDisposable>("TextBrush", () => new SolidBrush(SystemColors.ControlLight.ComputeTextColor()));

            // The text starts after the icon and two paddings, and its width subtracts the same
            // icon, three paddings and scaled 25 that ComputeItemHeight subtracts.
            RectangleF messageRectangle = new RectangleF(scalledIconWidth + (scalledPadding * 2), verticalOffSet + scalledPadding, width - scalledIconWidth - (scalledPadding * 3) - graphics.Scale(25), scalledMessageHeight);
            graphics.DrawString(Error.Message, MessageFont, textBrush, messageRectangle);
        }

        public bool Equals(ErrorViewModel other)
        {
            // Equality follows the identity of the wrapped Error, so two separate view models
            // around one Error are equal.
            return ReferenceEquals(other, this) || (other != null && ReferenceEquals(other.Error, this.Error));
        }

        public override bool Equals(object obj)
        {
            bool value = false;
            // The runtime types must match exactly, so an instance of a derived type never equals
            // a base instance.
            if (obj != null && obj.GetType() == GetType())
            {
                value = Equals((ErrorViewModel)obj);
            }

            return value;
        }

        public override int GetHashCode()
        {
            // Hashing the Error keeps GetHashCode consistent with Equals, which compares Error
            // references.
            return Error.GetHashCode();
        }
    }
}
