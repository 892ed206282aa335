/*
 * Shows a Permalog extended status as a read-only control. Attach wraps the status, cast to
 * ADEExtendedStatus, in a view model, binds it to the control and places the control on the form,
 * and disposal removes the control and disposes it.
 */
using System;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Orion.Presenter
{
	// Presenter for Permalog Extended Status View
	public class PermalogExtendedStatusControlPresenter : BasePresenter, ISpecificExtendedStatusDisplay
	{
		private IPermalogExtendedStatusControl view;
		private PermalogExtendedStatusViewModel model;

		public PermalogExtendedStatusControlPresenter(IPermalogExtendedStatusControl view)
		{
			this.view = view;
			view.ChangeCulture(Resources.Culture);
		}

		public bool CanEdit { get { return false; } }

		public bool ActionsEnabled {
			set {
			}
		}

		public void AssignValues(Status status)
		{

		}

		public void Attach(Status status, IExtendedStatusForm view, bool editable)
		{
			//Instantiate View Model
			model = new PermalogExtendedStatusViewModel(status as ADEExtendedStatus);
			// Here view is the form parameter, which shadows the field, so the synchronizer is the
			// form, while DataContext and Attach use the control in this.view.
			model.Synchronizer = view;

			//Assign DataContext
			this.view.DataContext = model;

			//Attach View to Layout
			view.Attach(this.view);
		}

		protected override void DisposeManaged()
		{
			if (view != null)
			{
				// The field is set to null afterwards, so a second disposal does nothing.
				view.Remove();
				view.SafeDispose();
				view = null;
			}
		}
	}
}
