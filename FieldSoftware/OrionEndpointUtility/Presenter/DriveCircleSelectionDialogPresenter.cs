/*
 * Presents a dialog for choosing a gas drive circle, a pressure factor and, optionally, a meter
 * direction. The constructor installs pass-all filters under four keys and subscribes to the
 * view's events. When the view changes a filter, the visible list is rebuilt from the circles that
 * pass every filter. Select fills one reused view model, binds it to the view and shows it. It
 * returns the model when the dialog is confirmed and null otherwise. In program mode, the select
 * button runs the stored program action and closes the dialog only when that action returns true.
 */
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    public partial class DriveCircleSelectionDialogPresenter : BasePresenter
    {
		private IDriveCircleSelectionDialog view;
        private IEnumerable<GasDriveCircle> gasDriveCircles;
        private DriveCircleSelectionDialogViewModel model;
        /// <summary>
        /// Keyed by filter name. A circle is listed only when every predicate in the dictionary
        /// returns true for it.
        /// </summary>
        private Dictionary<string, Func<GasDriveCircle, Boolean>> filters;

        public DriveCircleSelectionDialogPresenter(IDriveCircleSelectionDialog view, IEnumerable<GasDriveCircle> gasDriveCircles)
        {
            this.view = view;
            this.gasDriveCircles = gasDriveCircles;
            model = new DriveCircleSelectionDialogViewModel();
            filters = new Dictionary<string, Func<GasDriveCircle, bool>>();
            // Every filter starts as pass-all, so the first listing shows all circles.
            filters["type"] = item => true;
            filters["units"] = item => true;
            filters["dials"] = item => true;
            filters["Resolution"] = item => true;
            view.ChangeFilter += OnChangeFilter;
            view.Select += OnSelect;
            view.SelectMeterDirection += OnSelectMeterDirection;
        }

        private DriveCircleSelectionDialogViewModel Select(GasDriveCircle gasDriveCircle, Single? pressureFactor, CalvaVo.FieldSoftware.Orion.MeterDirection? meterDirection, Func<DriveCircleSelectionDialogViewModel, Boolean> programAction)
        {
            // A missing pressure factor defaults to 1.0.
            model.PressureFactor = pressureFactor ?? 1.0F;
            // With no circle given, the first circle that passes the current filters is chosen, or
            // null if none passes. With the initial filters, that is the first circle in the
            // collection.
            model.GasDriveCircle = gasDriveCircle ?? gasDriveCircles.Where(item => filters.Values.All(pred => pred(item))).FirstOrDefault();
            // The direction row is shown only when a direction is supplied. Its label is the
            // localized enum text.
            model.MeterDirectionVisible = meterDirection != null;
            if (meterDirection != null)
            {
                model.MeterDirectionValue = meterDirection.Value;
                model.MeterDirection = CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.ResourceManager.GetEnumString(meterDirection.Value, CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.Culture);
            }
            // The list is rebuilt before binding, so the view sees the current filters.
            UpdateGasDriveCircleDataSource();
            model.IsProgram = programAction != null;
            // Kept for OnSelect. A null action means plain select mode.
            this.programAction = programAction;
            model.Synchronizer = (ISynchronizer)view;
            view.DataContext = model;
            // The same model instance is returned by every call, so a caller holding an earlier
            // result sees later changes to it.
            if (!view.Display())
                return null;
            return model;
        }

        private Func<DriveCircleSelectionDialogViewModel, Boolean> programAction;

        public DriveCircleSelectionDialogViewModel Select(ISynchronizer synchronizer, GasDriveCircle gasDriveCircle, float? pressureFactor, CalvaVo.FieldSoftware.Orion.MeterDirection? meterDirection)
        {
            // Passes null as the program action, along with the synchronizer.
            return Select(synchronizer, gasDriveCircle, pressureFactor, meterDirection, null);
        }

        private void OnChangeFilter(object sender, EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>> e)
        {
            // The event carries an action that edits the dictionary in place, e.g. replacing the
            // "units" predicate. The list is then rebuilt straight away.
            e.Value(filters);
            UpdateGasDriveCircleDataSource();
        }

        private void OnSelect(object sender, EventArgs e)
        {
			if (model.IsProgram) {
				// A pressure factor of zero is turned into 1.0 before the program action sees it.
				if (model.PressureFactor == 0.0F)
					model.PressureFactor = 1.0F;
                // Actions are disabled while the program action runs and re-enabled afterwards. A
                // false result leaves the dialog open for another try.
                model.ActionsEnabled = false;
                if (programAction(model))
					view.Ok();
                model.ActionsEnabled = true;
			}
			else
				view.Ok();
        }
		
		public void OnSelectMeterDirection(object sender, EventArgs e) {
			List<FieldItem<CalvaVo.FieldSoftware.Orion.MeterDirection>> currentList = new List<FieldItem<CalvaVo.FieldSoftware.Orion.MeterDirection>>();
			currentList.Add(new FieldItem<CalvaVo.FieldSoftware.Orion.MeterDirection>(CalvaVo.FieldSoftware.Orion.MeterDirection.Clockwise,
				CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.ResourceManager.GetEnumString<CalvaVo.FieldSoftware.Orion.MeterDirection>(
                    CalvaVo.FieldSoftware.Orion.MeterDirection.Clockwise, CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.Culture)));
			currentList.Add(new FieldItem<CalvaVo.FieldSoftware.Orion.MeterDirection>(CalvaVo.FieldSoftware.Orion.MeterDirection.CounterClockwise,
				CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.ResourceManager.GetEnumString<CalvaVo.FieldSoftware.Orion.MeterDirection>(
                    CalvaVo.FieldSoftware.Orion.MeterDirection.CounterClockwise, CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.Culture)));
			
			// The current direction is preselected. A null result leaves the model unchanged.
			var item = FieldSoftware.View.SelectionDialog.Select<FieldItem<CalvaVo.FieldSoftware.Orion.MeterDirection>>(Resources.Select_Meter_Direction, currentList,
				currentList.FirstOrDefault(i => i.Value == model.MeterDirectionValue));
			
            if (item != null)
				model.MeterDirectionValue = item.Value;
		}

        private void UpdateGasDriveCircleDataSource()
        {
            // ToList takes a snapshot, so later edits to the filters do not change the bound list
            // until this method runs again.
            view.DriveCircleDataSource = gasDriveCircles.Where(item => filters.Values.All(pred => pred(item))).ToList();
        }
		
		protected override void DisposeManaged()
		{
			 // Handlers are removed before the view is disposed, so no event can reach this
			 // presenter afterwards.
			 if (view != null)
			 {
			    view.ChangeFilter -= OnChangeFilter;
			    view.Select -= OnSelect;
			    view.SelectMeterDirection -= OnSelectMeterDirection;
			    view.DataContext = typeof(DriveCircleSelectionDialogViewModel);
			    view.SafeDispose();
			 }
	
			// References are cleared so that the circles, filters and model can be released along
			// with the presenter.
			view = null;
			
			gasDriveCircles = null;
			filters = null;
			model = null;
		}
    }
}
