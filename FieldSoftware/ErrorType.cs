namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Severity of an Error. None has the value 3; Fatal and Error come after it.
    /// </summary>
    public enum ErrorType
    {
        GenericError,
        Warning,
        Information,
        None,
        // Added after None so None keeps the value 3.
        Fatal,
        Error,
    }
}
