/*
 * Turns the raw bytes of a GPS link into NMEA sentences and keeps the latest fix, time, heading,
 * speed and satellite count from them. Bytes arrive through DataReceived and go under scannerLock
 * into a PacketScanner; each framed sentence comes back to OnPacketFramed, which parses GGA, RMC
 * and ZDA by type. Location and time go through UpdateLocation and UpdateTime, which ignore
 * missing values. Dispose detaches from the link and drops the scanner, after which incoming data
 * is ignored.
 */
using System;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// A GPS receiver on a raw link: received bytes are framed into NMEA sentences by a
    /// PacketScanner; GGA, RMC and ZDA sentences keep the properties and raise the changed events.
    /// Sentences with a wrong or missing checksum are passed on by PacketReceived only.
    /// </summary>
    public class GpsCommunication : IGpsCommunication
    {
        #region Fields

        private IRawCommunications communications;

        private PacketScanner scanner;

        /// <summary>
        /// Held while feeding the scanner and while disposing, so Dispose cannot clear the scanner
        /// in the middle of a Process call.
        /// </summary>
        private readonly object scannerLock = new object();

        #endregion

        #region Constructors

        public GpsCommunication(IRawCommunications communications)
        {
            if (communications == null)
            {
                throw new ArgumentNullException("communications");
            }
            this.communications = communications;
            this.scanner = new PacketScanner(OnPacketFramed);
            // Every sentence starts with '$' and ends with CRLF.
            this.scanner.AddFramingStrategy(new byte[] { (byte)'$' }, header => new NmeaFramingPacket(header));
            // Subscribed last, once the scanner is ready to take bytes.
            this.communications.DataReceived += OnDataReceived;
        }

        #endregion

        #region Properties

        public GpsLocation CurrentLocation { get; private set; }

        public DateTime? CurrentTime { get; private set; }

        public double? Heading { get; private set; }

        public double? Velocity { get; private set; }

        public int? SatelliteCount { get; private set; }

        #endregion

        #region Events

        public event EventHandler<EventArgs<GpsLocation>> LocationChanged;

        public event EventHandler<EventArgs<DateTime?>> TimeChanged;

        public event EventHandler<EventArgs<NmeaFramingPacket>> PacketReceived;

        public event EventHandler<EventArgs<Double>> HeadingChanged;

        public event EventHandler<EventArgs<Double>> VelocityChanged;

        #endregion

        #region Methods

        private void OnDataReceived(object sender, EventArgs<byte[]> e)
        {
            if (e.Value == null || e.Value.Length == 0)
            {
                return;
            }
            lock (scannerLock)
            {
                // After Dispose the scanner is null, so data arriving late is dropped.
                if (scanner != null)
                {
                    scanner.Process(e.Value);
                }
            }
        }

        private void OnPacketFramed(FramingPacket framingPacket)
        {
            var packet = framingPacket as NmeaFramingPacket;
            if (packet == null)
            {
                return;
            }

            // Raised for every framed sentence before the validity check.
            Raise(PacketReceived, packet);
            if (!packet.IsValid)
            {
                return;
            }

            // Any talker (GP, GN, GL...) is accepted; the sentence type decides the parsing.
            switch (packet.Type)
            {
                case "GGA":
                    var gga = new GPGGAPacket(packet);
                    // Taken from every valid GGA sentence whatever its fix quality, and raises no
                    // event.
                    SatelliteCount = gga.SatelliteCount;
                    if (gga.FixQuality.HasValue && gga.FixQuality.Value != GpsFixQuality.Invalid)
                    {
                        UpdateLocation(gga.Latitude, gga.Longitude, gga.DateCaptured);
                    }
                    break;
                case "RMC":
                    var rmc = new GPRMCPacket(packet);
                    // Time is taken whether or not the fix is active; only location, heading and
                    // speed wait for status "A".
                    UpdateTime(rmc.DateCaptured);
                    // Status "A" is an active fix, "V" a void one.
                    if (string.Equals(rmc.Status, "A"))
                    {
                        UpdateLocation(rmc.Latitude, rmc.Longitude, rmc.DateCaptured);
                        // Heading and velocity events fire only when the value differs from the
                        // one kept, e.g. a track angle of 90.0 following 90.0 raises nothing.
                        if (rmc.TrackAngle.HasValue && rmc.TrackAngle != Heading)
                        {
                            Heading = rmc.TrackAngle;
                            Raise(HeadingChanged, rmc.TrackAngle.Value);
                        }
                        if (rmc.Speed.HasValue && rmc.Speed != Velocity)
                        {
                            Velocity = rmc.Speed;
                            Raise(VelocityChanged, rmc.Speed.Value);
                        }
                    }
                    break;
                case "ZDA":
                    UpdateTime(new GPZDAPacket(packet).UtcValue);
                    break;
            }
        }

        private void UpdateLocation(double? latitude, double? longitude, DateTime? capturedOn)
        {
            // A fix missing either coordinate leaves the current location untouched.
            if (!latitude.HasValue || !longitude.HasValue)
            {
                return;
            }
            var current = CurrentLocation;
            // Same coordinates: the existing object's CapturedOn is updated in place and no event
            // is raised, so a listener holding that object sees the new time.
            if (current != null && current.Latitude == latitude && current.Longitude == longitude)
            {
                current.CapturedOn = capturedOn;
                return;
            }
            // New coordinates get a new object, so the one handed to earlier listeners keeps its
            // old values.
            CurrentLocation = new GpsLocation { Latitude = latitude, Longitude = longitude, CapturedOn = capturedOn };
            Raise(LocationChanged, CurrentLocation);
        }

        private void UpdateTime(DateTime? time)
        {
            if (!time.HasValue)
            {
                return;
            }
            // No comparison here, so TimeChanged fires for every RMC or ZDA time, even a repeated
            // one.
            CurrentTime = time;
            Raise(TimeChanged, time);
        }

        private void Raise<T>(EventHandler<EventArgs<T>> handler, T value)
        {
            // The event delegate is passed in as an argument, so this check tests the value read
            // at the call.
            if (handler != null)
            {
                handler(this, new EventArgs<T>(value));
            }
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            lock (scannerLock)
            {
                // The null check makes a second Dispose do nothing.
                if (communications != null)
                {
                    communications.DataReceived -= OnDataReceived;
                    communications.SafeDispose();
                    communications = null;
                }
                scanner = null;
            }
        }

        #endregion
    }
}
