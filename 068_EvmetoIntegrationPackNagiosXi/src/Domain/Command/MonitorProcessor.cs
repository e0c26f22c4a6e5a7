/*
 * Tracks where the next monitor poll should start and which records have already been reported. It
 * works for any record type, which a derived class describes through the four abstract accessors.
 * A monitor reads NextStartTime, queries, then passes the records to ProcessResults.
 * ProcessResults filters them and sets the next start to the earliest accepted record time minus
 * the lag tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    public abstract class MonitorProcessor<T>
    {
        public DateTime NextStartTime
        {
            get
            {
                // The first read fixes the start at the current time; Started returns false until
                // this has happened.
                if (_nextStartTime == null)
                {
                   _nextStartTime = DateTime.Now;
                }

                return _nextStartTime.Value;
            }
        }



        public bool Started()
        {
            return _nextStartTime != null;
        }


        public ICollection<T> ProcessResults(IEnumerable<T> records, ICollection<NagiosHostGroup.HostInfo> validHosts, 
                                             ICollection<NagiosServiceGroup.ServiceInfo> validServices, TimeSpan lagTolerance)
        {
            var validDetected = new List<T>();
            var lastDetected = DateTime.MinValue;

            foreach (var rec in records)
            {
                // Because && binds tighter than ||, a record is skipped if already reported, if a
                // host set is given and its host is absent, or if a service set is given and a
                // service record's service is absent.
                if (_previouslyDetected.Contains(rec) || 
                    validHosts != null && !validHosts.Contains(Host(rec)) || 
                    validServices != null && RecordHasServiceName(rec) && !validServices.Contains(Service(rec)))
                {
                    continue;
                }

                validDetected.Add(rec);
                _previouslyDetected.Add(rec);

                // lastDetected ends as the earliest accepted record time, since any smaller value
                // replaces it.
                if (RecordTime(rec) < lastDetected || lastDetected == DateTime.MinValue)
                {
                    lastDetected = RecordTime(rec);
                }
            }


            if (validDetected.Count > 0)
            {
                // For example, an earliest accepted time of 10:00:00 and a tolerance of 5 minutes
                // give a next start of 09:55:00; nothing changes when no record was accepted.
                _nextStartTime = lastDetected - lagTolerance;
                RefreshPreviouslyDetected();
            }

            return validDetected;
        }

        private void RefreshPreviouslyDetected()
        {
            // Keeps records from one minute before the next start, 09:54:00 in the example above,
            // so records that the next overlapping query returns again are still recognized as
            // already reported.
            _previouslyDetected = _previouslyDetected.Where(r => RecordTime(r) >= _nextStartTime - TimeSpan.FromMinutes(1)).ToList();
        }

        /// <summary>
        /// Only host_name is set, so matching against validHosts depends on how HostInfo compares
        /// instances.
        /// </summary>
        private NagiosHostGroup.HostInfo Host(T rec) => new NagiosHostGroup.HostInfo
        {
            host_name = RecordHostName(rec),

        };

        private NagiosServiceGroup.ServiceInfo Service(T rec) => new NagiosServiceGroup.ServiceInfo
        {
            host_name = RecordHostName(rec),
            service_description = RecordServiceName(rec),
        };


        private ICollection<T> _previouslyDetected = new List<T>();
        private DateTime? _nextStartTime;


        protected abstract DateTime RecordTime(T rec);
        protected abstract string RecordHostName(T rec);
        protected abstract string RecordServiceName(T rec);
        protected abstract bool RecordHasServiceName(T rec);
    }
}
