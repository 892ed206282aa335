using System;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.Communications
{
    public class GPGGAPacket
    {
        public GPGGAPacket(NmeaFramingPacket packet)
        {
            // A GGA sentence carries only a time of day, so no date field is passed in.
            this.DateCaptured = GpsHelper.ParseDateTime(null, packet.Fields[0]);
            this.Latitude = GpsHelper.ParseGeographicCoordinate(packet.Fields[1], packet.Fields[2]);
            this.Longitude = GpsHelper.ParseGeographicCoordinate(packet.Fields[3], packet.Fields[4]);
            // The integer is cast straight to the enum, so a quality code above 8 gives an unnamed
            // enum value.
            this.FixQuality = (GpsFixQuality?)packet.Fields[5].ToInt32();
            this.SatelliteCount = packet.Fields[6].ToInt32();
            this.HorizontalDOP = packet.Fields[7].ToDouble();
            this.Altitude = packet.Fields[8].ToDouble();
            // Indices 9 and 11 are skipped; in a GGA sentence they hold the unit letters for
            // altitude and geoid height.
            this.GeoIdHeight = packet.Fields[10].ToDouble();
            this.LastDGPSUpdate = packet.Fields[12].ToInt32();
            this.DGPSStationID = packet.Fields[13];
        }

        public DateTime? DateCaptured { get; private set; }
        public double? Latitude { get; private set; }
        public double? Longitude { get; private set; }
        public GpsFixQuality? FixQuality { get; private set; }
        public int? SatelliteCount { get; private set; }
        public double? HorizontalDOP { get; private set; }
        public double? Altitude { get; private set; }
        public double? GeoIdHeight { get; private set; }
        public int? LastDGPSUpdate { get; private set; }
        public string DGPSStationID { get; private set; }
    }
}
