using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    /// <summary>
    /// Base class that tracks a time window start and the records already returned, so that
    /// overlapping query windows never report the same record twice.
    /// </summary>
    public abstract class MonitorProcessor<T>
    {
        private DateTimeOffset? _startTime;

        /// <summary>
        /// The time of the record
        /// </summary>
        protected abstract DateTimeOffset RecordTime(T alert);

        /// <summary>
        /// Does the record need to be excluded from being returned in the results?
        /// </summary>
        protected abstract bool Exclude(T alert);

        /// <summary>
        /// Used to determine if a result from the current batch was found in the previous batch or batches
        /// </summary>
        protected abstract object RecordIdentity(T alert);

        /// <summary>
        /// Set lazily to the current UTC time on first read, and later moved forward by
        /// ProcessResults.
        /// </summary>
        public DateTimeOffset StartTime
        {
            get
            {
                if (!_startTime.HasValue)
                {
                    _startTime = DateTimeOffset.UtcNow;
                }

                return _startTime.Value;
            }
        }

        public DateTimeOffset EndTime => DateTimeOffset.UtcNow;

        /// <summary>
        /// Returns records that are not excluded and not seen before, in input order. An empty
        /// input, or input where every record is a duplicate, returns an empty collection and
        /// leaves the start time unchanged.
        /// </summary>
        public ICollection<T> ProcessResults(IEnumerable<T> records)
        {
            var returnValues = new List<T>();

            // tracking for the most recent time we have seen
            DateTimeOffset lastTime = default(DateTimeOffset);

            // run the records through the filtering
            foreach (T record in records)
            {
                if (!Exclude(record) && !IsPreviouslyDetected(record))
                {
                    returnValues.Add(record);
                    if (RecordTime(record) > lastTime)
                    {
                        lastTime = RecordTime(record);
                    }
                }

            }

            // update our tracking if we found new records
            if (returnValues.Count > 0)
            {
                // lastTime can only grow here, for example when a kept earlier record is newer
                // than this batch.
                UpdatePreviouslyDetected(returnValues, ref lastTime);

                // in case they are in the past, which can happen if we filter (above) and get zero events for a range
                _startTime = lastTime.ToUniversalTime();
            }

            return returnValues;
        }

        /// <summary>
        /// Keeps earlier records whose time is at or after lastTime. They can still fall inside the
        /// next window, which starts at lastTime inclusive. Older ones are dropped so the list
        /// stays small.
        /// </summary>
        private void UpdatePreviouslyDetected(IEnumerable<T> newRecords, ref DateTimeOffset lastTime)
        {
            var tempList = new List<T>(_previouslyDetected.Count);
            
            // get rid of any previous alerts that are older than our last time
            foreach (T record in _previouslyDetected)
            {
                if (RecordTime(record) >= lastTime)
                {
                    tempList.Add(record);
                    if (RecordTime(record) > lastTime)
                    {
                        lastTime = RecordTime(record);
                    }
                }
            }

            // add the new alerts
            tempList.AddRange(newRecords);

            _previouslyDetected = tempList;
        }

        /// <summary>
        /// A linear scan that compares identities with Equals, so boxed value-type IDs match by
        /// value.
        /// </summary>
        private bool IsPreviouslyDetected(T rec)
        {
            foreach (T record in _previouslyDetected)
            {
                // Use value objects for comparison to account for any boxing
                object currentAlertId = RecordIdentity(rec);
                object previousAlertId = RecordIdentity(record);

                if (currentAlertId.Equals(previousAlertId))
                {
                    return true;
                }
            }

            return false;
        }

        private ICollection<T> _previouslyDetected = new List<T>();
    }
}
