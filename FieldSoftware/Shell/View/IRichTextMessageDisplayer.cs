#region Using Directives

using System.IO;

#endregion

namespace CalvaVo.FieldSoftware.Shell.View
{
    /// <summary>
    /// Dialog that allows a user to view either an RTF
    /// file or an HTML file in plain text.
    /// </summary>
    public interface IRichTextMessageDisplayer
    {
        /// <summary>
        /// Display the particular file as a resource. The name will
        /// be appended to the title bar.
        /// </summary>
        /// <param name="title">The data's title. This will be appended
        /// to the application name in the title bar.</param>
        /// <param name="data">The file to open</param>
        void Display(string title, Stream data);
    }
}
