/*
 * Deletes virtual machines by id, optionally together with their disks, NICs and public IPs, and
 * returns PSObjects describing the results. The three flags go into one DeleteVmInfo that is
 * shared by every VM in the batch, so they cannot differ per VM. Each id string is converted to
 * AzureResourceId before the call. Failures are handled as in the resource remover: one id
 * rethrows as an AzureServiceException, and several ids record a Failed DeleteResourceResult and
 * continue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Infrastructure.CustomAppDomain
{
    public class RemoveAzureVmCmdProcessor : CommandProcessorBase
    {
        private string[] _vmIds;
        /// <summary>
        /// Each flag defaults to false when its With method is not called.
        /// </summary>
        private bool _removeDisks;
        private bool _removeNics;
        private bool _removePublicIps;

        public RemoveAzureVmCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAzureService(serviceConfig);
            return this;
        }

        public RemoveAzureVmCmdProcessor WithVmId(string[] vmIds)
        {
            _vmIds = vmIds;
            return this;
        }

        public RemoveAzureVmCmdProcessor WithRemoveDisks(bool removeDisks)
        {
            _removeDisks = removeDisks;
            return this;
        }

        public RemoveAzureVmCmdProcessor WithRemoveNics(bool removeNics)
        {
            _removeNics = removeNics;
            return this;
        }

        public RemoveAzureVmCmdProcessor WithRemovePublicIps(bool removePublicIps)
        {
            _removePublicIps = removePublicIps;
            return this;
        }

        public IEnumerable<PSObject> ProcessCmd()
        {
            var deleteVmInfo = new DeleteVmInfo
            {
                DeleteDisks = _removeDisks,
                DeleteNics = _removeNics,
                DeletePublicIps = _removePublicIps
            };

            var deleteStatus = new List<PSObject>();

            foreach (var vmId in _vmIds)
            {
                try
                {
                    // The conversion to AzureResourceId runs inside the try, so an exception from
                    // it is reported like a delete failure.
                    var result = AzureService.VmService.DeleteVm((AzureResourceId)vmId, deleteVmInfo);
                    // One VM adds one entry for each result DeleteVm returns, so the output length
                    // need not equal the number of ids.
                    deleteStatus.AddRange(result.Select(ToPsObject));
                }
                catch (Exception e)
                {
                    var errorMessage = "An error has occurred when trying to remove VM with ID " + vmId + ". " +
                                       e.GetType().FullName + ": " + e.Message;

                    if (_vmIds.Length == 1)
                    {
                        throw new AzureServiceException(errorMessage);
                    }

                    // The failure entry is keyed by the raw vmId string, not the converted id.
                    var errorResult = new DeleteResourceResult(vmId)
                    {
                        DeleteStatus = DeleteResourceResult.Status.Failed,
                        Error = errorMessage
                    };
                    deleteStatus.Add(ToPsObject(errorResult));
                }
            }

            return deleteStatus;
        }

        private static PSObject ToPsObject(DeleteResourceResult result)
        {
            return ToPsObject(result, RemoveResourceResult.Fields, null);
        }
    }
}
