/*
 * Contract for a GPS source that exposes its latest location, time, heading, speed and satellite
 * count as nullable readings. It raises an event when each of these changes or when a raw NMEA
 * packet arrives.
 */
using System;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.Communications
{
    public interface IGpsCommunication : IDisposable
    {
        GpsLocation CurrentLocation { get; }
        DateTime? CurrentTime { get; }
        double? Heading { get; }
        double? Velocity { get; }
        int? SatelliteCount { get; }

        event EventHandler<EventArgs<GpsLocation>> LocationChanged;
        event EventHandler<EventArgs<DateTime?>> TimeChanged;
        event EventHandler<EventArgs<NmeaFramingPacket>> PacketReceived;
        event EventHandler<EventArgs<Double>> HeadingChanged;
        event EventHandler<EventArgs<Double>> VelocityChanged;
        
    }
}
