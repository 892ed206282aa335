/*
 * Decodes Orion endpoint status bytes into Status objects and writes them back out. Parse chooses
 * a class by buffer length. For 2, 3 or 10 byte buffers it also reads an endpoint type from the
 * buffer with ReadData(1, 0, 5) and looks it up in one of the static creator tables filled by the
 * static constructor. Parse868 does the same for 10 byte long range buffers using its own table.
 * Subclasses read their flags from RawData when constructed, add indicators through
 * CollectStatusIndicators, and set bits back into RawData in Format, which WriteTo and ToArray
 * call before copying the bytes out.
 */
using CalvaVo.FieldSoftware.Collections;
using System;
using System.Collections.Generic;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// orion status
    /// </summary>
    /// <remarks>
    /// Port of ME Trio code
    /// Some IR commands return an orion status after the command is done. This object does the translation. 
    /// There is no formating done to a status created from a raw stream until the ToArray function is used.
    /// That way parsing for just a mobile status is quick.
    /// The full status creation is also quick because no parsing is done until it is requested
    /// </remarks>
    public class Status
    {
        /// <summary>
        /// Creators for mobile statuses (2 or 3 byte buffers), keyed by endpoint type; each entry
        /// builds the matching Status subclass from the raw bytes.
        /// </summary>
        private readonly static LazyDictionary<EndpointType, Func<byte[], Status>> meMobileStatusCreators;
        /// <summary>
        /// Creators for extended statuses (10 byte buffers passed to Parse).
        /// </summary>
        private readonly static LazyDictionary<EndpointType, Func<byte[], Status>> meExtendedStatusCreators;
        /// <summary>
        /// Creators for the 10 byte buffers passed to Parse868.
        /// </summary>
        private readonly static LazyDictionary<EndpointType, Func<byte[], Status>> wMBusExtendedStatusCreators;

        /// <summary>
        /// Runs once before the first use of Status, so the three tables are complete before Parse
        /// or Parse868 can index them.
        /// </summary>
        static Status()
        {
            meMobileStatusCreators = new LazyDictionary<EndpointType, Func<byte[], Status>>();
            // The OnMissing delegate makes, for any endpoint type, a creator that returns a plain
            // base Status holding that type and the raw bytes.
            meMobileStatusCreators.OnMissing = delegate(EndpointType endpointType)
            {
                return delegate(byte[] rawData)
                {
                    return new Status(endpointType, rawData);
                };
            };
            // Single and dual types get separate entries, each passing its own EndpointType.
            // Objects of a shared class therefore still report the real type, which IsDual and the
            // gas check in CollectStatusIndicators rely on.
            meMobileStatusCreators.Add(EndpointType.RTR, delegate(byte[] rawData)
            {
                return new RTRStatus(EndpointType.RTR, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.DualRTR, delegate(byte[] rawData)
            {
                return new RTRStatus(EndpointType.DualRTR, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.ADE, delegate(byte[] rawData)
            {
                return new ADEStatus(EndpointType.ADE, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.DualADE, delegate(byte[] rawData)
            {
                return new ADEStatus(EndpointType.DualADE, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.GasIntegral, delegate(byte[] rawData)
            {
                return new GasStatus(EndpointType.GasIntegral, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.GasRemote, delegate(byte[] rawData)
            {
                return new GasStatus(EndpointType.GasRemote, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.DualGasRemote, delegate(byte[] rawData)
            {
                return new GasStatus(EndpointType.DualGasRemote, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.ELCD, delegate(byte[] rawData)
            {
                return new ELCDStatus(EndpointType.ELCD, rawData);
            });
            // Valve endpoints are decoded with the ELCD status class.
            meMobileStatusCreators.Add(EndpointType.Valve, delegate(byte[] rawData)
            {
                return new ELCDStatus(EndpointType.Valve, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.DualELCD, delegate(byte[] rawData)
            {
                return new ELCDStatus(EndpointType.DualELCD, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.MagMeter, delegate(byte[] rawData)
            {
                return new MagMeterStatus(EndpointType.MagMeter, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.DualMagMeter, delegate(byte[] rawData)
            {
                return new MagMeterStatus(EndpointType.DualMagMeter, rawData);
            });
            // Permalog and HRE endpoints, single and dual, reuse the ADE status class.
            meMobileStatusCreators.Add(EndpointType.Permalog, delegate(byte[] rawData)
            {
                return new ADEStatus(EndpointType.Permalog, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.DualPermalog, delegate(byte[] rawData)
            {
                return new ADEStatus(EndpointType.DualPermalog, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.HRE, delegate(byte[] rawData)
            {
                return new ADEStatus(EndpointType.HRE, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.DualHRE, delegate(byte[] rawData)
            {
                return new ADEStatus(EndpointType.DualHRE, rawData);
            });
            // Reed switch endpoints reuse the RTR status class.
            meMobileStatusCreators.Add(EndpointType.ReedSwitch, delegate(byte[] rawData)
            {
                return new RTRStatus(EndpointType.ReedSwitch, rawData);
            });
            meMobileStatusCreators.Add(EndpointType.DualReedSwitch, delegate(byte[] rawData)
            {
                return new RTRStatus(EndpointType.DualReedSwitch, rawData);
            });
            // Mirrors the mobile table type for type, using the extended status classes instead.
            meExtendedStatusCreators = new LazyDictionary<EndpointType, Func<byte[], Status>>();
            meExtendedStatusCreators.OnMissing = delegate(EndpointType endpointType)
            {
                return delegate(byte[] rawData)
                {
                    return new Status(endpointType, rawData);
                };
            };
            meExtendedStatusCreators.Add(EndpointType.RTR, delegate(byte[] rawData)
            {
                return new RTRExtendedStatus(EndpointType.RTR, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.DualRTR, delegate(byte[] rawData)
            {
                return new RTRExtendedStatus(EndpointType.DualRTR, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.ADE, delegate(byte[] rawData)
            {
                return new ADEExtendedStatus(EndpointType.ADE, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.DualADE, delegate(byte[] rawData)
            {
                return new ADEExtendedStatus(EndpointType.DualADE, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.GasIntegral, delegate(byte[] rawData)
            {
                return new GasExtendedStatus(EndpointType.GasIntegral, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.GasRemote, delegate(byte[] rawData)
            {
                return new GasExtendedStatus(EndpointType.GasRemote, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.DualGasRemote, delegate(byte[] rawData)
            {
                return new GasExtendedStatus(EndpointType.DualGasRemote, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.ELCD, delegate(byte[] rawData)
            {
                return new ELCDExtendedStatus(EndpointType.ELCD, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.Valve, delegate(byte[] rawData)
            {
                return new ELCDExtendedStatus(EndpointType.Valve, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.DualELCD, delegate(byte[] rawData)
            {
                return new ELCDExtendedStatus(EndpointType.DualELCD, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.MagMeter, delegate(byte[] rawData)
            {
                return new MagMeterExtendedStatus(EndpointType.MagMeter, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.DualMagMeter, delegate(byte[] rawData)
            {
                return new MagMeterExtendedStatus(EndpointType.DualMagMeter, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.Permalog, delegate(byte[] rawData)
            {
                return new ADEExtendedStatus(EndpointType.Permalog, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.DualPermalog, delegate(byte[] rawData)
            {
                return new ADEExtendedStatus(EndpointType.DualPermalog, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.HRE, delegate(byte[] rawData)
            {
                return new ADEExtendedStatus(EndpointType.HRE, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.DualHRE, delegate(byte[] rawData)
            {
                return new ADEExtendedStatus(EndpointType.DualHRE, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.ReedSwitch, delegate(byte[] rawData)
            {
                return new RTRExtendedStatus(EndpointType.ReedSwitch, rawData);
            });
            meExtendedStatusCreators.Add(EndpointType.DualReedSwitch, delegate(byte[] rawData)
            {
                return new RTRExtendedStatus(EndpointType.DualReedSwitch, rawData);
            });
            // Only ADE and ELCD, single and dual, have entries here; every other type goes through
            // OnMissing.
            wMBusExtendedStatusCreators = new LazyDictionary<EndpointType, Func<byte[], Status>>();
            wMBusExtendedStatusCreators.OnMissing = delegate(EndpointType endpointType)
            {
                return delegate(byte[] rawData)
                {
                    return new Status(endpointType, rawData);
                };
            };
            wMBusExtendedStatusCreators.Add(EndpointType.ADE, delegate(byte[] rawData)
            {
                return new SCRWMBusExtendedStatus(EndpointType.ADE, rawData);
            });
            wMBusExtendedStatusCreators.Add(EndpointType.ELCD, delegate(byte[] RawData)
            {
                return new ELCDWMBusExtendedStatus(EndpointType.ELCD, RawData);
            });
            wMBusExtendedStatusCreators.Add(EndpointType.DualADE, delegate(byte[] rawData)
            {
                return new SCRWMBusExtendedStatus(EndpointType.DualADE, rawData);
            });
            wMBusExtendedStatusCreators.Add(EndpointType.DualELCD, delegate(byte[] RawData)
            {
                return new ELCDWMBusExtendedStatus(EndpointType.DualELCD, RawData);
            });
        }

        /// <summary>
        /// Basic constructor for class
        /// </summary>
        /// <param name="endpointType">endpoint type</param>
        /// <param name="rawData">raw data</param>
        public Status(EndpointType endpointType, byte[] rawData)
        {
            // A null buffer is rejected here because every property and Format work directly on
            // RawData.
            if (rawData == null)
            {
                throw new ArgumentNullException("rawData");
            }

            EndpointType = endpointType;
            // The caller's array is kept by reference, not copied, so Format later changes that
            // same array in place.
            RawData = rawData;
        }

        /// <summary>
        /// type of end point
        /// </summary>
        public EndpointType EndpointType
        {
            get;
            // Only this class and subclasses can change the type after construction.
            protected set;
        }

        /// <summary>
        /// default dials = 7
        /// </summary>
        public virtual int EstimatedDials
        {
            get
            {
                // Default of 7; subclasses may override it.
                return 7;
            }
        }

        /// <summary>
        /// value of EstimatedRollover
        /// </summary>
        public virtual uint EstimatedRollover
        {
            get
            {
                // Default rollover; RTRStatus overrides it with the same value.
                return 10000000;
            }
        }

        /// <summary>
        /// True if a dual registry endpoint
        /// </summary>
        public bool IsDual
        {
            get
            {
                // The enum's numeric values 10 through 19 count as dual. For example, a value of
                // 12 gives true and 20 gives false.
                return (int)EndpointType >= 10 && (int)EndpointType < 20;
            }
        }

        /// <summary>
        /// true if raw data is a mobile status (raw data length less than 10).
        /// </summary>
        public bool IsMobileStatus
        {
            get
            {
                // Buffers of 1, 2, 3 or 7 bytes are all below 10, so the CE statuses count as
                // mobile too. Only the 10 byte extended form returns false.
                return RawData.Length < 10;
            }
        }

        /// <summary>
        /// value of NoUsage
        /// </summary>
        public bool NoUsage
        {
            get;
            set;
        }

        /// <summary>
        /// raw data portion of class
        /// </summary>
        protected byte[] RawData
        {
            get;
            // Only the constructor assigns the array. Subclasses change its contents through
            // SetFlag, never its reference.
            private set;
        }

        /// <summary>
        /// value of Tamper
        /// </summary>
        public bool Tamper
        {
            get;
            set;
        }

        /// <summary>
        /// Add status indicators 
        /// </summary>
        /// <param name="indicators"></param>
        protected virtual void CollectStatusIndicators(IList<StatusIndicator> indicators)
        {
            // For gas endpoint types the tamper flag is reported as MagneticTamper, and for all
            // others as Tamper.
            if (Tamper)
            {
                if (this.EndpointType.IsGas())
                {
                    indicators.Add(StatusIndicator.MagneticTamper);
                }
                else
                {
                    indicators.Add(StatusIndicator.Tamper);
                }
            }

            // Overrides add their own indicators first and then call this base method, so base
            // flags come last.
            if (NoUsage)
            {
                indicators.Add(StatusIndicator.NoUsage);
            }
        }

        /// <summary>
        /// used to properly format status bytes. Raw data can be set
        /// </summary>
        protected virtual void Format()
        {
        }

        /// <summary>
        /// Get enumerable of status indicators
        /// </summary>
        /// <returns></returns>
        public IEnumerable<StatusIndicator> GetIndicators()
        {
            List<StatusIndicator> indicators = new List<StatusIndicator>();
            // For an RTRStatus with every flag set, the list comes out as Leak, IndexChanged,
            // LowBattery, MobileModeOn, Programmed, Tamper, NoUsage.
            CollectStatusIndicators(indicators);

            // Returns an empty list when no flags are set.
            return indicators;
        }

        /// <summary>
        /// Factory for creating orion status objects
        /// </summary>
        /// <param name="rawData">a buffer with the needed data</param>
        /// <returns>An orion status object</returns>
        public static Status Parse(byte[] rawData)
        {
            if (rawData == null)
            {
                throw new ArgumentNullException("rawData");
            }

            // A one byte buffer becomes a CeStatus whose endpoint type is that byte's low three
            // bits. For example, 0x0D & 0x7 gives type value 5.
            if (rawData.Length == 1)
            {
                return new CeStatus((EndpointType)(rawData[0] & 0x7), rawData);
            }
            else if (rawData.Length == 7)
            {
                // Seven byte buffers take their type from the first byte's low three bits, the
                // same way.
                return new CeGasStatus((EndpointType)(rawData[0] & 0x7), rawData);
            }
            else if (rawData.Length == 2 || rawData.Length == 3 || rawData.Length == 10)
            {
                // The 2, 3 and 10 byte forms share one type field, so the type is read before
                // choosing a table.
                EndpointType endpointType = (EndpointType)rawData.ReadData(1, 0, 5);

                if (rawData.Length == 2 || rawData.Length == 3)
                {
                    // Two or three bytes select the mobile table. Indexing it returns a creator,
                    // which is then called with the buffer.
                    return meMobileStatusCreators[endpointType](rawData);
                }
                else
                {
                    // The only remaining length here is 10, which selects the extended table.
                    return meExtendedStatusCreators[endpointType](rawData);
                }
            }
            else
            {
                // Any other length, including an empty buffer, raises ArgumentException.
                throw new ArgumentException("rawData");
            }
        }

        /// <summary>
        /// Factory for creating orion status objects for long range RF devices
        /// </summary>
        /// <param name="rawData">a buffer with the needed data</param>
        /// <returns>An orion status object</returns>
        public static Status Parse868(byte[] rawData)
        {
            // Only 10 byte buffers are accepted. A wrong length raises ArgumentNullException, the
            // same exception as a null buffer.
            if (rawData == null || rawData.Length != 10)
            {
                throw new ArgumentNullException("rawData");
            }

            EndpointType endpointType = (EndpointType)rawData.ReadData(1, 0, 5);

            // The type field is read as in Parse, then the long range table gives the creator.
            return wMBusExtendedStatusCreators[endpointType](rawData);
        }

        /// <summary>
        /// Formats the status and returns its bytes
        /// </summary>
        /// <returns>formatted status bytes</returns>
        public byte[] ToArray()
        {
            // The stream is in memory, so ToArray returns exactly the bytes WriteTo wrote: RawData
            // after formatting.
            MemoryStream stream = new MemoryStream();
            WriteTo(stream);

            return stream.ToArray();
        }

        /// <summary>
        /// Writes status portion of ir command to a stream
        /// </summary>
        /// <param name="stream">stream to write to</param>
        public void WriteTo(Stream stream)
        {
            // Format runs first so flag properties changed since construction are written into
            // RawData; without it the bytes would go out as originally received.
            Format();

            // The whole buffer is written, its length unchanged from construction.
            stream.Write(RawData, 0, RawData.Length);
        }

        /// <summary>
        /// Raw data as hex text
        /// </summary>
        /// <returns>hex representation of the raw data</returns>
        public override string ToString()
        {
            // Unformatted bytes as dash-separated hex. For example, {0x01, 0xA3} gives "01-A3".
            return BitConverter.ToString(RawData);
        }
    }
}
