/*
 * Parent view contract for an extended status form: callers set the title and whether actions are
 * enabled, toggle Editable, show or close it, and handle Program.
 */
using System;
using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.View
{
   public interface IExtendedStatusForm : IParentView
   {
      #region Properties

      bool      ActionsEnabled { set; }

      bool      Editable       { get; set; }

      string    Title          { set; }

      #endregion

      #region Methods

      void Close();

      void Display();


      #endregion

      #region Events

      event EventHandler Program;

      #endregion
   }
}
