/*
 * Holds the state of an IR programming page for binding: visibility and enable flags, a
 * read-success flag, the current IRData and a transmitter identity. Each setter hands its backing
 * field, the new value and the property's own name to the inherited Set. Keep that string in step
 * when renaming a property. No property here changes another, so any logic linking the flags lives
 * with whoever sets them.
 */
namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class OrionIRProgramingPageViewModel : SynchronizedBaseEntity
    {
        private bool advancedFunctionsVisible;
        private bool extendedStatusVisible;
        private OrionIRData iRData;
        private bool readEnabled;
        private bool readSuccessfull;
        private bool readVisible;
        private bool readingDetailsVisible;
        private int transmitterIdentity;
        private bool v5FunctionsVisible;

        public OrionIRProgramingPageViewModel()
        {
            // Only the read control starts enabled and visible. Every other flag starts false,
            // IRData starts null and TransmitterIdentity starts at 0.
            readEnabled = true;
            readVisible = true;
        }

        public bool AdvancedFunctionsVisible
        {
            get { return advancedFunctionsVisible; }
            set { Set(ref advancedFunctionsVisible, value, "AdvancedFunctionsVisible"); }
        }

        public bool ExtendedStatusVisible
        {
            get { return extendedStatusVisible; }
            set { Set(ref extendedStatusVisible, value, "ExtendedStatusVisible"); }
        }

        public OrionIRData IRData
        {
            get { return iRData; }
            set { Set(ref iRData, value, "IRData"); }
        }

        public bool ReadEnabled
        {
            get { return readEnabled; }
            set { Set(ref readEnabled, value, "ReadEnabled"); }
        }

        public bool ReadSuccessfull
        {
            get { return readSuccessfull; }
            set { Set(ref readSuccessfull, value, "ReadSuccessfull"); }
        }

        public bool ReadVisible
        {
            get { return readVisible; }
            set { Set(ref readVisible, value, "ReadVisible"); }
        }

        public bool ReadingDetailsVisible
        {
            get { return readingDetailsVisible; }
            set { Set(ref readingDetailsVisible, value, "ReadingDetailsVisible"); }
        }

        /// <summary>
        /// Stored as a plain int; nothing in this class limits its range.
        /// </summary>
        public int TransmitterIdentity
        {
            get { return transmitterIdentity; }
            set { Set(ref transmitterIdentity, value, "TransmitterIdentity"); }
        }

        public bool V5FunctionsVisible
        {
            get { return v5FunctionsVisible; }
            set { Set(ref v5FunctionsVisible, value, "V5FunctionsVisible"); }
        }
    }
}
