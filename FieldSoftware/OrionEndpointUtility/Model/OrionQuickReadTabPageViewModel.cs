/*
 * Holds the bindable state of a quick-read tab page: counts, enable flags, button colours and
 * fonts, and two lists of readings, one for all readings and one for unique readings. Every setter
 * passes the backing field, the new value and the property's own name to the inherited Set. The
 * elapsed-time setter also reports Duration as changed, because Duration has no field of its own
 * and is computed from it. ReadingsLocker is a single object created once per instance, available
 * as a shared lock for code that works on the lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class OrionQuickReadTabPageViewModel : SynchronizedBaseEntity
    {
        /// <summary>
        /// Duration treats this value as thousandths and rounds it up to whole units.
        /// </summary>
        private Nullable<long> ellaspedCommunications;
		private bool enableDetails;
		private bool enableSave;
        private Color orionCeButtonColor;
        private Font orionCeButtonFont;
        private bool enableOrionMe;
        private bool enableOrionCe;
        private Color orionMeButtonColor;
        private Font orionMeButtonFont;
        /// <summary>
        /// All readings received. UniqueReadings holds the filtered counterpart.
        /// </summary>
        private BindingList<MobileMessageViewModel> readings;
        private Nullable<Int32> serialNumberCount;
        private String serialNumberCountText;
        private Nullable<UInt32> serialNumberFilter;
        private Nullable<Int32> totalCount;
        private Boolean unique;
        private Boolean uniqueEnabled;
        private BindingList<MobileMessageViewModel> uniqueReadings;
        /// <summary>
        /// Serial numbers already represented in UniqueReadings.
        /// </summary>
        private List<UInt32> uniqueSerialNumbers;
        /// <summary>
        /// The lists start empty rather than null, so bound controls and callers can add to them at
        /// once. The unique view starts selected and enabled.
        /// </summary>
        public OrionQuickReadTabPageViewModel()
        {
            readings = new BindingList<MobileMessageViewModel>();
            serialNumberCountText = "Count - Unique S/Ns";
            unique = true;
            uniqueEnabled = true;
            uniqueReadings = new BindingList<MobileMessageViewModel>();
            uniqueSerialNumbers = new List<UInt32>();
            ReadingsLocker = new Object();
        }
        public Nullable<Int64> Duration
        {
            get
            {
                // Dividing by 1000M keeps the fraction before rounding up, e.g. 2500 gives 2.5 and
                // then 3, 1 gives 1, and 0 gives 0. A value whose quotient exceeds Int32.MaxValue
                // makes the decimal-to-Int32 cast throw OverflowException.
                Nullable<Int32> elapsedCount = !ellaspedCommunications.HasValue ? default(Nullable<Int32>) : (Int32)Math.Ceiling(ellaspedCommunications.Value / 1000M);
                // Widens the whole-unit count back to Int64. A null elapsed time gives a null
                // Duration.
                return elapsedCount != null ? (Int64)elapsedCount : default(Nullable<Int64>);
            }
        }
        public Nullable<Int64> EllaspedCommunications
        {
            get { return ellaspedCommunications; }
            set
            {
                Set(ref ellaspedCommunications, value, "EllaspedCommunications");
                // Duration has no setter, so this is the only place its change is announced. The
                // notice is raised even when Set finds the value unchanged.
                OnPropertyChanged("Duration");
            }
        }
        public Boolean EnableDetails
        {
            get { return enableDetails; }
            set { Set(ref enableDetails, value, "EnableDetails"); }
        }
        public Boolean EnableSave
        {
            get { return enableSave; }
            set { Set(ref enableSave, value, "EnableSave"); }
        }
        public Boolean EnableOrionCe
        {
            get { return enableOrionCe; }
            set { Set(ref enableOrionCe, value, "EnableOrionCe"); }
        }
        public Color OrionCeButtonColor
        {
            get { return orionCeButtonColor; }
            set { Set(ref orionCeButtonColor, value, "OrionCeButtonColor"); }
        }
        public Font OrionCeButtonFont
        {
            get { return orionCeButtonFont; }
            set { Set(ref orionCeButtonFont, value, "OrionCeButtonFont"); }
        }
        public Boolean EnableOrionMe
        {
            get { return enableOrionMe; }
            set { Set(ref enableOrionMe, value, "EnableOrionMe"); }
        }
        public Color OrionMeButtonColor
        {
            get { return orionMeButtonColor; }
            set { Set(ref orionMeButtonColor, value, "OrionMeButtonColor"); }
        }
        public Font OrionMeButtonFont
        {
            get { return orionMeButtonFont; }
            set { Set(ref orionMeButtonFont, value, "OrionMeButtonFont"); }
        }
        /// <summary>
        /// Replacing the whole list raises Readings, while adding to the existing list goes through
        /// the BindingList's own events.
        /// </summary>
        public BindingList<MobileMessageViewModel> Readings
        {
            get { return readings; }
            set { Set(ref readings, value, "Readings"); }
        }
        /// <summary>
        /// Assigned once in the constructor and never replaced, so every caller locks on the same
        /// object.
        /// </summary>
        public Object ReadingsLocker { get; private set; }
        public Nullable<Int32> SerialNumberCount
        {
            get { return serialNumberCount; }
            set { Set(ref serialNumberCount, value, "SerialNumberCount"); }
        }
        public String SerialNumberCountText
        {
            get { return serialNumberCountText; }
            set { Set(ref serialNumberCountText, value, "SerialNumberCountText"); }
        }
        /// <summary>
        /// Null means no serial-number filter value is set.
        /// </summary>
        public Nullable<UInt32> SerialNumberFilter
        {
            get { return serialNumberFilter; }
            set { Set(ref serialNumberFilter, value, "SerialNumberFilter"); }
        }
        public Nullable<Int32> TotalCount
        {
            get { return totalCount; }
            set { Set(ref totalCount, value, "TotalCount"); }
        }
        public Boolean Unique
        {
            get { return unique; }
            set { Set(ref unique, value, "Unique"); }
        }
        public Boolean UniqueEnabled
        {
            get { return uniqueEnabled; }
            set { Set(ref uniqueEnabled, value, "UniqueEnabled"); }
        }
        public BindingList<MobileMessageViewModel> UniqueReadings
        {
            get { return uniqueReadings; }
            set { Set(ref uniqueReadings, value, "UniqueReadings"); }
        }
        public List<UInt32> UniqueSerialNumbers
        {
            get { return uniqueSerialNumbers; }
            set { Set(ref uniqueSerialNumbers, value, "UniqueSerialNumbers"); }
        }
    }
}
