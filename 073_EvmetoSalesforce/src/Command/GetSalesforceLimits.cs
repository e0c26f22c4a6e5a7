/*
 * Implements Get-SalesforceLimits: it fetches the org's limits through a service built from the
 * connection and writes them as one flat PSObject. Each of the four limit groups becomes a Max
 * property and a Remaining property, named from Names.Limits.
 */
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData;
using Evmeto.Salesforce.Common;

namespace Evmeto.Salesforce.Command
{
    #region Class: GetSalesforceLimits
    [Cmdlet(VerbsCommon.Get, "SalesforceLimits"), OutputType(typeof(PSObject))]
    public class GetSalesforceLimits : SalesforceCmdlet
    {
        #region Method: ProcessRecord()
        /// <summary>
        /// ValidateLicense runs first, before any service is created or any request is sent.
        /// </summary>
        protected override void ProcessRecord()
        {
            ValidateLicense();
            var service = CreateService(Connection);
            ILimits limits = service.GetLimits();
            PublishLimits(limits);
        }
        #endregion

        #region Method: PublishLimits(limits)
        /// <summary>
        /// Flattens four nested Max/Remaining pairs into eight note properties on a single object,
        /// in the same order as Names.Limits.List. Each call therefore writes exactly one object to
        /// the pipeline.
        /// </summary>
        private void PublishLimits(ILimits limits)
        {
            var psObject = new PSObject();

            psObject.Properties.Add(
                new PSNoteProperty(Names.Limits.DailyApiRequestsMax, limits.DailyApiRequests.Max));

            psObject.Properties.Add(
                new PSNoteProperty(Names.Limits.DailyApiRequestsRemaining, limits.DailyApiRequests.Remaining));

            psObject.Properties.Add(
                new PSNoteProperty(Names.Limits.DailyAsyncApexExecutionsMax, limits.DailyAsyncApexExecutions.Max));

            psObject.Properties.Add(
                new PSNoteProperty(Names.Limits.DailyAsyncApexExecutionsRemaining, limits.DailyAsyncApexExecutions.Remaining));

            psObject.Properties.Add(
                new PSNoteProperty(Names.Limits.DailyBulkApiBatchesMax, limits.DailyBulkApiBatches.Max));

            psObject.Properties.Add(
                new PSNoteProperty(Names.Limits.DailyBulkApiBatchesRemaining, limits.DailyBulkApiBatches.Remaining));

            psObject.Properties.Add(
                new PSNoteProperty(Names.Limits.DataStorageMbMax, limits.DataStorageMB.Max));

            psObject.Properties.Add(
                new PSNoteProperty(Names.Limits.DataStorageMbRemaining, limits.DataStorageMB.Remaining));

            WriteObject(psObject);
        }
        #endregion
    }
    #endregion
}
