using System;
using System.Collections.Generic;
using System.Drawing;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Shell.Model;

namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// Picks a renderer per menu item by the item's type: the type is first passed through the
    /// first matching transformer, then looked up in Renderers, walking up its base types. Items
    /// with no renderer are drawn by the list's own plain text rendering.
    /// </summary>
    public class DefaultMenuSelectionItemRenderer : IMenuItemRenderer
    {
        private IMenuItemRenderer fallback;

        public DefaultMenuSelectionItemRenderer(MenuListBox menuListBox)
        {
            fallback = menuListBox;
            Transformers = new List<TypeTransformer>();
            Renderers = new Dictionary<Type, IMenuItemRenderer>();
            Renderers[typeof(DetailedMenuModel)] = new DetailedMenuRenderer();
            Renderers[typeof(BooleanSettingFieldModel)] = new BooleanSettingFieldRenderer();
            Renderers[typeof(SelectionSettingFieldModel)] = new SelectionSettingFieldRenderer();
        }

        public IList<TypeTransformer> Transformers { get; private set; }

        public IDictionary<Type, IMenuItemRenderer> Renderers { get; private set; }

        private IMenuItemRenderer GetRenderer(object item)
        {
            if (item == null)
            {
                return fallback;
            }

            var type = item.GetType();
            foreach (var transformer in Transformers)
            {
                if (transformer.IsMatch(type))
                {
                    type = transformer.Transform(type);
                    break;
                }
            }

            IMenuItemRenderer renderer;
            for (; type != null; type = type.BaseType)
            {
                if (Renderers.TryGetValue(type, out renderer))
                {
                    return renderer;
                }
            }

            return fallback;
        }

        #region IMenuItemRenderer Members

        public int ComputeItemHeight(Graphics measuringGraphics, Size clientSize, object item)
        {
            return GetRenderer(item).ComputeItemHeight(measuringGraphics, clientSize, item);
        }

        public void Render(Graphics graphics, Cache<string, IDisposable> components, object item, bool isSelected, int width, int verticalOffSet)
        {
            GetRenderer(item).Render(graphics, components, item, isSelected, width, verticalOffSet);
        }

        #endregion

        /// <summary>
        /// Maps an item type to the type its renderer is registered under (for example a closed
        /// generic model to its non-generic base).
        /// </summary>
        public class TypeTransformer
        {
            public TypeTransformer(Func<Type, bool> isMatch, Func<Type, Type> transform)
            {
                IsMatch = isMatch;
                Transform = transform;
            }

            public Func<Type, bool> IsMatch { get; private set; }

            public Func<Type, Type> Transform { get; private set; }
        }
    }
}
