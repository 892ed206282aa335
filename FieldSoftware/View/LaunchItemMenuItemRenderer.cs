using System;
using System.Drawing;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Shell;

namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// Renders a kiosk launch item (ILaunchItem): its icon (a global resource key) on the left,
    /// the title, and the description below it in the same look as DetailedMenuRenderer. An item
    /// that is still starting is shown with a grey selection key, since launching it again is
    /// skipped.
    /// </summary>
    public class LaunchItemMenuItemRenderer : IMenuItemRenderer
    {
        private const int Padding = 5;
        private const int IconSize = 32;

        private static readonly Font titleFont = new Font("Tahoma", 12, FontStyle.Bold);
        private static readonly Font descriptionFont = new Font("Tahoma", 9, FontStyle.Regular);

        #region IMenuItemRenderer Members

        public int ComputeItemHeight(Graphics g, Size clientSize, object item)
        {
            var launchItem = item as ILaunchItem;
            var padding = g.Scale(Padding);
            var textHeight = 0f;
            if (launchItem != null)
            {
                // This width matches the one Render draws into, the client width less the icon and
                // four paddings. Unscaled, 100 - 32 - 20 leaves 48. The minimum of 1 keeps the
                // measuring width positive on narrow lists.
                var textWidth = Math.Max(1, clientSize.Width - g.Scale(IconSize) - padding * 4);
                textHeight = g.MeasureString(launchItem.Title ?? string.Empty, titleFont, textWidth).Height;
                if (!string.IsNullOrEmpty(launchItem.Description))
                {
                    textHeight += g.MeasureString(launchItem.Description, descriptionFont, textWidth).Height;
                }
            }

            // The item is as tall as the icon or the text, whichever is taller, plus top and
            // bottom padding. Unscaled, 40 of text gives 50.
            return (int)Math.Max(g.Scale(IconSize), textHeight) + padding * 2;
        }

        public void Render(Graphics g, Cache<string, IDisposable> components, object item, bool isSelected, int width, int verticalOffSet)
        {
            var launchItem = item as ILaunchItem;
            // Other items draw nothing, though ComputeItemHeight still gives them the icon height
            // plus padding.
            if (launchItem == null)
            {
                return;
            }

            var padding = g.Scale(Padding);
            var iconSize = g.Scale(IconSize);
            // The height is recomputed so the selection key and the description box match the
            // height the list reserved.
            var height = ComputeItemHeight(g, new Size(width, 0), item);

            // Brushes are cached in components by name and reused across items; the cache owns
            // them, so they are not disposed here.
            var titleBrush = components.Get<SolidBrush, IDisposable>("TitleBrush", () => new SolidBrush(Color.Black));
            var descriptionBrush = components.Get<SolidBrush, IDisposable>("DescriptionBrush", () => new SolidBrush(Color.Gray));
            if (isSelected)
            {
                g.DrawVistaStyleKey(new Rectangle(0, verticalOffSet, width, height),
                    launchItem.State == LaunchItemState.Starting ? Color.LightGray : Color.FromArgb(20, 121, 200));
                descriptionBrush = titleBrush = components.Get<SolidBrush, IDisposable>("SelectedBrush", () => new SolidBrush(Color.White));
            }

            if (!string.IsNullOrEmpty(launchItem.Icon))
            {
                g.DrawAlphaImage(components, launchItem.Icon, padding, verticalOffSet + padding, iconSize, iconSize);
            }

            var textLeft = iconSize + padding * 2;
            var textWidth = Math.Max(1, width - textLeft - padding * 2);
            var title = launchItem.Title ?? string.Empty;
            var titleHeight = g.MeasureString(title, titleFont, textWidth).Height;
            g.DrawString(title, titleFont, titleBrush, new RectangleF(textLeft, verticalOffSet + padding, textWidth, titleHeight));
            if (!string.IsNullOrEmpty(launchItem.Description))
            {
                // The description gets the height left below the title, less the bottom padding.
                g.DrawString(launchItem.Description, descriptionFont, descriptionBrush,
                    new RectangleF(textLeft, verticalOffSet + padding + titleHeight, textWidth, height - titleHeight - padding));
            }
        }

        #endregion
    }
}
