/*
 * Lets the user edit a gas endpoint's extended status: its drive circle, pressure factor and meter
 * direction. Attach must run first, because it builds the view model, matches a drive circle by
 * the stored index and binds the model to the view. The view's two events open selection dialogs
 * that update the model. AssignValues then writes the model back into a status as an index, a
 * rollover and counter fields.
 */
using System;
using System.Linq;
using System.Resources;
using System.Collections.Generic;

using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.Presenter
{
    /// <summary>
    /// Extended status presenter for the gas device.
    /// </summary>
    public class GasExtendedStatusControlPresenter : BasePresenter, ISpecificExtendedStatusDisplay
    {
        IGasExtendedStatusControl view;        
        IEnumerable<GasDriveCircle> gasDriveCircles;        
        ISelectionDialogDisplayer selectionDialogDisplayer;
        Func<GasDriveCircleSelectionDialogPresenter> gasDriveCircleSelectionFactory;
        /// <summary>
        /// Only Attach creates this. Both event handlers, AssignValues and ActionsEnabled
        /// dereference it, so none of them may run before Attach.
        /// </summary>
        GasExtendedStatusViewModel model;


        /// <summary>
        /// Initializes a new instance of the GasExtendedStatusControlPresenter class.
        /// </summary>
        /// <param name="view">Gas Extended Status control view.</param>
        /// <param name="gasDriveCircles">List of all available gas drive circles.</param>
        /// <param name="selectionDialogDisplayer">Displayer for the dialog used to select the gas drive circle.</param>
        /// <param name="gasDriveCircleSelectionFactory">
        /// Factory for GasDriveCircleSelectionDialogPresenter objects that will again allow for selection of the gas drive circle.
        /// </param>
        public GasExtendedStatusControlPresenter(
            IGasExtendedStatusControl view,            
            IEnumerable<GasDriveCircle> gasDriveCircles,            
            ISelectionDialogDisplayer selectionDialogDisplayer,
            Func<GasDriveCircleSelectionDialogPresenter> gasDriveCircleSelectionFactory)
        {
            this.view = view;            
            this.gasDriveCircles = gasDriveCircles;            
            this.selectionDialogDisplayer = selectionDialogDisplayer;
            this.gasDriveCircleSelectionFactory = gasDriveCircleSelectionFactory;            
            view.ChangeCulture(Resources.Culture);

            view.ChangeFilter += OnChangeDriveCircle;
            view.SelectMeterDirection += OnChangeMeterDirection;
        }        

        void OnChangeDriveCircle(object sender, EventArgs e)
        {
            // The dialog always receives null as its current selection, so the current pressure
            // factor and meter direction are passed instead.
            GasDriveCircle selected = null;
            
            using (var presenter = gasDriveCircleSelectionFactory())
            {
                var driveCircle = presenter.Display(selected, model.PressureFactor.ToFloat(), (MeterDirection)model.MeterDirectionValue);
                
                if (driveCircle != null)
                {
                    // The factor is kept as text with six decimals: 1.5 becomes "1.500000", with
                    // separators following the current culture.
                    model.PressureFactor = driveCircle.PressureFactor.ToString("N6");
                    model.MeterDirectionValue = driveCircle.MeterDirection.Value;
                    model.MeterDirection = driveCircle.MeterDirectionText;
                    model.DriveCircleValue = driveCircle.Selected;
                    model.DriveCircle = driveCircle.Selected.Description;
                }
            }
        }

        void OnChangeMeterDirection(object sender, EventArgs e)
        {
            // Lists every MeterDirection with its localized text. The preselected entry matches
            // the direction in the attached status, not one picked earlier through either dialog.
            var values = EnumExtensions.ToFieldItem<MeterDirection>(Resources.ResourceManager, Resources.Culture).ToList();
            var result = selectionDialogDisplayer.Select<FieldItem<MeterDirection>>(
                view,
                Resources.Select_Meter_Direction,
                values,
                values.FirstOrDefault(item => item.Value == model.Status.MeterDirection));
            // A null result leaves the model unchanged. Otherwise the numeric value and its
            // localized text are updated together.
            if (result != null)
            {
                model.MeterDirectionValue = result.Value;
                model.MeterDirection = Resources.ResourceManager.GetEnumString(model.MeterDirectionValue, Resources.Culture);
            }
        }

        #region ISpecificExtendedStatusDisplay
        public bool CanEdit
        {
            get { return true; }
        }

        public bool ActionsEnabled
        {
            set { model.ActionsEnabled = value; }
        }

        public void AssignValues(Status status)
        {
            var gasStatus = (GasExtendedStatus)status;
            // DriveCircleValue is assigned only by Attach, when a circle matched, or by the drive
            // circle dialog. The circle ID is cast down to a byte.
            gasStatus.DriveCircleIndex = (byte)model.DriveCircleValue.ID;
            gasStatus.MeterDirection = (MeterDirection)model.MeterDirectionValue;
            // This reverses Attach's division: circle rollover 1000 with factor 2.000000 gives
            // 500. A null factor counts as 1, and the cast to uint truncates any fraction.
            gasStatus.Rollover = (uint)(model.DriveCircleValue.Rollover / (model.PressureFactor.ToFloat() ?? 1d));
            gasStatus.CounterNumerator = model.DriveCircleValue.IndexIncrementCounts;
            gasStatus.CounterDenominator = model.DriveCircleValue.MeterPulsesPerIndexIncrement;            
        }

        public void Attach(Status status, IExtendedStatusForm view, bool editable)
        {
            var gasStatus = status as GasExtendedStatus;
            this.model = new GasExtendedStatusViewModel(gasStatus);
            var circle = gasDriveCircles.FirstOrDefault(item => item.ID == gasStatus.DriveCircleIndex);
            if (circle != null)
            {
                model.DriveCircle = model.DriveCirclePrevious = circle.Description;
                model.DriveCircleValue = circle;
                // The factor is circle rollover over status rollover, so 1000 / 500 gives
                // "2.000000". The Previous fields keep these starting values.
                model.PressureFactor = model.PressureFactorPrevious = ((float)circle.Rollover / (float)gasStatus.Rollover).ToString("N6");
            }
            else
            {
                // When no circle matches, both texts show Not_Set and DriveCircleValue is not
                // assigned here.
                model.DriveCircle = model.DriveCirclePrevious = Resources.Not_Set;
                model.PressureFactor = model.PressureFactorPrevious = Resources.Not_Set;                
            }
            model.IsEditable = editable;
            // The presenter's view serves as both the model's synchronizer and its binding target,
            // and is then placed into the extended status form.
            model.Synchronizer = this.view;            
            this.view.DataContext = this.model;
            view.Attach(this.view);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Both handlers are unhooked before the view is removed and disposed. Nulling the field
        /// makes a second dispose do nothing.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (view != null)
            {
                view.ChangeFilter -= OnChangeDriveCircle;
                view.SelectMeterDirection -= OnChangeMeterDirection;
                view.Remove();
                view.SafeDispose();
                view = null;
            }
        }
        #endregion
    }
}
