namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// One problem a device manager reports, with how serious it is.
    /// </summary>
    public class Error
    {
        public Error(ErrorType type, string message)
        {
            Type = type;
            Message = message;
        }

        public ErrorType Type { get; private set; }

        public string Message { get; private set; }

        public override string ToString()
        {
            return Message;
        }
    }
}
