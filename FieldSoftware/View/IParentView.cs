namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// Parent side of the view pair; children join it through Attach.
    /// </summary>
    public interface IParentView : IView, ISynchronizer
    {
        /// <summary>
        /// Attaches the given view to this view.
        /// </summary>
        /// <param name="child">The view to attach.</param>
        void Attach(IChildView child);
    }
}
