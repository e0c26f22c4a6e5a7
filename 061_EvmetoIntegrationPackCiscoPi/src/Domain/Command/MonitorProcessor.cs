/*
 * Tracks a polling window and filters out records already reported. StartTime is fixed at its
 * first read, then moved to the latest reported record time. ProcessResults drops excluded and
 * already seen records and returns the rest. It keeps only known records at or after the new
 * start, so they are recognised when the inclusive window returns them again.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public abstract class MonitorProcessor<T>
    {
        private ICollection<T> _previouslyDetected = new List<T>();
        private System.DateTime? _startTime;

        protected abstract System.DateTime RecordTime(T rec);
        protected abstract bool Exclude(T rec);
        protected abstract int RecordIdentity(T rec);

        public System.DateTime StartTime
        {
            get
            {
                if (!_startTime.HasValue)
                {
                    _startTime = System.DateTime.UtcNow;
                }

                return _startTime.Value;
            }
        }

        public System.DateTime EndTime => System.DateTime.UtcNow;

        public ICollection<T> ProcessResults(IEnumerable<T> records)
        {
            var newRecords = new List<T>();
            System.DateTime lastTime = default(System.DateTime);

            foreach (T rec in records)
            {
                if (Exclude(rec))
                {
                    continue;
                }

                if (IsPreviouslyDetected(rec))
                {
                    continue;
                }

                newRecords.Add(rec);

                if (RecordTime(rec) > lastTime)
                {
                    lastTime = RecordTime(rec);
                }
            }

            if (newRecords.Count > 0)
            {
                UpdatePreviouslyDetected(newRecords, ref lastTime);
                // For example, the first window returns A at 10:00:10 and B at 10:00:20, both new,
                // so the start becomes 10:00:20. The next window returns B again and C at
                // 10:00:40. B is skipped as known, C is returned, and the known list shrinks to C.
                _startTime = lastTime.ToUniversalTime();
            }

            return newRecords;
        }

        private void UpdatePreviouslyDetected(IEnumerable<T> newRecords, ref System.DateTime lastTime)
        {
            var stored = new List<T>(_previouslyDetected.Count);
            foreach (T record in _previouslyDetected)
            {
                // Records older than the new start cannot come back from a window starting there,
                // so they are dropped; a later stored record pushes lastTime further.
                if (RecordTime(record) < lastTime) continue;

                stored.Add(record);
                if (RecordTime(record) > lastTime)
                {
                    lastTime = RecordTime(record);
                }
            }

            stored.AddRange(newRecords);
            _previouslyDetected = stored;
        }

        private bool IsPreviouslyDetected(T rec)
        {
            foreach (T stored in _previouslyDetected)
            {
                // Records are compared by their RecordIdentity hash values, not by object
                // equality.
                if (RecordIdentity(rec) == RecordIdentity(stored))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
