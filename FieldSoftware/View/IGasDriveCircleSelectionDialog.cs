/*
 * Dialog contract for choosing gas drive circles; unlike the extended status controls it derives
 * from IView, and Display returns a bool.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.View
{
   public interface IGasDriveCircleSelectionDialog : IView
   {
      #region Properties

      object  DataContext              { set; }
      object  GasDriveCircleDataSource { set; }

      bool    CanCancel                { set; }

      #endregion

      #region Events

      /// <summary>
      /// The event argument wraps an Action over a dictionary that maps names to GasDriveCircle
      /// predicates.
      /// </summary>
      event EventHandler<EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>>>
            ChangeFilter;
      event EventHandler SelectMeterDirection;

      #endregion

      #region Methods

      bool Display();

      #endregion
   }
}
