using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Orion.Presenter
{
	/// <summary>
	/// Interface for manipulating presentation of strongly typed data.
	/// </summary>
	public interface ISpecificExtendedStatusDisplay : IDisposable
	{
		/// <summary>
		/// Gets a value indicating whether this instance is editable.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is editable; otherwise, <c>false</c>.
		/// </value>
		bool CanEdit { get; }

		/// <summary>
		/// Assigns values to the specified status object for persistence.
		/// </summary>
		/// <param name="status">Object to persist.</param>
		void AssignValues( Status status );

		/// <summary>
		/// Attaches the specified status object to the specified form.
		/// </summary>
		/// <param name="status">Reference to the status object to write to device.</param>
		/// <param name="parent">Reference to the form to attach the data to.</param>
		/// <param name="editable">if set to <c>true</c> [editable].</param>
		void Attach( Status status, IExtendedStatusForm parent, bool editable );

		/// <summary>
		/// Sets the status of the action panels.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [actions enabled]; otherwise, <c>false</c>.
		/// </value>
		bool ActionsEnabled { set; }
	}
}
