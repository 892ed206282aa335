/*
 * Declares the operations an Orion CE IR connection offers: reading and setting the meter reading,
 * its ratio parts, rollover and status, fetching profile data, and starting, pausing or stopping
 * the radio. It extends IDisposable, so whoever creates an implementation must dispose of it when
 * finished.
 */
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Communications;
using System;

namespace CalvaVo.FieldSoftware.Orion
{
    public interface IOrionCeIRCommunications : IDisposable
    {
        /// <summary>
        /// This is the only getter that needs both an endpoint type and a serial number.
        /// </summary>
        OperatingMode GetOperatingMode( EndpointType endpointType, uint serialNumber );

        bool GetProfilingAbility();
        ushort GetProfileInterval();
        IEnumerable<OrionProfileRead> GetProfileReads( int days, ushort interval, int rollOver );
        IEnumerable<OrionProfileRead> GetProfileReads( int days, ushort interval, int rollOver, IProgressReporter reporter );
        ushort GetProfileReadsCount();

        uint GetReading( EndpointType endpointType );
        byte GetReadingRatioDenominator();
        byte GetReadingRatioNumerator();
        uint GetReadingRollover();
        uint GetSerialNumber( EndpointType endpointType );
        CeStatus GetStatus();
        void PauseRadio();
        void SetProfileInterval( ushort interval );

        void SetReading( uint reading, EndpointType endpointType );
        void SetReadingRatioDenominator( byte denomiator );
        void SetReadingRatioNumerator( byte numerator );
        void SetReadingRollover( uint rollover );
        void SetStatus( byte status );
        void StartRadio();
        void StopRadio();
        void StartHighPower( int minutes );
    }
}
