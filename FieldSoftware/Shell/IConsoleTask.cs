/*
 * A task that reports, from parsed arguments, whether it applies and can then run.
 */
namespace CalvaVo.FieldSoftware.Shell
{
	public interface IConsoleTask
	{
		#region Methods

		bool IsAvailable(ArgumentsParser args);
		void Execute();

		#endregion
	}
}
