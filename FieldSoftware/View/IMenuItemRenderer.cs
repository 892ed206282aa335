/*
 * Measures and draws one menu list item, given a cache of disposable components keyed by string.
 */
using System;
using System.Drawing;

using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.View
{
    public interface IMenuItemRenderer
    {
        int ComputeItemHeight(Graphics measuringGraphics, Size clientSize, Object item);

        void Render(Graphics graphics, Cache<string, IDisposable> components, object item, bool isSelected, int width, int verticalOffSet);
    }
}
