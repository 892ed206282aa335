/*
 * Lets the user change an encoder endpoint's meter size and type and its unit of measure. The
 * constructor subscribes to the control's two change events. Attach must run before those events
 * fire, because the handlers, AssignValues and ActionsEnabled all use the model it creates. Each
 * handler offers the enum's localized items and stores the user's choice in the model.
 * AssignValues later copies the stored raw values onto the status, and DisposeManaged unsubscribes
 * and releases the control.
 */
using System;
using System.Linq;
using System.Resources;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Orion.Presenter
{
  /// <summary>
  /// Extended status presenter for the encoder (ENC, HRE) endpoints: like the RTR one, it edits
  /// the meter size and type and the unit of measure.
  /// </summary>
  public class AdeExtendedStatusControlPresenter : BasePresenter, ISpecificExtendedStatusDisplay
  {
    private IAdeExtendedStatusControl view;
    private ISelectionDialogDisplayer selectionDialogDisplayer;
    private AdeExtendedStatusViewModel model;

    public AdeExtendedStatusControlPresenter(IAdeExtendedStatusControl view, ISelectionDialogDisplayer selectionDialogDisplayer)
    {
      this.view = view;
      this.selectionDialogDisplayer = selectionDialogDisplayer;
      view.ChangeCulture(Resources.Culture);

      view.ChangeMeterSizeAndType += OnChangeMeterSizeAndType;
      view.ChangeUnitOfMeasure += OnChangeUnitOfMeasure;
    }

    private void OnChangeMeterSizeAndType(object sender, EventArgs e)
    {
      // The item texts use Resources.Culture, the same culture the constructor applied to the
      // control.
      var items = EnumExtensions.ToFieldItem<MeterSizeAndType>(Resources.ResourceManager, Resources.Culture)
        .ToList();

      // The last argument preselects the status's current value; it is null when that value
      // matches none of the enum items.
      var selected = selectionDialogDisplayer.Select(view,
                                                     Resources.Select_Meter_Type_and_Size,
                                                     items,
                                                     items.FirstOrDefault(item => item.Value == model.Status.MeterSizeAndType));

      // A null result leaves the model untouched, so both the stored value and its text stay as
      // they were.
      if (selected != null)
      {
        // The raw value is what AssignValues writes back to the status; the localized string only
        // updates the displayed text.
        model.MeterSizeAndTypeValue = selected.Value;

        model.MeterSizeAndType = Resources.ResourceManager
          .GetEnumString<MeterSizeAndType>(model.MeterSizeAndTypeValue, Resources.Culture);

      }
    }

    private void OnChangeUnitOfMeasure(object sender, EventArgs e)
    {
      var items = EnumExtensions.ToFieldItem<UnitOfMeasure>(Resources.ResourceManager, Resources.Culture)
        .ToList();

      var selected = selectionDialogDisplayer.Select(view,
                                                     Resources.Select_Unit_of_Measure,
                                                     items,
                                                     items.FirstOrDefault(item => item.Value == model.Status.UnitOfMeasure));
      if (selected != null)
      {
        model.UnitOfMeasureValue = selected.Value;

        model.UnitOfMeasure = Resources.ResourceManager
          .GetEnumString<UnitOfMeasure>(model.UnitOfMeasureValue, Resources.Culture);

      }
    }

    #region ISpecificExtendedStatusDisplay interface
    /// <summary>
    /// Copies the edited values back; status must be an ADEExtendedStatus, the same type Attach
    /// expects.
    /// </summary>
    public void AssignValues(Status status)
    {
      ADEExtendedStatus adeStatus = status as ADEExtendedStatus;

      adeStatus.MeterSizeAndType = model.MeterSizeAndTypeValue;
      adeStatus.UnitOfMeasure = model.UnitOfMeasureValue;
    }

    public bool CanEdit
    {
      get { return true; }
    }

    public void Attach(Status status, IExtendedStatusForm view, bool editable)
    {
      // Attaching a second time replaces the model, so any edits made but not yet assigned are
      // lost.
      model = new AdeExtendedStatusViewModel(status as ADEExtendedStatus);
      model.IsEditable = editable;
      // The form passed in here becomes the model's synchronizer, not this presenter's own
      // control.
      model.Synchronizer = view;

      this.view.DataContext = model;
      view.Attach(this.view);
    }

    public bool ActionsEnabled
    {
      // This throws if it is set before Attach has created the model.
      set { model.ActionsEnabled = value; }
    }
    #endregion

    protected override void DisposeManaged()
    {
      // Setting view to null below turns any later dispose into a no-op.
      if (view != null)
      {
        // Unsubscribing first means the released control no longer holds references to this
        // presenter's handlers.
        view.ChangeMeterSizeAndType -= OnChangeMeterSizeAndType;
        view.ChangeUnitOfMeasure -= OnChangeUnitOfMeasure;

        view.Remove();
        view.SafeDispose();
        view = null;
      }
    }
  }
}
