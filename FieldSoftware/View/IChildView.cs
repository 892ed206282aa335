/*
 * A child view that is given a list of controls to add and can be removed.
 */
using System.Collections;

namespace CalvaVo.FieldSoftware.View
{
    public interface IChildView : IView, ISynchronizer
    {
        void Add(IList controls);

        void Remove();
    }
}
