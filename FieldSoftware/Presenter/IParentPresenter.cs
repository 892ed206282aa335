/*
 * Lets a parent presenter take a child view into its composition.
 */
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Presenter
{
    public interface IParentPresenter
    {
        void Attach(IChildView child);
    }
}
