/*
 * Pairs a DateTime with a time zone. It formats the time as converted into that zone and compares
 * instances by both values. The zone can also be read or set as a position in the system time-zone
 * list.
 */
using System;
using System.Runtime.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    [Serializable]
    [DataContract]
    public class TimeInfo
    {
        private DateTime _time;

        private TimeZoneInfo _zone;
        /// <summary>
        /// Gets or sets the index of the time zone in the system time zones.
        /// </summary>
        public int TimeZone
        {
            // IndexOf returns -1 when _zone is null or not found in the list.
            get
            {
                return TimeZoneInfo.GetSystemTimeZones().IndexOf(_zone);
            }
            set
            {
                // -1 is ignored, so a value read as -1 can be written back without effect. Any
                // other index outside the list throws ArgumentOutOfRangeException.
                if (value != -1)
                {
                    _zone = TimeZoneInfo.GetSystemTimeZones()[value];
                }
            }
        }

        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        [DataMember]
        public DateTime Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }

        /// <summary>
        /// Gets or sets the zone.
        /// </summary>
        /// <value>The zone.</value>
        [DataMember]
        public TimeZoneInfo Zone
        {
            get
            {
                return _zone;
            }
            set
            {
                _zone = value;
            }
        }

        /// <summary>
        /// Defaults to the current local time in the local zone.
        /// </summary>
        public TimeInfo()
        {
            Time = DateTime.Now;
            Zone = TimeZoneInfo.Local;
        }

        public TimeInfo(DateTime time, TimeZoneInfo zone)
        {
            Time = time;
            Zone = zone;
        }

        public override string ToString()
        {
            // A null Zone is replaced by the local zone and kept, so calling ToString can change
            // the object.
            if (Zone == null)
            {
                Zone = TimeZoneInfo.Local;
            }

            // ConvertTime converts from the time's Kind into Zone. For example, a Utc time of
            // 12:00 with a UTC+2 zone prints as 14:00, followed by the zone's display text.
            return string.Format("{0} {1}", TimeZoneInfo.ConvertTime(Time, Zone), Zone);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The exact type check means a subclass instance never equals a TimeInfo.
            return obj.GetType() == typeof(TimeInfo) && Equals((TimeInfo)obj);
        }

        private bool Equals(TimeInfo other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // DateTime.Equals compares ticks only, so equal times with different Kind still match.
            // The static Equals treats two null zones as equal.
            return other._time.Equals(_time) && Equals(other._zone, _zone);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiply by 397 wrap on overflow instead of throwing. A null
                // zone adds 0.
                return (_time.GetHashCode() * 397) ^ (_zone != null ? _zone.GetHashCode() : 0);
            }
        }
    }
}
