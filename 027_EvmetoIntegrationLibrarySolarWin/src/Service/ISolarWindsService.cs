/*
 * Disposable client contract covering several areas: acknowledging, clearing, annotating and
 * suppressing alerts by alert object id or entity URI; creating nodes and pollers; managing nodes;
 * deleting and updating by SWIS URI; and running queries. A Query object can be passed as the
 * query text through its implicit string conversion.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
	public interface ISolarWindsService : IDisposable
	{
		SolarWindsServiceConfig Config { get; }

		void AcknowledgeAlerts(IList<long> alertObjectIds, string note);
		
		void ClearAlerts(IList<long> alertObjectIds);
		
		string CreateNode(IDictionary<string, object> values);
		
		string CreatePoller(IDictionary<string, object> values);
		
		void Delete(string swisUri);
		
		void Delete(ICollection<string> swisUriList);
		
		void RemanageNode(int nodeId);
		
		void ResumeAlerts(IList<string> entityUris);
		
		void SetAlertNote(IList<long> alertObjectIds, string note);
		
		void SuppressAlerts(IList<string> entityUris, DateTime? start, DateTime? end);
		
		void UnacknowledgeAlerts(IList<long> alertObjectIds);
		
		void UnmanageNode(int nodeId, DateTime start, DateTime end);
		
		/// <summary>
		/// Each result row is a dictionary from column name to value.
		/// </summary>
		IEnumerable<IDictionary<string, object>> Query(string query, object parameters = null);
		
		void Update(string swisUri, IDictionary<string, object> data);
		
		void UpdateBulk(ICollection<string> swisUriList, IDictionary<string, object> data);

		IMetadataService Metadata { get; }
	}
}
