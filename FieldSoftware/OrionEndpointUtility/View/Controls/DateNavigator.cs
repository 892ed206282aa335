/*
 * Combines a date picker with period and arrow buttons into one navigator that reports changes
 * through two events. The selected period is kept only as the LightGray back color of one button
 * in buttonNames, keyed by the same strings as the buttons' Tag values. The previous and next
 * buttons step the picker by a unit chosen from that highlight. Every change to the picker's value
 * runs through OnDatePickerValueChanged, which raises SelectedDateTimeChanged. Period clicks move
 * the highlight and raise SelectedTimePeriodChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View.Controls
{
    /// <summary>
    /// Class that handles the navigation of the data display. Allows the user to control what data will be shown by the navigator.
    /// </summary>
    public partial class DateNavigator : UserControl
    {

        public DateTime changedDateTime { get; set; }
        /// <summary>
        /// Maps each period key to its button; it is filled in the constructor because the buttons
        /// exist only after InitializeComponent.
        /// </summary>
        Dictionary<string, Button> buttonNames;
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        /// <summary>
        /// Sentinel value: the ChangedDateTime setter ignores any assignment equal to DateTime's
        /// default value.
        /// </summary>
        public DateTime defaultDT = new DateTime();

        /// <summary>
        /// Constructor for the DateNavigator Class
        /// <para>Initializes its base components.</para>
        /// </summary>
        public DateNavigator()
        {
            InitializeComponent();
            buttonNames = new Dictionary<string, Button>();
            buttonNames.Add("day", btnDay);
            buttonNames.Add("hour", btnHour);
            buttonNames.Add("month", btnMonth);
            buttonNames.Add("year", btnYear);
        }

        public DateTime ChangedDateTime
        {
            get { return dtDatePicker.Value; }
            set
            {
                if (value != defaultDT)
                {
                    dtDatePicker.Value = value;
                }
            }
        }

        public bool PrevNavEnable
        {
            get { return btnPrev.Enabled; }
            set { btnPrev.Enabled = value; }
        }

        public bool NextNavEnable
        {
            get { return btnNext.Enabled; }
            set { btnNext.Enabled = value; }
        }

        /// <summary>
        /// Returns the key of the LightGray button, or null when none is highlighted. The setter
        /// throws ArgumentException for an unknown key and sets every other button back to white,
        /// so at most one stays highlighted.
        /// </summary>
        public string SelectedTimePeriod
        {
            get
            {
                return buttonNames.FirstOrDefault(item => item.Value.BackColor == Color.LightGray).Key;
            }
            set
            {
                if (!(buttonNames.ContainsKey(value)))
                {
                    throw new ArgumentException();
                }
                buttonNames[value].BackColor = Color.LightGray;
                foreach (var item in buttonNames.Where(item => item.Key != value))
                {
                    item.Value.BackColor = Color.White;
                }

            }
        }
        public event EventHandler<EventArgs<DateTime>> SelectedDateTimeChanged;
        public event EventHandler<EventArgs<string>> SelectedTimePeriodChanged;

        #region Helpers
        /// <summary>
        /// Moves the picker by amount units, picked from the highlighted period: day steps by
        /// months, hour by days and month by years. With year or nothing highlighted, the date
        /// stays as it is. For example, with day highlighted and amount -1, 16 Dec becomes 16 Nov.
        /// </summary>
        private void SetDateChange(int amount)
        {
            if (buttonNames["day"].BackColor == Color.LightGray)
            {
                dtDatePicker.Value = dtDatePicker.Value.AddMonths(amount);
            }
            else if (buttonNames["hour"].BackColor == Color.LightGray)
            {
                dtDatePicker.Value = dtDatePicker.Value.AddDays(amount);
            }
            else if (buttonNames["month"].BackColor == Color.LightGray)
            {
                dtDatePicker.Value = dtDatePicker.Value.AddYears(amount);
            }
            else
            {
                dtDatePicker.Value = dtDatePicker.Value;
            }
        }
        #endregion
        private void OnPrevClick(object sender, EventArgs e)
        {
            // The message is shown, but the step below still runs afterwards.
            if (!PrevNavEnable)
            {
                MessageBox.Show(this, "No Data available", "Warnig!");
            }
            SetDateChange(-1);
        }

        private void OnTodayClick(object sender, EventArgs e)
        {
            dtDatePicker.Value = DateTime.Now;
        }

        private void OnNextClick(object sender, EventArgs e)
        {
            SetDateChange(1);
        }

        private void OnDatePickerValueChanged(object sender, EventArgs e)
        {
            EventHandler<EventArgs<DateTime>> handler = SelectedDateTimeChanged;
            // Writes the picker's current value back into the picker through the property.
            ChangedDateTime = dtDatePicker.Value;
            if (handler != null)
            {
                handler(sender, new EventArgs<DateTime>(dtDatePicker.Value));
            }
        }

        private void OnTimePeriodClick(object sender, EventArgs e)
        {
            // Finds the clicked button's key by reference. The highlight is set before the event
            // fires, so handlers that read SelectedTimePeriod see the new period.
            var key = buttonNames.FirstOrDefault(item => item.Value == sender);
            SelectedTimePeriod = key.Key;
            EventHandler<EventArgs<string>> handler = SelectedTimePeriodChanged;
            if (handler != null)
            {
                handler(sender, new EventArgs<string>(key.Key));
            }
            dtDatePicker.Value = ChangedDateTime;
        }
    }
}
