/*
 * Shows the extended status of ELCD and valve endpoints as read-only. CanEdit is false, and both
 * AssignValues and ActionsEnabled do nothing. Attach wraps the status in a view model, binds the
 * control to it and adds the control to the form.
 */
using System;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Orion.Presenter
{
	// Presenter for ELCD Extended Status View (ELCD and Valve endpoints); display only
	public class ElcdExtendedStatusControlPresenter : BasePresenter, ISpecificExtendedStatusDisplay
	{
		private IElcdExtendedStatusControl view;
		private ElcdExtendedStatusViewModel model;

		public ElcdExtendedStatusControlPresenter(IElcdExtendedStatusControl view)
		{
			this.view = view;
			view.ChangeCulture(Resources.Culture);
		}

		public bool CanEdit { get { return false; } }
		public bool ActionsEnabled { set { } }
		public void AssignValues(Status status) { }

		public void Attach(Status status, IExtendedStatusForm view, bool editable)
		{
			//Instantiate View Model
			model = new ElcdExtendedStatusViewModel(status as ELCDExtendedStatus);
			// Here the control itself, not the form, acts as the model's synchronizer.
			model.Synchronizer = this.view;

			//Assign DataContext
			this.view.DataContext = model;

			//Attach View to Layout
			view.Attach(this.view);
		}

		protected override void DisposeManaged()
		{
			// View is set to null below, so a second dispose does nothing.
			if (view != null)
			{
				view.Remove();
				view.SafeDispose();
				view = null;
			}
		}
	}
}
