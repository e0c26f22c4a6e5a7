/*
 * Keeps a moving time window for polling and cuts each polled batch down to records not yet
 * reported. Subclasses define a record's timestamp, its identity and whether to skip it.
 * ProcessResults uses these to pick the new records, then moves StartTime up to the latest
 * timestamp seen. It also remembers recently reported records, so records at the window's edge are
 * not reported twice.
 */
using System;
using System.Collections.Generic;


namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public abstract class MonitorProcessor<T>
    {
        private DateTime? _startTime = null;
        private ICollection<T> _previouslyDetected = new List<T>();

        protected abstract DateTime RecordTime(T rec);
        protected abstract bool Exclude(T rec);
        protected abstract object RecordIdentity(T rec);

        /// <summary>
        /// Set to the current UTC time on first read and then held until ProcessResults finds new
        /// records. A poll that finds nothing keeps the same start, so the next window simply
        /// grows.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                if (!_startTime.HasValue)
                {
                    _startTime = DateTime.UtcNow;
                }

                return _startTime.Value;
            }
        }

        public DateTime EndTime
        {
            get { return DateTime.UtcNow; }
        }

        public ICollection<T> ProcessResults(IEnumerable<T> records)
        {
            var newRecords = new List<T>();
            var lastTime = new DateTime();

            foreach (var rec in records)
            {
                if (!Exclude(rec))
                {
                    if (!IsPreviouslyDetected(rec))
                    {
                        newRecords.Add(rec);

                        if (RecordTime(rec) > lastTime)
                        {
                            lastTime = RecordTime(rec);
                        }
                    }
                }
            }

            if (newRecords.Count > 0)
            {
                UpdatePreviouslyDetected(newRecords, ref lastTime);
                _startTime = lastTime.ToUniversalTime();
            }

            return newRecords;
        }

        /// <summary>
        /// Forgets reported records older than the new start time, because the next query cannot
        /// return them, and keeps those at or after it. Example: new records at 10:00:05 and
        /// 10:00:07 give a lastTime of 10:00:07. A remembered record at 10:00:03 is dropped and one
        /// at 10:00:07 is kept, so if the next query returns it again it is recognised as already
        /// reported.
        /// </summary>
        private void UpdatePreviouslyDetected(IEnumerable<T> newRecords, ref DateTime lastTime)
        {
            var updatedDetectedList = new List<T>(_previouslyDetected.Count);
            foreach (var rec in _previouslyDetected)
            {
                if (RecordTime(rec) < lastTime)
                {
                    continue;
                }

                updatedDetectedList.Add(rec);
                if (RecordTime(rec) > lastTime)
                {
                    lastTime = RecordTime(rec);
                }
            }

            updatedDetectedList.AddRange(newRecords);
            _previouslyDetected = updatedDetectedList;
        }

        private bool IsPreviouslyDetected(T rec)
        {
            foreach (var detectedRec in _previouslyDetected)
            {
                var thisId = RecordIdentity(rec);
                var otherId = RecordIdentity(detectedRec);

                if (thisId.Equals(otherId))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
