/*
 * Polls one Remedy form for requests created, or modified, since the last successful poll, and
 * returns each batch once. Monitor retries DoMonitor after any RemedyServiceException. DoMonitor
 * sleeps, builds a qualification from the user filters plus a date window on MonitorField, and
 * repeats until the query yields requests that were not already returned. The window start and the
 * last batch live in static fields, so all instances in the process share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Evmeto.IntegrationPack.BMC.Remedy.Extensions;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public class RequestMonitor
    {
        private readonly IRemedySession _session;
        private readonly IActivityLogger _logger;

        /// <summary>
        /// Starts at type load, so the first window covers requests from then until the first poll;
        /// each successful batch moves it to that batch's last modified date.
        /// </summary>
        private static DateTime _timeStamp = DateTime.Now;
        private static List<RemedyRequest> _requestCache = new List<RemedyRequest>();

        public RequestMonitor(IRemedySession session, IActivityLogger logger)
        {
            _session = session;
            _logger = logger;
        }

        public bool IncludeNewRequests { get; set; }
        
        public bool IncludeUpdatedRequests { get; set; }
        
        public TimeSpan MonitorInterval { get; set; }

        public string Form { get; set; }
        
        public IFilterCollection Filters { get; set; }
        
        public IEnumerable<RemedyField> Fields { get; set; }

        public string MonitorField
        {
            get
            {
                // 3 = create date field
                // 6 = last modified date field
                return ((uint)
                    (IncludeUpdatedRequests ? DateField.LastModifiedDate : DateField.CreateDate))
                    .ToString();
            }
        }

        /// <summary>
        /// Blocks until a batch is found; a service error is reported and the loop polls again,
        /// with no retry limit.
        /// </summary>
        public IEnumerable<RemedyRequest> Monitor()
        {
            while (true)
            {
                try
                {
                    return DoMonitor();
                }
                catch (RemedyServiceException ex)
                {
                    _logger.ReportError("BMC Remedy AR System", ex.Message);
                    continue;
                }
            }
        }

        private IEnumerable<RemedyRequest> DoMonitor()
        {
            ICollection<RemedyRequest> requests;
            DateTime end;
            string qualification;

            do
            {
                Thread.Sleep(MonitorInterval);

                end = DateTime.Now;
                qualification = GenerateQualification(_timeStamp, end);
                _logger.LogInfo("Monitoring form {0} using the qualification: {1}.", Form, qualification);

                requests = GetRequests(qualification);
                _logger.LogInfo("Monitoring form {0} found {1} requests.", Form, requests.Count);

            } while (requests.Count == 0);

            // cache latest requests, looking forward to next tick
            _requestCache.Clear();
            _requestCache.AddRange(requests);

            // next time look only for requests modified after latest
            _timeStamp = requests.GetLastModifiedDate();
            // Returns the cache list itself, which the next successful poll clears and refills.
            return _requestCache;
        }

        private ICollection<RemedyRequest> GetRequests(string qualification)
        {
            var requests = _session.GetRequests(Form, qualification, Fields).ToList();

            if (IncludeUpdatedRequests && !IncludeNewRequests)
            {
                requests.RemoveNewRequests();
            }

            // The lower bound is inclusive, so requests at exactly the stored timestamp come back
            // on the next poll; this removal keeps them from being returned twice.
            requests.RemoveAll(IsCached);
            return requests;
        }

        private bool IsCached(RemedyRequest request)
        {
            if (IncludeNewRequests && !IncludeUpdatedRequests)
            {
                // we're only interested in the id given that in this case the BMC returns only new requests
                return _requestCache.Any(x => x.Id == request.Id);
            }

            // Otherwise a cached Id counts only with the same last modified date, so a request
            // changed again since the last batch is returned anew.
            return _requestCache.Any(x => x.Id == request.Id && x.GetLastModifiedDate() == request.GetLastModifiedDate());
        }

        private string GenerateQualification(DateTime begin, DateTime end)
        {
            var criteria = GetFilters(begin, end);
            return criteria.GenerateQuery(Fields);
        }

        /// <summary>
        /// Yields the caller's Filters first, then MonitorField &gt;= begin and MonitorField &lt;
        /// end, both bounds as Orchestrator strings.
        /// </summary>
        private IEnumerable<IFilterCriteria> GetFilters(DateTime begin, DateTime end)
        {
            foreach(var item in Filters)
            {
                yield return item;
            }

            var lower = FilterCriteria.GreaterThanOrEqualTo(MonitorField, begin.ToOrchestratorString());
            yield return lower;

            var upper = FilterCriteria.LessThan(MonitorField, end.ToOrchestratorString());
            yield return upper;
        }
    }
}
