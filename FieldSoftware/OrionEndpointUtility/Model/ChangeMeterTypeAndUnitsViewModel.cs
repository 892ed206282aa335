/*
 * Holds the state of the meter type and units dialog: two lists of choices, the item chosen from
 * each, a flag for the dialog's actions and the IR data being programmed. Every property except
 * IRData stores its value through the base class's Set, passing its own name as a string. If a
 * property is renamed, that string must be changed with it.
 */
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    /// <summary>
    /// Screen state of the meter type and units dialog: the choices, the selection and the IR
    /// data of the endpoint it programs.
    /// </summary>
    public class ChangeMeterTypeAndUnitsViewModel : SynchronizedBaseEntity
    {
        private IList<CalvaVo.FieldSoftware.FieldItem<MeterSizeAndType>> meterSizeAndTypeDataSource;
        private IList<CalvaVo.FieldSoftware.FieldItem<UnitOfMeasure>> unitOfMeasureDataSource;
        private CalvaVo.FieldSoftware.FieldItem<MeterSizeAndType> selectedMeterSizeAndType;
        private CalvaVo.FieldSoftware.FieldItem<UnitOfMeasure> selectedUnitOfMeasure;
        /// <summary>
        /// Starts as true, so the dialog's actions are enabled until something sets ActionsEnabled
        /// to false.
        /// </summary>
        private bool actionsEnabled = true;

        public IList<CalvaVo.FieldSoftware.FieldItem<MeterSizeAndType>> MeterSizeAndTypeDataSource
        {
            get { return meterSizeAndTypeDataSource; }
            set { Set(ref meterSizeAndTypeDataSource, value, "MeterSizeAndTypeDataSource"); }
        }

        public IList<CalvaVo.FieldSoftware.FieldItem<UnitOfMeasure>> UnitOfMeasureDataSource
        {
            get { return unitOfMeasureDataSource; }
            set { Set(ref unitOfMeasureDataSource, value, "UnitOfMeasureDataSource"); }
        }

        /// <summary>
        /// The selection is stored apart from its list, and nothing here checks that the selected
        /// item is one of MeterSizeAndTypeDataSource's items.
        /// </summary>
        public CalvaVo.FieldSoftware.FieldItem<MeterSizeAndType> SelectedMeterSizeAndType
        {
            get { return selectedMeterSizeAndType; }
            set { Set(ref selectedMeterSizeAndType, value, "SelectedMeterSizeAndType"); }
        }

        public CalvaVo.FieldSoftware.FieldItem<UnitOfMeasure> SelectedUnitOfMeasure
        {
            get { return selectedUnitOfMeasure; }
            set { Set(ref selectedUnitOfMeasure, value, "SelectedUnitOfMeasure"); }
        }

        public bool ActionsEnabled
        {
            get { return actionsEnabled; }
            set { Set(ref actionsEnabled, value, "ActionsEnabled"); }
        }

        /// <summary>
        /// A plain auto-property: unlike the others it does not go through Set.
        /// </summary>
        public OrionIRData IRData { get; set; }
    }
}
