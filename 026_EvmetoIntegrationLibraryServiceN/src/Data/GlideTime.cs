using System;

namespace Evmeto.IntegrationLibrary.ServiceNow.Data
{
    /// <summary>
    /// A ServiceNow time of day (glide_time), the time-of-day twin of GlideDuration.
    /// </summary>
    public class GlideTime
    {
        private readonly TimeSpan _timeSpan;

        public GlideTime(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
        }

        public static explicit operator TimeSpan(GlideTime time)
        {
            return time._timeSpan;
        }

        public override string ToString()
        {
            return _timeSpan.ToString();
        }
    }
}
