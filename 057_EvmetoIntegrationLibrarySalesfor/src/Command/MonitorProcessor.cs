/*
 * Filters the results of repeated polling so that each record is reported only once. StartTime
 * marks the lower bound of the next query window: it is fixed at the first read and then moves to
 * the newest record time returned. Records at or after that bound are kept as previously detected,
 * so boundary records that the next query returns again are filtered out by identity. Subclasses
 * supply each record's time, identity and exclusion rule.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command
{
    public abstract class MonitorProcessor<T>
    {
        private ICollection<T> _previouslyDetected = new List<T>();
        private DateTime? _startTime;

        protected MonitorProcessor()
        {
        }

        public DateTime StartTime
        {
            get
            {
                // Set lazily at the first read and unchanged after that until results arrive.
                if (!_startTime.HasValue)
                {
                    _startTime = DateTime.UtcNow;
                }
                return _startTime.Value;
            }
        }
        /// <summary>
        /// A fresh UTC value on every read, not stored.
        /// </summary>
        public DateTime EndTime { get { return DateTime.UtcNow; } }

        public ICollection<T> ProcessResults(IEnumerable<T> records)
        {
            var results = new List<T>();
            // Starts at DateTime.MinValue, so the first kept record always raises it.
            var lastTime = default(DateTime);
            foreach (var rec in records)
            {
                if (Exclude(rec) || IsPreviouslyDetected(rec))
                {
                    continue;
                }
                results.Add(rec);
                if (RecordTime(rec) > lastTime)
                {
                    lastTime = RecordTime(rec);
                }
            }

            // When nothing new is found, StartTime and the detected set stay as they are.
            if (results.Count > 0)
            {
                UpdatePreviouslyDetected(results, ref lastTime);
                _startTime = lastTime.ToUniversalTime();
            }
            return results;
        }

        /// <summary>
        /// Keeps only old records whose time is at or after the newest new time. For example, with
        /// a newest time of 10:05, an old 10:05 record stays and an old 10:04 record is dropped. If
        /// a kept old record is newer still, lastTime moves up to it.
        /// </summary>
        private void UpdatePreviouslyDetected(IEnumerable<T> newRecords, ref DateTime lastTime)
        {
            var results = new List<T>(_previouslyDetected.Count);
            foreach (var rec in _previouslyDetected)
            {
                if (RecordTime(rec) >= lastTime)
                {
                    results.Add(rec);
                    if (RecordTime(rec) > lastTime)
                    {
                        lastTime = RecordTime(rec);
                    }
                }
            }
            results.AddRange(newRecords);
            _previouslyDetected = results;
        }

        protected abstract DateTime RecordTime(T rec);
        protected abstract bool Exclude(T rec);
        protected abstract object RecordIdentity(T rec);

        /// <summary>
        /// A linear scan comparing identities with Equals. RecordIdentity must not return null for
        /// the incoming record, or Equals throws.
        /// </summary>
        private bool IsPreviouslyDetected(T rec)
        {
            foreach (var prec in _previouslyDetected)
            {
                var identity = RecordIdentity(rec);
                var pidentity = RecordIdentity(prec);
                if (identity.Equals(pidentity))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
