/*
 * Holds one position fix whose capture time and coordinates may each be left unset.
 */
using System;

namespace CalvaVo.FieldSoftware.Model {
    
    public class GpsLocation {

        #region Properties

        public DateTime? CapturedOn { get; set; }

        public Double? Latitude { get; set; }

        public Double? Longitude { get; set; }

        #endregion

    }

}
