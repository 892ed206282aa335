
namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    /// <summary>
    /// ViewModel for custom permlog events used in OrionMe radio raw tab page.
    /// </summary>
    public class OrionRadioRawTabPageViewModel : SynchronizedBaseEntity
    {
        #region Properties
        /// <summary>
        /// Source property used in OrionMeRadioRawTabpage
        /// </summary>
        public uint? Source
        {
            get
            {
                return source;
            }
            set
            {
                // Set stores the value and raises a change through SynchronizedBaseEntity, so
                // bound controls update.
                Set(ref source, value);
            }
        }
        /// <summary>
        /// SendEnabled property used in OrionMeRadioRawTabPage.
        /// </summary>
        public bool SendEnabled
        {
            get
            {
                return sendEnabled;
            }
            set
            {
                Set(ref sendEnabled, value);
            }
        }
        #endregion

        #region Fields
        private bool sendEnabled;
        private uint? source;
        #endregion
    }
}
