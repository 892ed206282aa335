namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Severity of an Error. None is declared last, so its value is 3.
    /// </summary>
    public enum ErrorType
    {
        GenericError,
        Warning,
        Information,
        None,
    }
}
