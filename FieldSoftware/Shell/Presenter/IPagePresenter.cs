/*
 * A disposable page presenter that attaches itself to a menu host.
 */
using System;

namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    public interface IPagePresenter : IDisposable
    {
        void Attach( IMenuHost host ); 
    }
}
