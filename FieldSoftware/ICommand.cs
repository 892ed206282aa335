namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// An object that can be executed
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Display name of the command; ChangeStack reports "Change Stack".
        /// </summary>
        string Name { get; }
        void Execute();
    }
}
