/*
 * Wraps a native Remedy service pointer and session token in a managed session object. Each public
 * operation hands its work to a matching Try* method and turns any exception from it into one
 * built by RemedyServiceExceptionFactory for that operation. CheckResult turns native API status
 * codes into exceptions, and ParseEntryId marshals a pipe-separated request id into a native entry
 * id list. Native cleanup goes through FreeNativeResources, and _isDisposed keeps the explicit
 * dispose path from running it twice.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;

#pragma warning disable 1591

namespace Evmeto.IntegrationPack.BMC.Remedy.Service
{
    public partial class RemedySession : IRemedySession
    {
        /// <summary>
        /// Raw native pointers that the constructors take as given; the session does not allocate
        /// them itself.
        /// </summary>
        private unsafe IRemedyService* _service;
        private unsafe ARControlStruct* _sessionToken;

        /// <summary>
        /// Set after the first guarded cleanup so that later calls to Dispose() or DisposeResource
        /// skip FreeNativeResources.
        /// </summary>
        private bool _isDisposed;

        private InteropUtils _interopUtils;
        private RemedyFieldUtils _fieldUtils;
        private RemedyValueUtils _valueUtils;

        /// <summary>
        /// Builds the field and value helpers from the same InteropUtils, so all marshalling in the
        /// session uses one instance.
        /// </summary>
        public unsafe RemedySession(IRemedyService* service, ARControlStruct* sessionToken, InteropUtils interopUtils)
        {
            _service = service;
            _sessionToken = sessionToken;
            _isDisposed = false;
            _interopUtils = interopUtils;
            _fieldUtils = RemedyFieldUtils.Create(interopUtils);
            _valueUtils = RemedyValueUtils.Create(_interopUtils);
        }

        /// <summary>
        /// Sets only the service pointer and leaves the token and all helpers null, so members that
        /// dereference _interopUtils, such as ParseEntryId, need the other constructor.
        /// </summary>
        public unsafe RemedySession(IRemedyService* service)
        {
            _service = service;
            _sessionToken = null;
            _isDisposed = false;
            _interopUtils = null;
            _fieldUtils = null;
            _valueUtils = null;
        }

        private void DisposeResource()
        {
            if (!_isDisposed)
            {
                FreeNativeResources();
                _isDisposed = true;
            }
        }

        /// <summary>
        /// The public operations all follow this shape: call the Try* method and replace any
        /// exception with the factory's operation-specific one, passing along the caught exception
        /// and the arguments.
        /// </summary>
        public virtual IEnumerable<RemedyApplication> GetApplications()
        {
            try
            {
                return TryGetApplications();
            }
            catch (Exception ex)
            {
                throw RemedyServiceExceptionFactory.GetApplicationsException(ex);
            }
        }

        public virtual IEnumerable<RemedyForm> GetDataForms()
        {   
            // The same TryGetForms path serves both form lists, and only this constant differs
            // between this method and GetRegularForms.
            const uint dsf = 1031u;

            try
            {
                return TryGetForms(dsf);
            }
            catch (Exception ex)
            {
                throw RemedyServiceExceptionFactory.GetDataFormsException(ex);
            }
        }

        public virtual IEnumerable<RemedyForm> GetRegularForms()
        {
            const uint dsf = 1025u;

            try
            {
                return TryGetForms(dsf);
            }
            catch (Exception ex)
            {
                throw RemedyServiceExceptionFactory.GetRegularFormsException(ex);
            }
        }

        public virtual IEnumerable<RemedyForm> GetApplicationForms(string appName)
        {
            try
            {
                return GetContainerContents(appName, 2);
            }
            catch (Exception ex)
            {
                throw RemedyServiceExceptionFactory.GetApplicationFormsException(appName, ex);
            }
        }

        public virtual IEnumerable<RemedyField> GetFields(string formName)
        {
            try
            {
                return TryGetFields(formName);
            }
            catch (Exception ex)
            {
                throw RemedyServiceExceptionFactory.GetFieldsException(formName, ex);
            }
        }

        private unsafe IEnumerable<RemedyRequest> GetRequests(String formName, String query, IEnumerable<RemedyField> fields, ARSortList* sortList, int firstRetrieve, int maxItems)
        {
            try
            {
                return TryGetRequests(formName, query, fields, sortList, firstRetrieve, maxItems);
            }
            catch (Exception ex)
            {
                throw RemedyServiceExceptionFactory.GetRequestsException(formName, query, ex);
            }
        }

        /// <summary>
        /// Passes no sort list and zeros for the first-retrieve and max-items arguments, which
        /// leaves their handling to TryGetRequests.
        /// </summary>
        public virtual unsafe IEnumerable<RemedyRequest> GetRequests(string formName, string qualification, IEnumerable<RemedyField> fields)
        {
            return GetRequests(formName, qualification, fields, null, 0, 0);
        }

        public virtual string CreateRequest(string form, RemedyRequest request)
        {
            try
            {
                return TryCreateRequest(form, request);
            }
            catch (Exception ex)
            {
                throw RemedyServiceExceptionFactory.CreateRequestException(form, request, ex);
            }
        }

        public virtual void DeleteRequest(string form, string requestId)
        {
            try
            {
                TryDeleteRequest(form, requestId);
            }
            catch (Exception ex)
            {
                throw RemedyServiceExceptionFactory.DeleteRequestException(form, requestId, ex);
            }
        }

        public virtual void UpdateRequest(string form, RemedyRequest request)
        {
            try
            {
                TryUpdateRequest(form, request);
            }
            catch (Exception ex)
            {
                throw RemedyServiceExceptionFactory.UpdateRequestException(form, request, ex);
            }
        }

        public virtual RemedyForm GetForm(string name)
        {
            throw new RemedyServiceException("NYI");
        }

        public virtual void DownloadAttachment(string form, string requestId, int fieldId, string filename)
        {
            try
            {
                TryDownloadAttachment(form, requestId, fieldId, filename);
            }
            catch (Exception ex)
            {
                throw RemedyServiceExceptionFactory.DownloadAttachmentException(form, requestId, ex);
            }
        }

        private unsafe void CheckResult(int result, ARStatusList* status, string functionName)
        {
            // Results 0 and 1 pass without error, and any higher code throws with the status list
            // and function name attached.
            if (result > 1)
            {
                throw RemedyServiceExceptionFactory.RemedyApiCallException(result, status, functionName, _interopUtils);
            }
        }

        /// <summary>
        /// Parses an entry Id string and fills out the members of an AREntryIdList structure with the constituent Ids.
        /// </summary>
        /// <param name="requestId">The request Id to parse</param>
        /// <param name="entryIdList">The AREntryIdList structure into which to read the request's Ids</param>
        private unsafe void ParseEntryId(string requestId, AREntryIdList* entryIdList)
        {
            // Splits on '|' and drops empty parts, so "A|B" and "A||B" both give two ids, an empty
            // string gives zero items, and a null requestId throws NullReferenceException.
            var split = requestId.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            var size = split.Length;
            entryIdList->numItems = size;
            // Asks RemedyMemory.Calloc for one 16-byte slot per id, so the list is a contiguous
            // run of fixed-width entries.
            entryIdList->entryIdList = RemedyMemory.Calloc((uint) size, 16u);

            for (var i = 0; i < split.Length; i++)
            {
                // Each id is written at its slot offset with a 16-byte limit; for "A|B", "B" goes
                // at byte offset 16.
                _interopUtils.ManagedToNativeString(split[i], entryIdList->entryIdList + (i * 16), 16);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // On the disposing path, the flag makes repeated Dispose() calls free native resources
            // only once.
            if (disposing)
            {
                if (_isDisposed == false)
                {
                    FreeNativeResources();
                    _isDisposed = true;
                }
            }
            else
            {
                // Unlike the disposing path, this branch calls FreeNativeResources without
                // checking or setting _isDisposed.
                FreeNativeResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Comes after Dispose(true) so that a finalizer for this object will not run once
            // cleanup has been done explicitly.
            GC.SuppressFinalize(this);
        }
    }
}
