using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    /// <summary>
    /// Internal reference class for collecting event information to support the Events Appeared trigger.<br />
    /// </summary>
    public sealed class Monitor
    {
        /// <summary>
        /// Set to local time when the single instance is first created.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        public bool MonitoringEvents { get; set; }

        /// <summary>
        /// Mutable shared list with no locking, so concurrent callers must coordinate any changes
        /// to it.
        /// </summary>
        public List<string> EventIdCache { get; set; }

        private Monitor()
        {
            TimeStamp = DateTime.Now;
            EventIdCache = new List<string>();
            MonitoringEvents = false;
        }

        /// <summary>
        /// Lazy gives one process-wide instance, created thread-safely on first access.
        /// </summary>
        private static readonly Lazy<Monitor> Lazy = new Lazy<Monitor>(() => new Monitor());

        public static Monitor Instance
        {
            get{ return Lazy.Value; }
        }
    }
}
