/*
 * Wraps a Dynamics CrmServiceClient behind IOrganizationService so that every forwarded call
 * reports its failures through DynamicsServiceLogger. The static New method validates the URL and
 * client credentials, connects with client-secret authentication, and returns a proxy only once
 * the client reports ready. Each wrapped operation catches organization faults, timeouts and other
 * exceptions separately, builds a matching message, and throws whatever the logger's ReportEx
 * returns. Disposal releases the client once, and only through an explicit Dispose call.
 */
using System;
using System.ServiceModel;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Tooling.Connector;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public class CrmServiceProxy : IOrganizationService, IDisposable
    {
        /// <summary>
        /// Owned by this proxy, which releases it in DisposeProxy.
        /// </summary>
        private readonly CrmServiceClient _crmService;

        private readonly DynamicsServiceLogger _logger;

        /// <summary>
        /// Set after the first explicit disposal so later Dispose calls skip releasing the client
        /// again.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Private so that instances come only from New, which checks that the client is ready.
        /// </summary>
        private CrmServiceProxy(CrmServiceClient crmService, DynamicsServiceLogger logger)
        {
            _crmService = crmService;
            _logger = logger;
        }

        /// <summary>
        /// Checks arguments before connecting, so an empty URL, ClientId or ClientSecret fails with
        /// ArgumentException and no network call is made.
        /// </summary>
        public static CrmServiceProxy New(string url, DynamicsServiceConfig config, DynamicsServiceLogger logger)
        {
            if (url.IsNullOrEmpty()) throw new ArgumentException("url not specified.");
            if (config.ClientId.IsNullOrEmpty()) throw new ArgumentException("ClientId not specified.");
            if (config.ClientSecret.IsNullOrEmpty()) throw new ArgumentException("ClientSecret not specified.");

            // Assembles a client-secret connection string from the config values and the URL, then
            // connects.
            var crmService = new CrmServiceClient("AuthType=ClientSecret;ClientId=" + config.ClientId + ";ClientSecret=" + config.ClientSecret + ";Url=" + url);
            // A client that failed to connect is not returned; the exception carries the client's
            // last error and last exception text instead.
            if (crmService.IsReady)
            {
                return new CrmServiceProxy(crmService, logger);
            }

            throw new DynamicsServiceException($"CrmServiceClient connect failure. LastCrmError: {crmService.LastCrmError}. LastCrmException: {crmService.LastCrmException}.");
        }

        /// <summary>
        /// Forwards to the client; the three catch clauses choose the message by exception kind,
        /// and the organization-fault message also names the entity's logical name.
        /// </summary>
        public Guid Create(Entity entity)
        {
            try
            {
                return _crmService.Create(entity);
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                // The thrown object is the exception returned by ReportEx, so callers see the
                // logger's result and not the raw fault.
                throw _logger.ReportEx(e, Utils.DynamicsCrmErrorMsg(e, "Create", entity.LogicalName));
            }
            catch (TimeoutException e)
            {
                throw _logger.ReportEx(e, Utils.TimeoutErrorMsg(e, "Create"));
            }
            catch (Exception e)
            {
                throw _logger.ReportEx(e, Utils.ErrorMsg(e, "Create"));
            }
        }

        /// <summary>
        /// Same reporting pattern as Create; the fault message names the requested entity.
        /// </summary>
        public Entity Retrieve(string entityName, Guid id, ColumnSet columnSet)
        {
            try
            {
                return _crmService.Retrieve(entityName, id, columnSet);
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                throw _logger.ReportEx(e, Utils.DynamicsCrmErrorMsg(e, "Retrieve", entityName));
            }
            catch (TimeoutException e)
            {
                throw _logger.ReportEx(e, Utils.TimeoutErrorMsg(e, "Retrieve"));
            }
            catch (Exception e)
            {
                throw _logger.ReportEx(e, Utils.ErrorMsg(e, "Retrieve"));
            }
        }

        /// <summary>
        /// Same reporting pattern as Create, for updates.
        /// </summary>
        public void Update(Entity entity)
        {
            try
            {
                _crmService.Update(entity);
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                throw _logger.ReportEx(e, Utils.DynamicsCrmErrorMsg(e, "Update", entity.LogicalName));
            }
            catch (TimeoutException e)
            {
                throw _logger.ReportEx(e, Utils.TimeoutErrorMsg(e, "Update"));
            }
            catch (Exception e)
            {
                throw _logger.ReportEx(e, Utils.ErrorMsg(e, "Update"));
            }
        }

        /// <summary>
        /// Same reporting pattern as Create, for deletes by logical name and id.
        /// </summary>
        public void Delete(string entityName, Guid id)
        {
            try
            {
                _crmService.Delete(entityName, id);
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                throw _logger.ReportEx(e, Utils.DynamicsCrmErrorMsg(e, "Delete", entityName));
            }
            catch (TimeoutException e)
            {
                throw _logger.ReportEx(e, Utils.TimeoutErrorMsg(e, "Delete"));
            }
            catch (Exception e)
            {
                throw _logger.ReportEx(e, Utils.ErrorMsg(e, "Delete"));
            }
        }

        /// <summary>
        /// The fault message uses the request's RequestName in place of an entity name.
        /// </summary>
        public OrganizationResponse Execute(OrganizationRequest request)
        {
            try
            {
                return _crmService.Execute(request);
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                throw _logger.ReportEx(e, Utils.DynamicsCrmErrorMsg(e, "Execute", request.RequestName));
            }
            catch (TimeoutException e)
            {
                throw _logger.ReportEx(e, Utils.TimeoutErrorMsg(e, "Execute"));
            }
            catch (Exception e)
            {
                throw _logger.ReportEx(e, Utils.ErrorMsg(e, "Execute"));
            }
        }

        public void Associate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities)
        {
            throw new NotSupportedException();
        }

        public void Disassociate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities)
        {
            throw new NotSupportedException();
        }

        public EntityCollection RetrieveMultiple(QueryBase query)
        {
            try
            {
                // A FetchExpression (GetRecordCount) is logged by its type name.
                var logMsg = "RetrieveMultiple " + ((query as QueryExpression)?.EntityName ?? query.GetType().Name);
                // Start and end lines bracket the call, so a start line with no matching end line
                // points to a failed or unfinished query.
                _logger.LogInfo($"{logMsg} start.");
                var result = _crmService.RetrieveMultiple(query);
                _logger.LogInfo($"{logMsg} end.");
                return result;
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                // The fault message receives the whole query object rather than a name.
                throw _logger.ReportEx(e, Utils.DynamicsCrmErrorMsg(e, "RetrieveMultiple", query));
            }
            catch (TimeoutException e)
            {
                throw _logger.ReportEx(e, Utils.TimeoutErrorMsg(e, "RetrieveMultiple"));
            }
            catch (Exception e)
            {
                throw _logger.ReportEx(e, Utils.ErrorMsg(e, "RetrieveMultiple"));
            }
        }

        /// <summary>
        /// Standard dispose pattern: releases the client, then stops the finalizer from running.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~CrmServiceProxy()
        {
            // Passes false, which makes Dispose(bool) return at once, so the finalizer never
            // touches the client.
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose call releases the client; the finalizer path does nothing.
            if (!disposing) return;
            if (_isDisposed) return;
            // If the client's Dispose throws, _isDisposed stays false and a later Dispose call
            // tries again.
            DisposeProxy();
            _isDisposed = true;
        }

        private void DisposeProxy()
        {
            // Guards against a null client, although New always supplies one.
            if (_crmService == null) return;

            try
            {
                _crmService.Dispose();
            }
            catch (Exception e)
            {
                // Failures while disposing are reported and rethrown like any other call.
                throw _logger.ReportEx(e, "DisposeProxy error");
            }
        }
    }
}
