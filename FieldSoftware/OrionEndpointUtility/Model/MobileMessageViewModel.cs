/*
 * Abstract base for one displayed row of received mobile messages. Derived constructors fill its
 * protected fields directly. The public setters go through BaseEntity.Set, which takes the
 * property's name. SignalStrength is virtual so that a subclass can compute it instead of storing
 * it. Each subclass supplies its own CSV row through WriteToCsv.
 */
using System;
using CalvaVo.FieldSoftware.Orion;
using System.IO;
using CalvaVo.FieldSoftware.Presenter;
using Resources = CalvaVo.FieldSoftware.Orion.Properties.Resources;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public abstract class MobileMessageViewModel : BaseEntity
    {
        protected uint serialNumber;
        /// <summary>
        /// The unscaled RSSI as received. SignalStrength in the Ce subclass is derived from this
        /// value.
        /// </summary>
        protected int rawRssi;
        protected string reading;
        protected string readMethod;
        protected string statusText;
        /// <summary>
        /// Backing field for the base SignalStrength only. The Ce subclass's getter never reads it.
        /// </summary>
        protected int signalStrength;
        /// <summary>
        /// The Ce subclass stores the receive time here converted to local time.
        /// </summary>
        protected DateTime received;

        public uint SerialNumber
        {
            get
            {
                return this.serialNumber;
            }

            set
            {
                // The string passed to Set is the property's own name. Keep it matching if the
                // property is renamed.
                this.Set(ref this.serialNumber, value, "SerialNumber");
            }
        }

        public int RawRSSI
        {
            get
            {
                return this.rawRssi;
            }

            set
            {
                this.Set(ref this.rawRssi, value, "RawRSSI"); 
            }
        }

        public string Reading
        {
            get
            {
                return this.reading;
            }

            set
            {
                this.Set(ref this.reading, value, "Reading"); 
            }
        }

        public string ReadMethod
        {
            get
            {
                return this.readMethod;
            }

            set
            {
                this.Set(ref this.readMethod, value, "ReadMethod"); 
            }
        }

        public string StatusText
        {
            get
            {
                return this.statusText;
            }

            set
            {
                this.Set(ref this.statusText, value, "StatusText"); 
            }
        }

        /// <summary>
        /// Virtual so that a subclass can replace the stored value with a computed one.
        /// </summary>
        public virtual int SignalStrength
        {
            get
            {
                return this.signalStrength;
            }

            set
            {
                this.Set(ref this.signalStrength, value, "SignalStrength"); 
            }
        }

        public DateTime Received
        {
            get
            {
                return this.received;
            }

            set
            {
                this.Set(ref this.received, value, "Received"); 
            }
        }

        /// <summary>
        /// The Ce subclass writes one complete line, including the line break, for each call.
        /// </summary>
        public abstract void WriteToCsv(TextWriter writer);
    }
}
