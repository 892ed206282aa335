/*
 * Child view contract with a write-only data context; its two events carry no payload and request
 * meter size/type or unit-of-measure changes.
 */
using System;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.View
{
   public interface IAdeExtendedStatusControl : IChildView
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
