using System;
using System.Drawing;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The reading, type and radio part of the IR programming page. Its data context is the
    /// OrionIRData of the unit shown; the family presenters (ME, CE, ...) handle its events.
    /// </summary>
    public interface IOrionIRProgrammingDetailsUserControl : IChildView
    {
        object DataContext { set; }

        void SetReadingInputBackColor(Color color);

        event EventHandler Read;

        event EventHandler Program;

        event EventHandler Start;

        event EventHandler Stop;

        event EventHandler Pause;

        event EventHandler Listen;

        event EventHandler HighPower;

        event EventHandler ToggleUnit;

        event EventHandler RawReadingChanged;
    }
}
