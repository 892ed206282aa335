using CalvaVo.FieldSoftware.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Orion.Presenter
{
    // <summary>
    // Concrete presenter that controls the gas drive circle selector of the orion
    // </summary>
    public class GasDriveCircleSelectionDialogPresenter : BasePresenter
    {
        //View reference
        private IGasDriveCircleSelectionDialog view;
        //Model reference and data
        private IEnumerable<GasDriveCircle> driveCircleManager;
        /// <summary>
        /// Each filter key holds one predicate, and an item is shown only when every predicate
        /// accepts it. All four start out accepting everything.
        /// </summary>
        private Dictionary<string, Func<GasDriveCircle, bool>> filters;
        private GasDriveCircleSelectionDialogViewModel model;
        private ISelectionDialogDisplayer selectionDialogDisplayer;

        public GasDriveCircleSelectionDialogPresenter(IGasDriveCircleSelectionDialog view,
            IEnumerable<GasDriveCircle> driveCircleManager,
            ISelectionDialogDisplayer selectionDialogDisplayer)
        {
            this.view = view;
            this.driveCircleManager = driveCircleManager;
            this.selectionDialogDisplayer = selectionDialogDisplayer;

            // The view's culture is set before any text is shown, so it matches the culture of the
            // resource strings.
            view.ChangeCulture(Properties.Resources.Culture);

            filters = new Dictionary<string, Func<GasDriveCircle, bool>>();
            filters["type"] = item => true;
            filters["units"] = item => true;
            filters["dials"] = item => true;
            filters["resolution"] = item => true;

            // These handlers are removed in DisposeManaged, so the view does not keep the
            // presenter alive.
            view.ChangeFilter += OnChangeFilter;
            view.SelectMeterDirection += OnSelectDirection;
        }

        /// <summary>
        /// displays the view and returns a GasDriveCircleSelectionDialogViewModel that contains
        /// all the data by which the selection was qualified.
        /// </summary>
        public GasDriveCircleSelectionDialogViewModel Display(GasDriveCircle selected, float? pressureFactor)
        {
            return Display(selected, pressureFactor, null);
        }

        /// <summary>
        /// displays the view and returns a GasDriveCircleSelectionDialogViewModel that contains
        /// all the data by which the selection was qualified.
        /// </summary>
        public GasDriveCircleSelectionDialogViewModel Display(GasDriveCircle selected,
            float? pressureFactor, MeterDirection? selectedDirection)
        {
            return Display(selected, pressureFactor, selectedDirection, true);
        }

        /// <summary>
        /// displays the view and returns a GasDriveCircleSelectionDialogViewModel that contains
        /// all the data by which the selection was qualified.
        /// </summary>
        public GasDriveCircleSelectionDialogViewModel Display(GasDriveCircle selected,
            float? pressureFactor, MeterDirection? selectedDirection, bool canCancel)
        {
            // The data source is refreshed before each display, so filters left from an earlier
            // display still apply.
            UpdateGasDriveCircleDataSource();

            model = new GasDriveCircleSelectionDialogViewModel();
            // A missing pressure factor defaults to 1.0.
            model.PressureFactor = pressureFactor ?? 1.0f;
            // With no selection, the first item that passes the filters is used; this is null when
            // nothing passes.
            model.Selected = selected ?? driveCircleManager.Where(item => filters.Values.All(pred => pred(item))).FirstOrDefault();
            // The direction row is shown only when the caller supplies a direction.
            model.MeterDirectionVisible = selectedDirection.HasValue;
            if (model.MeterDirectionVisible)
            {
                model.MeterDirection = selectedDirection;
                model.MeterDirectionText = Properties.Resources.ResourceManager.GetEnumString(
                    selectedDirection.Value, Properties.Resources.Culture);
}
            // This cast requires the view to also implement ISynchronizer.
            model.Synchronizer = (ISynchronizer)view;

            //pass the model to the view
            view.DataContext = model;
            // Returns null when the view is dismissed, so callers must handle null as a
            // cancellation.
            view.CanCancel = canCancel;

            //display the view
            if (!view.Display())
                return null;

            //return the selected
            return model;
        }

        /// <summary>
        /// called when the filter changes on the view.
        /// </summary>
        private void OnChangeFilter(object sender, EventArgs<Action<System.Collections.Generic.IDictionary<string, System.Func<GasDriveCircle, bool>>>> e)
        {
            //ask which become involved
            e.Value(filters);

            //refresh the backing data of the view
            UpdateGasDriveCircleDataSource();
        }

        /// <summary>
        /// called when the user requests the select direction list.
        /// </summary>
        private void OnSelectDirection(object sender, EventArgs e)
        {
            // The choices are offered in a fixed order, clockwise first. The current direction is
            // preselected when it matches one of them.
            var list = new List<FieldItem<MeterDirection>>();
            list.Add(new FieldItem<MeterDirection>(MeterDirection.Clockwise,
                Properties.Resources.ResourceManager.GetEnumString(MeterDirection.Clockwise, Properties.Resources.Culture)));
            list.Add(new FieldItem<MeterDirection>(MeterDirection.CounterClockwise,
                Properties.Resources.ResourceManager.GetEnumString(MeterDirection.CounterClockwise, Properties.Resources.Culture)));

            FieldItem<MeterDirection> selectedItem = selectionDialogDisplayer.Select(
                Properties.Resources.Select_Meter_Direction, list,
                list.FirstOrDefault(item => item.Value == model.MeterDirection));
            // A null result means the picker was dismissed, so the current direction is kept.
            if (selectedItem != null)
            {
                model.MeterDirection = selectedItem.Value;
                model.MeterDirectionText = selectedItem.DisplayName;
}
        }

        /// <summary>
        /// Keeps the backing store of data up to date with the data model.
        /// </summary>
        private void UpdateGasDriveCircleDataSource()
        {
            // The filtered list is copied with ToList, so the view gets a fixed snapshot and not a
            // lazy query.
            view.GasDriveCircleDataSource = driveCircleManager.Where(
                item => filters.Values.All(pred => pred(item))).ToList();
        }

        /// <summary>
        /// called to cleanup the managed resources of the presenter.
        /// </summary>
        protected override void DisposeManaged()
        {
            // Event handlers are unhooked before the view is disposed.
            if (view != null)
            {
                view.ChangeFilter -= OnChangeFilter;
                view.SelectMeterDirection -= OnSelectDirection;
                view.SafeDispose();
                view = null;
            }
            if (model != null)
            {
                // The model may outlive the presenter, so it is pointed at a no-op synchronizer
                // instead of the disposed view.
                model.Synchronizer = NullSynchronizer.Instance;
                model = null;
            }
            driveCircleManager = null;
            filters = null;
        }
    }
}
