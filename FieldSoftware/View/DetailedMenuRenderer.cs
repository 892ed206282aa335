using System;
using System.Drawing;
using System.ComponentModel;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Shell.Model;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Shell;
using CalvaVo.FieldSoftware;

namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// Renders the menu item with a 'wizard mobile' look.  It is a two part view.  Part one is
    /// the title and part two is the description.
    /// </summary>
    public class DetailedMenuRenderer : IMenuItemRenderer
    {
        /// <summary>
        /// Calculates the requrired height for the description.  the description is
        /// allowed to roam to multiple lines.
        /// </summary>
        /// <param name="g">The graphic object to use for measureing string.</param>
        /// <param name="text">The description to measure.</param>
        /// <param name="font">The font to use when determining the height of the string</param>
        /// <param name="width">The available client area width</param>
        /// <param name="padding">The padding between the items.</param>
        /// <returns></returns>
        private int ComputeHeight(Graphics g, string text, Font font, int width, int padding)
        {
            // Each hard line is measured on its own as a single unwrapped run of text, so the line
            // count below is an estimate that ignores where word breaks actually fall.
            SizeF size = g.MeasureString(text, font);
            // The usable width matches the description rectangle drawn in Render: padding twice on
            // each side plus a scaled 25 for the arrow column. For example, a 300-pixel row with 5
            // padding and a scale of 1 leaves 255 pixels, so a line 600 pixels wide counts as 3
            // lines of text height.
            return (int)(Math.Ceiling(size.Width / (width - g.Scale(25) - (padding * 4))) * size.Height);
        }

        #region IMenuItemRenderer Members

        /// <summary>
        /// Determines the height of a menu item.  The height is based upon the height of 
        /// the padding, title and description strings.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="clientSize">The row area available.</param>
        /// <param name="item">The menu item to determine the size of.</param>
        /// <returns>The total height of the menu item.</returns>
        public virtual int ComputeItemHeight(Graphics g, Size clientSize, object item)
        {
            // This is an "as" cast with no null check, so passing any other type fails at the next
            // line.
            DetailedMenuModel model = item as DetailedMenuModel;
            //use the scaling function to adjust for different sized devices.
            int padding = g.Scale(model.Padding);

            //measure the placement of the title.
            model.TitleHeightScalled = (int)(g.MeasureString(model.Title, model.TitleFont).Height);

            // It stays at zero for an empty description, and the item is then just padding plus
            // the title.
            int heightOfDescription = 0;

            //if there is a description, measure that placement as well.
            if (!string.IsNullOrEmpty(model.Description))
            {
                // This normalises line endings so that both CRLF and bare LF text split the same
                // way.
                string md = model.Description.Replace(Environment.NewLine, "\n");

                // An empty segment between two newlines still measures one text line high, so
                // blank lines keep their space.
                foreach (string str in md.Split('\n'))
                {
                    heightOfDescription += ComputeHeight(g, str, model.DescriptionFont, clientSize.Width, padding);
                }
            }

            //multiply by 2.5 the padding because we want padding on each side and because the descriptions
            //continue beyound the bounds of the clientarea we must adjust for that.
            model.DescriptionHeightScalled = heightOfDescription;
            // The title sits at one padding, the description at 1.5 padding, and the last 1.0
            // padding sits below. TotalHeight is cached on the model so that Render can size the
            // selection highlight.
            return model.TotalHeight = (int)(padding * 2.5 + model.TitleHeightScalled + model.DescriptionHeightScalled);
        }

        /// <summary>
        /// Clears the display area and repaints the menu item to the display.
        /// </summary>
        /// <param name="g">The graphics object to use for painting.</param>
        /// <param name="item">The menu item to repaint.</param>
        /// <param name="isSelected">Whether the menu item had been selected.</param>
        /// <param name="verticalOffSet">The amount to vertical offset the drawing.</param>
        public virtual void Render(Graphics g, Cache<string, IDisposable> components, object item, bool isSelected, int width, int verticalOffSet)
        {
            DetailedMenuModel model = item as DetailedMenuModel;
            // Brushes come from the shared cache by key and are made only once, so they must not
            // be disposed here.
            SolidBrush titleBrush = components.Get<SolidBrush, IDisposable>("TitleBrush", () => new SolidBrush(Color.Black));
            SolidBrush descriptionBrush = components.Get<SolidBrush, IDisposable>("DescriptionBrush", () => new SolidBrush(Color.Gray));

            if (isSelected)
            {
                // The selection key is drawn first so that the text and the arrow paint over it. A
                // disabled action gets grey instead of blue.
                g.DrawVistaStyleKey(new Rectangle(0, verticalOffSet, width, model.TotalHeight),
                    model.ActionEnabled ? Color.FromArgb(20, 121, 200) : Color.LightGray);
                // When selected, the title and description share the white brush so they stay
                // readable on the coloured key.
                descriptionBrush = titleBrush = components.Get<SolidBrush, IDisposable>("SelectedBrush", () => new SolidBrush(Color.White));
            }

            int padding = g.Scale(model.Padding);

            SizeF size = g.MeasureString(model.Title, model.TitleFont);

            Font titleFont = model.TitleFont;

            // The loop shrinks the font one point per pass until the title fits within 85% of the
            // row. Size is measured before each shrink, so the font drawn is always one step
            // smaller than the last size that fit.
            while (size.Width > (width * 0.85))
            {
                size = g.MeasureString(model.Title, titleFont);
                // Each pass makes a new Font that is never disposed, and every shrunk font is bold
                // even if the model's font is not.
                titleFont = new Font(model.TitleFont.Name, titleFont.Size - 1, model.TitleFont.Style | FontStyle.Bold);
            }

            g.DrawString(model.Title, titleFont, titleBrush, padding * 2, verticalOffSet + padding);

            // This uses the title height measured in ComputeItemHeight, not the possibly shrunk
            // font, so the description always starts below the full-size title height.
            RectangleF recDescription = new RectangleF(padding * 2, (float)(verticalOffSet + (padding * 1.5) + model.TitleHeightScalled),
                                 width - (padding * 4) - g.Scale(25), model.DescriptionHeightScalled);

            g.DrawString(model.Description, model.DescriptionFont, descriptionBrush, recDescription);

            // The arrow box starts 35 scaled pixels plus padding from the right edge. It is 8 wide
            // and 20 high, and the two lines below draw a ">" chevron inside it.
            Rectangle arrowRec = new Rectangle(width - g.Scale(35) - padding, verticalOffSet + padding * 2, g.Scale(8), g.Scale(20));

            if (model.ArrowVisible)
            {
                // The cache key is spelled "ArrorPen", and every renderer must use this exact key
                // to share the same pen.
                Pen pen = components.Get<Pen, IDisposable>("ArrorPen", () => new Pen(Color.Gray, 2));

                if (isSelected)
                {
                    pen = components.Get<Pen, IDisposable>("SelectedArrowPen", () => new Pen(Color.White, 2));
                }

                g.DrawLine(pen, arrowRec.X, arrowRec.Y, arrowRec.X + arrowRec.Width, arrowRec.Y + arrowRec.Height / 2);
                g.DrawLine(pen, arrowRec.X + arrowRec.Width, arrowRec.Y + arrowRec.Height / 2, arrowRec.X, arrowRec.Y + arrowRec.Height);
            }
        }

        #endregion
    }
}
