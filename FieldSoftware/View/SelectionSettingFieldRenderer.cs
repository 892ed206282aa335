using System;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Shell.Model;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Shell;
using CalvaVo.FieldSoftware;

namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// Renders the selection settings for a piece of firmware.
    /// </summary>
    public class SelectionSettingFieldRenderer : DetailedMenuRenderer
    {
        /// <summary>
        /// Defines an estimation amount for font size in the selection setting field
        /// renderer.  This value is used when attempting to fit text of a given value
        /// size on to the screen.
        /// </summary>
        private float estimationAmt = 4f;

        /// <summary>
        ///  Calculates the requrired height for the description.  the description is
        /// allowed to roam to multiple lines.  The height is based upon the height of 
        /// the padding, title and description strings.
        /// </summary>
        /// <param name="g">The graphic object to use for measureing string.</param>
        /// <param name="clientSize">The row area available.</param>
        /// <param name="item">The menu item to determine the size of.</param>
        /// <returns></returns>
        public override int ComputeItemHeight(Graphics g, Size clientSize, object item)
        {
            // The base method is called first so that the title and description heights are stored
            // on the model before the extra value line is added.
            SelectionSettingFieldModel model = item as SelectionSettingFieldModel;
            int height = base.ComputeItemHeight(g, clientSize, item);

            // The value is shown in parentheses, so it is measured with them included to match
            // what Render draws.
            string valueString = "(" + model.ValueString + ")";

            SizeF sizeProp = g.MeasureString(valueString, model.ValueFont);
            SizeF sizeName = g.MeasureString(model.Title, model.TitleFont);
            //do not attempt to shrink a string greater or less that 75%.

            if (sizeProp.Width > (clientSize.Width * .30))
            {
                // This measures with a font estimationAmt - 1 points larger than the value font,
                // which over-estimates the width before deciding on a second line.
                sizeProp = g.MeasureString(valueString, new Font(model.ValueFont.Name, model.ValueFont.Size + (estimationAmt - 1), model.ValueFont.Style));
            }
            else if (sizeName.Width > (clientSize.Width * .75))
            {
                // When a title already takes more than 75% of the row, its width is capped at the
                // 85% that Render shrinks it to before deciding the extra line.
                sizeName = new SizeF((float)Math.Min(sizeName.Width, clientSize.Width * .85), sizeName.Height);
            }

            // If the title and value together would overflow the row less the arrow column, one
            // more line of value height plus one padding is added.
            if ((sizeProp.Width + sizeName.Width) > (clientSize.Width - g.Scale(25)))
            {
                height += (int)sizeProp.Height + g.Scale(model.Padding);
            }

            // This overwrites the TotalHeight set by the base method, so the highlight in Render
            // covers the extra value line.
            return model.TotalHeight = height;
        }

        /// <summary>
        /// Clears the display area and repaints the menu item to the display.
        /// </summary>
        /// <param name="g">The graphics object to use for painting.</param>
        /// <param name="item">The menu item to repaint.</param>
        /// <param name="isSelected">Whether the menu item had been selected.</param>
        /// <param name="verticalOffSet">The amount to vertical offset the drawing.</param>
        public override void Render(Graphics g, Cache<string, IDisposable> components, object item, bool isSelected, int width, int verticalOffSet)
        {
            SelectionSettingFieldModel model = item as SelectionSettingFieldModel;
            SolidBrush titleBrush = components.Get<SolidBrush, IDisposable>("TitleBrush", () => new SolidBrush(Color.Black));
            SolidBrush descriptionBrush = components.Get<SolidBrush, IDisposable>("DescriptionBrush", () => new SolidBrush(Color.Gray));
            int padding = g.Scale(model.Padding);

            SizeF sizeName = g.MeasureString(model.Title, model.TitleFont);

            // There is no value when ValueString is empty, and then sizeProp stays zero so the
            // two-line check uses only the title.
            SizeF sizeProp = !string.IsNullOrEmpty(model.ValueString) ? g.MeasureString("(" + model.ValueString + ")", model.TitleFont) : new SizeF(0, 0);

            // This is only an early guess. It is worked out again below once the value's estimated
            // size is known.
            bool displayOnTwoLine = width - padding < sizeName.Width + sizeProp.Width;

            if (isSelected)
            {
                g.DrawVistaStyleKey(new Rectangle(0, verticalOffSet, width, model.TotalHeight),
                    model.ActionEnabled ? Color.FromArgb(20, 121, 200) : Color.LightGray);
                descriptionBrush = titleBrush = components.Get<SolidBrush, IDisposable>("SelectedBrush", () => new SolidBrush(Color.White));
            }

            //the length of the string with respect to its current font size will
            //be used in determining how large to display the string.

            Font titleFont = model.TitleFont;

            // This is the same shrink-to-85% loop as the base renderer, and sizeName ends as the
            // width of the last font that fit.
            while (sizeName.Width > (width * 0.85))
            {

                sizeName = g.MeasureString(model.Title, titleFont);
                titleFont = new Font(model.TitleFont.Name, titleFont.Size - 1, model.TitleFont.Style | FontStyle.Bold);
            }

            g.DrawString(model.Title, titleFont, titleBrush, padding * 2, verticalOffSet + padding);

            Rectangle arrowRec = new Rectangle(width - g.Scale(35) - padding, verticalOffSet + padding * 2, g.Scale(8), g.Scale(20));

            if (!string.IsNullOrEmpty(model.ValueString))
            {
                string strToDisplay = "(" + model.ValueString + ")";

                sizeProp = g.MeasureString(strToDisplay, model.ValueFont);
                SizeF determinedSize = sizeProp.Width > (width * .30) ? g.MeasureString(strToDisplay,
                    new Font(model.ValueFont.Name, model.ValueFont.Size + (estimationAmt - 1), model.ValueFont.Style)) : sizeProp;

                // The two-line decision uses the enlarged estimate, like ComputeItemHeight, so the
                // layout agrees with the height that was reserved.
                displayOnTwoLine = width - g.Scale(25) < sizeName.Width + determinedSize.Width;

                // The value is right-aligned just left of the arrow column. On two lines it drops
                // below the title by the title's measured height.
                RectangleF rec = new RectangleF(width - g.Scale(35) - (padding * 2) - arrowRec.Width - sizeProp.Width,
                    verticalOffSet + padding + 2 + (displayOnTwoLine ? sizeName.Height : 0), sizeProp.Width, displayOnTwoLine ? determinedSize.Height : sizeProp.Height);

                g.DrawString(strToDisplay, model.ValueFont, isSelected ? components.Get<SolidBrush, IDisposable>("SelectedBrush", () => new SolidBrush(Color.White)) :
                    components.Get<SolidBrush, IDisposable>("ValueBrush", () => new SolidBrush(Color.Blue)), rec);
            }

            // When the value takes its own line, the description is pushed down by the value's
            // height.
            RectangleF recDescription = new RectangleF(padding * 2, (float)(verticalOffSet + (padding * 1.5) + model.TitleHeightScalled + (displayOnTwoLine ? sizeProp.Height : 0 )),
                                        width - (padding * 4) - g.Scale(25), model.DescriptionHeightScalled);

            g.DrawString(model.Description, model.DescriptionFont, descriptionBrush, recDescription);

            if (model.ArrowVisible)
            {
                Pen pen = components.Get<Pen, IDisposable>("ArrorPen", () => new Pen(Color.Gray, 2));

                if (isSelected)
                {
                    pen = components.Get<Pen, IDisposable>("SelectedArrowPen", () => new Pen(Color.White, 2));
                }

                g.DrawLine(pen, arrowRec.X, arrowRec.Y, arrowRec.X + arrowRec.Width, arrowRec.Y + arrowRec.Height / 2);
                g.DrawLine(pen, arrowRec.X + arrowRec.Width, arrowRec.Y + arrowRec.Height / 2, arrowRec.X, arrowRec.Y + arrowRec.Height);
            }
        }
    }
}
