namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Encapsulates an action that can be called back on either a synchronous or asynchronous call.
    /// </summary>
    public interface ICallback
    {
        bool IsStale { get; }
        /// <summary>
        /// The argument is untyped, so the receiver casts it to the type it expects.
        /// </summary>
        void Call(object argument);
    }
}
