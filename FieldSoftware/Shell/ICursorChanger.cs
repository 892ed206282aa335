namespace CalvaVo.FieldSoftware.Shell
{
	/// <summary>
    /// Defines the functionality to change the current mouse cursor
    /// </summary>
    public interface ICursorChanger
    {
        /// <summary>
        /// Changes the cursor to the one with the given name.
        /// </summary>
        void Change(string name);
    }
}
