using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    /// <summary>
    /// Keeps a list of records already reported and a moving start marker so that overlapping poll
    /// windows do not report a record twice.
    /// </summary>
    public abstract class MonitorProcessor<T>
    {
        private DateTimeOffset? _startTime;

        /// <summary>
        /// Start time for the monitor scanning.
        /// </summary>
        /// <remarks>A timestamp with millisecond precision is needed to avoid issues where objects are created
        /// on the same millisecond a previous query was run.
        ///
        /// By default, the Start Time will be left null until it is required,
        /// because the timestamp will be recorded only when the recording loop first starts. (Rather
        /// than when the pack is designed.)
        /// </remarks>
        public DateTimeOffset StartTime
        {
            // Set lazily on first read, so the window starts when monitoring begins rather than at
            // design time.
            get
            {
                if (!_startTime.HasValue)
                    _startTime = DateTimeOffset.UtcNow;

                return _startTime.Value;
            }
        }

        /// <summary>
        /// The end time for the current monitor pass
        /// </summary>
        public DateTimeOffset EndTime => DateTime.UtcNow;


        protected abstract DateTimeOffset RecordTime(T record);

        /// <summary>
        /// Returns true to skip a record. When keepAsPreviouslyDetected is also set, the record is
        /// stored as seen even though it is not reported.
        /// </summary>
        protected abstract bool Exclude(T record, out bool keepAsPreviouslyDetected);

        /// <summary>
        /// Processes previously found results.
        /// </summary>
        /// <param name="records">The records.</param>
        /// <returns>Records that were not previously discovered.</returns>
        public ICollection<T> ProcessResults(IEnumerable<T> records)
        {
            var result = new List<T>();

            // Starts at DateTimeOffset's default, the minimum value, so the first new record's
            // time always replaces it.
            var lastTime = new DateTimeOffset();

            var keepRecords = new List<T>();

            //This is where Exclude() is called
            foreach (var newRecord in records)
            {
                bool keepAsPreviouslyDetected;
                if (Exclude(newRecord, out keepAsPreviouslyDetected))
                {
                    if (keepAsPreviouslyDetected)
                        keepRecords.Add(newRecord);
                    continue;
                }

                // A record counts as new if its identity, built from its ID and record time, is
                // not in the detected list. An update to a seen record changes its time and so
                // passes again.
                if (!IsPreviouslyDetected(newRecord))
                {
                    result.Add(newRecord);

                    if (RecordTime(newRecord) > lastTime)
                        lastTime = RecordTime(newRecord);
                }
            }

            // When nothing is new, the marker and detected list stay as they are, so the next
            // window starts from the same point.
            if (result.Count > 0)
            {
                // Update the PreviouslyDetected list to discard all objects older than the last found one
                UpdatePreviouslyDetected(result, keepRecords, ref lastTime);
                // The next query's window starts at the newest reported record time, or later if
                // UpdatePreviouslyDetected finds a newer kept record.
                _startTime = lastTime.ToUniversalTime();
            }

            return result;
        }

        /// <summary>
        /// Updates the previously detected (objects) list to remove old objects.
        /// </summary>
        /// <param name="newRecords">The new records.</param>
        /// <param name="keepRecords">The excluded records to keep as previously detected.</param>
        /// <param name="lastTime">The last time.</param>
        private void UpdatePreviouslyDetected(IEnumerable<T> newRecords, IEnumerable<T> keepRecords, ref DateTimeOffset lastTime)
        {
            var newPreviouslyDetected = new List<T>(_previouslyDetected.Count);

            foreach (var prevDetected in _previouslyDetected)
            {
                // Strictly older records are dropped.
                if (RecordTime(prevDetected) < lastTime)
                    continue;

                // These aren't going to be found again,
                //especially if the marker time is the same as this object's time
                newPreviouslyDetected.Add(prevDetected);

                // Move the marker forward if the object is newer than the marker
                if (RecordTime(prevDetected) > lastTime)
                    lastTime = RecordTime(prevDetected);
            }

            // Add the new objects
            newPreviouslyDetected.AddRange(newRecords);

            // Kept excluded records are added after the swap so IsPreviouslyDetected checks them
            // against the new list, avoiding duplicates.
            _previouslyDetected = newPreviouslyDetected;

            foreach (var keepRecord in keepRecords)
            {
                if (!IsPreviouslyDetected(keepRecord))
                    _previouslyDetected.Add(keepRecord);
            }
        }

        /// <summary>
        /// Checks if a record has been detected previously.
        /// </summary>
        /// <param name="rec">The rec.</param>
        /// <returns><c>true</c> if the record was detected previously; otherwise, <c>false</c>.</returns>
        protected bool IsPreviouslyDetected(T rec)
        {
            // Linear scan over the list, so each check costs O(n) in the list size.
            var recId = RecordIdentity(rec);
            foreach (var oldRec in _previouslyDetected)
            {
                var oldRecId = RecordIdentity(oldRec);
                if (recId.Equals(oldRecId))
                    return true;
            }

            return false;
        }

        protected abstract object RecordIdentity(T record);

        /// <summary>
        /// List of previously detected objects.
        /// </summary>
        protected ICollection<T> PreviouslyDetected => _previouslyDetected;

        // List of previously detected objects.
        private ICollection<T> _previouslyDetected = new List<T>();
    }

    public class MonitorBusinessObjectProcessor: MonitorProcessor<SortedDictionary<string, object>>
    {
        private BusinessObject _businessObject;
        private bool _monitorNew;
        private bool _monitorUpdated;
        private int _createToleranceSeconds;

        /// <summary>
        /// Initialize for a new monitor action
        /// </summary>
        /// <param name="businessObject">The business object.</param>
        /// <param name="monitorNew">if set to <c>true</c> to monitor new objects.</param>
        /// <param name="monitorUpdated">if set to <c>true</c> to monitor updated objects.</param>
        /// <param name="createToleranceSeconds">The create tolerance.</param>
        /// <exception cref="ArgumentNullException">businessObject</exception>
        public void Initialize(BusinessObject businessObject, bool monitorNew, bool monitorUpdated, int createToleranceSeconds=0)
        {
            // Initialize can be called more than once; each call replaces the settings, but the
            // detected list and start marker stay.
            if (businessObject == null)
                throw new ArgumentNullException("businessObject");

            _businessObject = businessObject;
            _monitorNew = monitorNew;
            _monitorUpdated = monitorUpdated;
            _createToleranceSeconds = createToleranceSeconds;
            Initialized = true;
        }

        /// <summary>
        /// The record time drives both the new-records filter and record identity, so switching the
        /// field changes which records look new.
        /// </summary>
        protected override DateTimeOffset RecordTime(SortedDictionary<string, object> record)
        {
            // Use created time for newly created objects
            // but use last modified time for updates, as this
            // supports the use case of newly created records
            // where the timestamps are very slightly different,
            // and we don't want them both detected.
            //
            // However, we don't want to use LastModDateTime for
            // new object monitoring, because these _can_ result
            // in duplicates.
            //
            // E.g. the first call queries objects with a LastModDateTime
            // < monitorStart and CreatedDateTime > monitorStart.
            //
            // The second call queries objects with a LastModDateTime
            // > monitorStart and CreatedDateTime > monitorStart.
            //
            // This means objects in the range
            // CreatedDateTime > LastModDateTime > monitorStart
            // will be counted twice.
            if (!_monitorUpdated)
                return (DateTimeOffset) record["CreatedDateTime"];

            return (DateTimeOffset)record["LastModDateTime"];
        }

        /// <summary>
        /// Determines whether the specified record matches
        /// the configuration for which objects to alert on.
        /// For example, if only new objects are monitored,
        /// updated records will be excluded.
        /// </summary>
        /// <param name="record">The object.</param>
        /// <param name="keepAsPreviouslyDetected">Set to <c>true</c> if the excluded record should be kept as previously detected.</param>
        /// <returns>
        ///   <c>true</c> if the specified object should be excluded; otherwise, <c>false</c>.
        /// </returns>
        protected override bool Exclude(SortedDictionary<string, object> record, out bool keepAsPreviouslyDetected)
        {
            keepAsPreviouslyDetected = false;

            if (_monitorUpdated && _monitorNew)
            {
                // Without a tolerance value, created items will
                // have same LastModifiedDateTime and CreatedDateTime,
                // (unlike updated objects, which have later last modify).
                //
                // Have to exclude created items, so we can't returns false here, but do have
                // to keep the object in the cache to avoid it being returned later.

                // This brings the possibility where some objects arrive later and
                // are missed - this shouldn't happen often though. The use-case for
                // this strategy is with business process changes, where there is always
                // a delay between query messages being created and the effect being visible.

                var created = (DateTimeOffset) record["CreatedDateTime"];
                var modified = ((DateTimeOffset) record["LastModDateTime"]);

                // Modification must be strictly after creation and within the tolerance, e.g. with
                // tolerance 5, created 10:00:00 and modified 10:00:03 counts; modified 10:00:06
                // does not.
                if (modified > created && modified - created <= TimeSpan.FromSeconds(_createToleranceSeconds))
                {
                    // If there is a tolerance value, the row is not only a LastModifedDates update, so may have actually
                    // been updated. It has to exist and be updated in a short time in the future.
                    // This is not ideal, might miss some updated objects.

                    var recId = (string) record[_businessObject.RecIdField.Name];
                    foreach (var old in PreviouslyDetected)
                    {
                        var oldId = (string) old[_businessObject.RecIdField.Name];
                        if (recId.Equals(oldId, StringComparison.Ordinal))
                        {
                            var oldCreated = (DateTimeOffset) old["CreatedDateTime"];
                            var oldModified = ((DateTimeOffset) old["LastModDateTime"]);

                            // Skipped only when the stored copy was also within the tolerance of
                            // its creation; the excluded record is then kept as seen so it does
                            // not come back later.
                            if (oldModified - oldCreated <= TimeSpan.FromSeconds(_createToleranceSeconds))
                            {
                                keepAsPreviouslyDetected = true;
                                return true;
                            }
                        }
                    }
                }
            }
            if (_monitorUpdated && !_monitorNew)
            {
                // Created items will have the same LastModifiedDateTime and CreatedDateTime, so they have to be
                // removed.

                var created = (DateTimeOffset)record["CreatedDateTime"];
                var modified = ((DateTimeOffset)record["LastModDateTime"]);

                // Counts a record as a creation when modified is no more than the tolerance after
                // created. With tolerance 0 that means equal times, and a modified time earlier
                // than created also matches.
                return modified - created <= TimeSpan.FromSeconds(_createToleranceSeconds);
            }
            return false;
        }

        protected override object RecordIdentity(SortedDictionary<string, object> record)
        {
            // Hashcodes - records will be equal if the record ID and the times of last modify
            // and created are the same
            return GetRecordHashCode(record);
        }

        /// <summary>
        /// A combined hash, not a unique key, so two different records that collide would be
        /// treated as the same one.
        /// </summary>
        public int GetRecordHashCode(SortedDictionary<string, object> record)
        {

            if (_businessObject == null)
                throw ExceptionFactory.BusinessObjectToMonitorNotSpecified();

            // A null ID hashes to 0; multiplying by 397 spreads the ID bits before the XOR with
            // the time hash.
            var idPart = ((string)record[_businessObject.RecIdField.Name])?.GetHashCode() ?? 0;
            return (idPart * 397) ^ (RecordTime(record).GetHashCode());
        }

        public bool Initialized { get; private set; }
    }
}
