
/*
 * Child view contract whose only member is a write-only data context.
 */
namespace CalvaVo.FieldSoftware.View
{
   public interface IPermalogExtendedStatusControl : IChildView
   {
      #region Properties

      object DataContext { set; }

      #endregion
   }
}
