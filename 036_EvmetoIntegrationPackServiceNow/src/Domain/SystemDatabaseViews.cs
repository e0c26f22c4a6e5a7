/*
 * Reads database view definitions through the injected client, either all of them or a single one
 * by sys id, keeping only each record's name and label columns.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class SystemDatabaseViews
    {
        private readonly IDirectWebServiceClient _service;

        public SystemDatabaseViews(IDirectWebServiceClient service)
        {
            _service = service;
        }
        
        public IEnumerable<ViewInfo> GetAllViews()
        {
            // The client is queried immediately, and each ViewInfo is built lazily as the result
            // is enumerated.
            return _service.GetAllRecords().Select(record => new ViewInfo
            {
                Name = record.GetValue<string>("name"),
                Label = record.GetValue<string>("label"),
            });
        }

        public ViewInfo GetView(string sysId)
        {
            // Builds its result with the same two-column mapping as GetAllViews, so the two
            // methods must be changed together.
            var record = _service.GetRecord(sysId);
            return new ViewInfo
            {
                Name = record.GetValue<string>("name"),
                Label = record.GetValue<string>("label"),
            };
        }
    }
}
