namespace CalvaVo.FieldSoftware.Native
{
    /// <summary>
    /// Window message numbers read in WndProc overrides.
    /// </summary>
    public static class WindowMessage
    {
        /// <summary>
        /// Sent when a device is added to or removed from the system (WM_DEVICECHANGE).
        /// </summary>
        public const int WM_DEVICECHANGE = 0x0219;
    }
}
