/*
 * Holds the values shown on the time verification page: a base date, a notification line, the
 * clock text and whether GPS time is used. Each setter goes through the synchronized base entity's
 * Set with the property's name. The presenter listens to that property-change event.
 */
using System;
using CalvaVo.FieldSoftware;

namespace CalvaVo.FieldSoftware.Shell.Model
{
    public class TimeVerificationViewModel : SynchronizedBaseEntity
    {
        private DateTime? baseDateTime;
        private string notificationText;
        private string timeText;
        private bool useGps;

        public TimeVerificationViewModel()
        {
            // The presenter treats any clock at or before this value as wrong, so changing it
            // moves the point the device clock must pass before OK is enabled.
            BaseDateTime = new DateTime(2014, 7, 8);
        }

        public DateTime? BaseDateTime
        {
            get
            {
                return baseDateTime;
            }
            set
            {
                Set(ref baseDateTime, value, "BaseDateTime");
            }
        }

        public string NotificationText
        {
            get
            {
                return notificationText;
            }
            set
            {
                Set(ref notificationText, value, "NotificationText");
            }
        }

        public string TimeText
        {
            get
            {
                return timeText;
            }
            set
            {
                Set(ref timeText, value, "TimeText");
            }
        }

        public bool UseGps
        {
            get
            {
                return useGps;
            }
            set
            {
                Set(ref useGps, value, "UseGps");
            }
        }

    }
}
