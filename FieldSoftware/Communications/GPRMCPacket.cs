/*
 * Turns the comma-separated fields of an NMEA RMC sentence into typed values: time and date
 * (fields 0 and 8), status, latitude and longitude each with a hemisphere letter, speed, track
 * angle and magnetic variation.
 */
using System;

namespace CalvaVo.FieldSoftware.Communications
{
	public class GPRMCPacket
	{
		public GPRMCPacket(NmeaFramingPacket packet)
		{
			DateCaptured = GpsHelper.ParseDateTime(packet.Fields[8], packet.Fields[0]);
			Status = packet.Fields[1];
			Latitude = GpsHelper.ParseGeographicCoordinate(packet.Fields[2], packet.Fields[3]);
			Longitude = GpsHelper.ParseGeographicCoordinate(packet.Fields[4], packet.Fields[5]);
			Speed = packet.Fields[6].ToDouble();
			TrackAngle = packet.Fields[7].ToDouble();
			// A "W" direction negates the variation, e.g. "3.1","W" gives -3.1; a null parse stays
			// null.
			MagneticVariation = packet.Fields[10] == "W" ? -packet.Fields[9].ToDouble() : packet.Fields[9].ToDouble();
		}
		public DateTime? DateCaptured { get; private set; }
		public String Status { get; private set; }
		public double? Latitude { get; private set; }
		public double? Longitude { get; private set; }
		public double? Speed { get; private set; }
		public double? TrackAngle { get; private set; }
		public double? MagneticVariation { get; private set; }
	}
}
