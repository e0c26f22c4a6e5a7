/*
 * Reduces successive batches of monitored records to the ones not yet reported, and moves a start
 * time forward as it goes. Subclasses supply each record's time, an exclusion test and an
 * identity. ProcessResults uses them to skip excluded and already-seen records, keeps a small
 * remembered set, and resets StartTime to the latest record time. The remembered set and the start
 * time are the only state carried from one call to the next.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public abstract class MonitorProcessor<T>
    {
        /// <summary>
        /// Holds records from the latest known timestamp onward and is replaced as a whole by
        /// UpdatePreviouslyDetected.
        /// </summary>
        private ICollection<T> _previouslyDetected = new List<T>();

        private DateTime? _startTime;

        protected abstract DateTime RecordTime(T rec);

        protected abstract bool Exclude(T rec);

        protected abstract object RecordIdentity(T rec);

        /// <summary>
        /// Set to the current UTC time on first read, then fixed until ProcessResults moves it.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                if (!_startTime.HasValue)
                    _startTime = DateTime.UtcNow;

                return _startTime.Value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                // Always use the current UTC time.
                return DateTime.UtcNow;
            }
        }

        public ICollection<T> ProcessResults(IEnumerable<T> records)
        {
            var newRecords = new List<T>();
            // Starts at DateTime.MinValue, so any real record time replaces it.
            var lastTime = new DateTime();
            foreach (var rec in records)
            {
                if (Exclude(rec))
                    continue;

                // Only earlier batches are checked, so two equal records within one batch are both
                // returned.
                if (IsPreviouslyDetected(rec))
                    continue;

                newRecords.Add(rec);

                if (RecordTime(rec) > lastTime)
                    lastTime = RecordTime(rec);
            }

            if (newRecords.Count > 0)
            {
                UpdatePreviouslyDetected(newRecords, ref lastTime);
                _startTime = lastTime.ToUniversalTime();
            }

            return newRecords;
        }

        /// <summary>
        /// Example: remembered records at 10:00 and 10:05, and the new batch's latest at 10:05. The
        /// 10:00 record is dropped, while the 10:05 one is kept with the new records, so a record
        /// at the boundary time still counts as seen on the next call.
        /// </summary>
        private void UpdatePreviouslyDetected(IEnumerable<T> newRecords, ref DateTime lastTime)
        {
            // Will only keep previously detected events that have the same time as the most recent
            // recorded in this monitor activity. 
            var recList = new List<T>(_previouslyDetected.Count);
            foreach (var rec in _previouslyDetected)
            {
                if (RecordTime(rec) < lastTime)
                    continue;

                recList.Add(rec);

                if (RecordTime(rec) > lastTime)
                    lastTime = RecordTime(rec);
            }

            recList.AddRange(newRecords);
            _previouslyDetected = recList;
        }

        private bool IsPreviouslyDetected(T rec)
        {
            foreach (var previous in _previouslyDetected)
            {
                var newIdentity = RecordIdentity(rec);
                var prevIdentity = RecordIdentity(previous);

                if (newIdentity.Equals(prevIdentity))
                    return true;
            }

            return false;
        }
    }
}
