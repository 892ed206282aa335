namespace CalvaVo.FieldSoftware.View
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// ADE extended status: the status values and the two changes it offers.
    /// </summary>
    public class ADEExtendedStatusControl : PropertyGridStatusControl, IAdeExtendedStatusControl
    {
        private const string changeMeterSizeAndTypeKey = "ADEExtendedStatusControl.ChangeMeterSizeAndType";
        private const string changeUnitOfMeasureKey = "ADEExtendedStatusControl.ChangeUnitOfMeasure";

        public ADEExtendedStatusControl()
        {
            AddButton("Change Meter Size and Type", changeMeterSizeAndTypeKey);
            AddButton("Change Unit of Measure", changeUnitOfMeasureKey);
        }

        public event EventHandler ChangeMeterSizeAndType
        {
            add { Events.AddHandler(changeMeterSizeAndTypeKey, value); }
            remove { Events.RemoveHandler(changeMeterSizeAndTypeKey, value); }
        }

        public event EventHandler ChangeUnitOfMeasure
        {
            add { Events.AddHandler(changeUnitOfMeasureKey, value); }
            remove { Events.RemoveHandler(changeUnitOfMeasureKey, value); }
        }
    }
}
