/*
 * Publishes an import set insert response to the activity: the import set ID once, then the
 * details of each result entry as one dictionary.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    internal class ImportSetPublisher
    {
        private readonly IActivityResponse _activityResponse;

        public ImportSetPublisher(IActivityResponse activityResponse)
        {
            _activityResponse = activityResponse;
        }

        /// <summary>
        /// The count returned is the number of result entries, so an empty result still publishes
        /// the import set ID and returns 0.
        /// </summary>
        public int Publish(InsertImportSetResponse response)
        {
            _activityResponse.Publish("Import Set ID", response.ImportSet);
            var count = 0;
            foreach (var tableDetails in response.Result)
            {
                Publish(tableDetails);
                count++;
            }

            return count;
        }

        /// <summary>
        /// All seven values of one entry are passed to the response together in a single Publish
        /// call, keyed by the names the activity exposes.
        /// </summary>
        private void Publish(InsertImportSetResponse.TableDetails tableDetails)
        {
            var resultDictionary = new Dictionary<string, string>
            {
                {"Target Table", tableDetails.Table},
                {"Record Sys ID", tableDetails.SysId},
                {"Transform Map", tableDetails.TransformMap},
                {"Display Name", tableDetails.DisplayName},
                {"Display Value", tableDetails.DisplayValue},
                {"Import Status", tableDetails.Status},
                {"Import Status Message", tableDetails.StatusMessage}
            };

            _activityResponse.Publish(resultDictionary);
        }
    }
}
