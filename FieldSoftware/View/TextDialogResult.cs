namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// The button a text dialog was closed with (see <see cref="TextDialogButtons"/>).
    /// </summary>
    public enum TextDialogResult
    {
        OK,
        Cancel,
        Yes,
        No,
        Retry
    }
}
