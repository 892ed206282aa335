using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.Model
{
    /// <summary>
    /// Editable view of an RTRExtendedStatus: the meter information and the RTR flags.
    /// </summary>
    public class RtrExtendedStatusViewModel : MeterInformationExtendedStatusViewModel
    {
        public RtrExtendedStatusViewModel(RTRExtendedStatus status)
            : base(status, status.Leak, status.NoUsage, status.Tamper, status.MeterSizeAndType, status.UnitOfMeasure)
        {
            this.Status = status;
        }

        public RTRExtendedStatus Status { get; set; }
    }
}
