/*
 * Shows a MagMeter extended status as a read-only control. Attach wraps the status in a view
 * model, binds it to the control and places the control on the form, and disposal removes the
 * control and disposes it.
 */
using System;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Orion.Presenter
{
	// Presenter for MagMeter Extended Status View
	internal class MagMeterExtendedStatusControlPresenter : BasePresenter, ISpecificExtendedStatusDisplay
	{
		private IMagMeterExtendedStatusControl view;
		MagMeterExtendedStatusViewModel model;

		public MagMeterExtendedStatusControlPresenter(IMagMeterExtendedStatusControl view)
		{
			this.view = view;
			view.ChangeCulture(Resources.Culture);
		}

		public bool CanEdit { get { return false; } }
		public bool ActionsEnabled { set { } }
		public void AssignValues(Status status) { }

		/// <summary>
		/// The parameter view is the form and shadows the field, so this.view is the control; a
		/// status of another type becomes null through the as cast.
		/// </summary>
		public void Attach(Status status, IExtendedStatusForm view, bool editable)
		{
			//Instantiate View Model
			model = new MagMeterExtendedStatusViewModel(status as MagMeterExtendedStatus);
			model.Synchronizer = this.view;

			//Assign DataContext
			this.view.DataContext = model;

			//Attach View to Layout
			view.Attach(this.view);
		}

		protected override void DisposeManaged()
		{
			// The field is cleared, so a second disposal does nothing.
			if (view != null)
			{
				view.Remove();
				view.SafeDispose();
				view = null;
			}
		}
	}
}//namespace
