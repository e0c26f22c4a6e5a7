/*
 * Contract for DalnoVik action records: creating and ending actions against a request number, and
 * reading, listing and updating them by numeric id.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Data;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public interface IDalnoVikActionService
    {
        long CreateAction(string requestNumber, IDictionary<string, object> data);

        void EndAction(string requestNumber, IDictionary<string, object> data);

        IDictionary<string, object> GetAction(long actionId);

        GetResponse GetActions(GetParams @params);

        void UpdateAction(long actionId, IDictionary<string, object> data);
    }
}
