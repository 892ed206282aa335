/*
 * Child view contract for a time verification page that takes a write-only data context and text,
 * and raises SetTime with no payload.
 */
using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Shell.View
{
   public interface ITimeVerificationPage : IChildView
   {
      #region Properties

      object  DataContext { set; }

      #endregion

      #region Methods

      void SetText(string text);

      #endregion

      #region Events

      event EventHandler SetTime;

      #endregion
   }
}
