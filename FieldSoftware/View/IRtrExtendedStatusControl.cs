/*
 * Child view contract matching the Ade control: a write-only data context, plus two events with no
 * payload for meter size/type and unit-of-measure changes.
 */
using System;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.View
{
   public interface IRtrExtendedStatusControl : IChildView
   {
      #region Properties

      object DataContext { set; }

      #endregion

      #region Events

      event EventHandler ChangeMeterSizeAndType;
      event EventHandler ChangeUnitOfMeasure;

      #endregion
   }
}
