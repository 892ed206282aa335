/*
 * Extends the detailed menu row with a checkbox near the right edge that shows a
 * BooleanSettingFieldModel's value. Pens are taken from the shared component cache by key, so each
 * is created once per cache. A white outline marks the selected row.
 */
using System.Drawing;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Shell.Model;

namespace CalvaVo.FieldSoftware.View
{
    public class BooleanSettingFieldRenderer : DetailedMenuRenderer
    {
        public override void Render(Graphics g, Cache<string, System.IDisposable> components, object item, bool isSelected, int width, int verticalOffSet)
        {
            base.Render(g, components, item, isSelected, width, verticalOffSet);

            var model = item as BooleanSettingFieldModel;
            var padding = g.Scale(model.Padding);
            var checkMarkPen = components.Get("CheckBoxColor", () => { return new Pen(Color.Green, 6); });
            var pen = components.Get("BoxColor", () => { return new Pen(Color.Gray, 2); });
            if (isSelected)
            {
                pen = components.Get("SelectedBoxColor", () => { return new Pen(Color.White, 2); });
            }

            // The scaled 18-pixel box sits 45 scaled pixels plus padding in from the right edge,
            // and twice the padding below the row's top.
            var r = new Rectangle(width - g.Scale(45) - padding, verticalOffSet + padding * 2, g.Scale(18), g.Scale(18));
            g.DrawRectangle(pen, r);
            if (model.Value)
            {
                // These two strokes form the tick. The second stroke ends 8 pixels above the box,
                // so the tick pokes out past its top edge.
                g.DrawLine(checkMarkPen, r.X + 5, r.Y + (r.Height / 2) - 3, r.X + (r.Width / 2), r.Y + r.Height - 4);
                g.DrawLine(checkMarkPen, r.X + (r.Width / 2), r.Y + r.Height - 4, r.X + r.Width - 3, r.Y - 8);
            }
        }
    }
}
