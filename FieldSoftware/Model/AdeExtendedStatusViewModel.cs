using System.Resources;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Model
{
    /// <summary>
    /// Editable view of an ADEExtendedStatus: the meter information and, next to the RTR flags,
    /// the encoder flags, the dials and the encoder protocol.
    /// </summary>
    public class AdeExtendedStatusViewModel : MeterInformationExtendedStatusViewModel
    {
        public AdeExtendedStatusViewModel(ADEExtendedStatus status)
            : base(status, status.Leak, status.NoUsage, status.Tamper, status.MeterSizeAndType, status.UnitOfMeasure)
        {
            this.Status = status;
            this.badEncoder = status.BadEncoder;
            this.encoderError = status.EncoderError;
            this.reverseFlow = status.ReverseFlow;
            // An unknown dial count shows as a blank field, as on the ELCD status.
            this.dials = status.Dials == null || status.Dials == 0 ? string.Empty : status.Dials.ToString();
            this.encoderProtocol = Resources.ResourceManager.GetEnumString(status.EncoderProtocol, Resources.Culture);
        }

        public ADEExtendedStatus Status { get; set; }

        private bool badEncoder;
        public bool BadEncoder
        {
            get { return badEncoder; }
            set { this.Set(ref this.badEncoder, value); }
        }

        private string dials;
        public string Dials
        {
            get { return dials; }
            set { this.Set(ref this.dials, value); }
        }

        private bool encoderError;
        public bool EncoderError
        {
            get { return encoderError; }
            set { this.Set(ref this.encoderError, value); }
        }

        private string encoderProtocol;
        public string EncoderProtocol
        {
            get { return encoderProtocol; }
            set { this.Set(ref this.encoderProtocol, value); }
        }

        private bool reverseFlow;
        public bool ReverseFlow
        {
            get { return reverseFlow; }
            set { this.Set(ref this.reverseFlow, value); }
        }
    }
}
