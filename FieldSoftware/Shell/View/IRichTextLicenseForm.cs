using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Shell.View
{
    /// <summary>
    /// License dialog. When acceptance is required, Accept signals that the user agreed. Closing
    /// the dialog any other way raises nothing.
    /// </summary>
    public interface IRichTextLicenseForm : IDisposable
    {
        /// <summary>
        /// Whether or not to show accept license
        /// and decline license, or to close
        /// the dialog by itself (OK).
        /// </summary>
        bool RequiresAcceptance { set; }

        /// <summary>
        /// Close the dialog.
        /// </summary>
        void Close();

        /// <summary>
        /// Display the particular file. The name will
        /// be appended to the title bar.
        /// </summary>
        /// <param name="data">The file to open</param>
        void Display(Stream data);

        /// <summary>
        /// Raised when the license form closes and the user
        /// accepted the license.
        /// </summary>
        event EventHandler Accept;
    }
}
