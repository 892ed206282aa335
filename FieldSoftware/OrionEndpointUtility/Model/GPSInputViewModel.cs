/*
 * Holds the state of a GPS coordinate entry form: an optional latitude and longitude, flags for
 * manual entry and for whether editing and the OK action are enabled, and status and title text.
 * Every setter stores its value through the inherited Set call and passes its own property name as
 * a string literal.
 */
using System;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class GPSInputViewModel : SynchronizedBaseEntity
    {
        private bool editEnabled;
        private Nullable<double> latitude;
        private Nullable<double> longitude;
        private bool manualEntry;
        private bool okEnabled;
        private String statusText;
        private String titleText;

        public Boolean EditEnabled
        {
            get { return editEnabled; }
            set { this.Set(ref editEnabled, value, "EditEnabled"); }
        }

        /// <summary>
        /// Nullable, so the form can hold no coordinate at all; readers must check for null before
        /// using the value.
        /// </summary>
        public Nullable<Double> Latitude
        {
            get { return latitude; }
            // The name string is not tied to the property by the compiler, so a rename must update
            // the literal by hand.
            set { this.Set(ref latitude, value, "Latitude"); }
        }

        public Nullable<Double> Longitude
        {
            get { return longitude; }
            set { this.Set(ref longitude, value, "Longitude"); }
        }

        public Boolean ManualEntry
        {
            get { return manualEntry; }
            set { this.Set(ref manualEntry, value, "ManualEntry"); }
        }

        public Boolean OkEnabled
        {
            get { return okEnabled; }
            set { this.Set(ref okEnabled, value, "OkEnabled"); }
        }

        public String StatusText
        {
            get { return statusText; }
            set { this.Set(ref statusText, value, "StatusText"); }
        }

        public String TitleText
        {
            get { return titleText; }
            set { this.Set(ref titleText, value, "TitleText"); }
        }
    }
}
