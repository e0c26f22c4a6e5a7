using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.BMC.Remedy.Interface
{
    /// <summary>
    /// A logged-in session on an AR System server: applications, forms, fields and the requests
    /// (entries) held in a form.
    /// </summary>
    public interface IRemedySession : IDisposable
    {
        void Initialize(RemedyConfiguration configuration);
        IEnumerable<RemedyApplication> GetApplications();
        IEnumerable<RemedyForm> GetDataForms();
        IEnumerable<RemedyForm> GetRegularForms();
        IEnumerable<RemedyForm> GetApplicationForms(string application);
        IEnumerable<RemedyField> GetFields(string name);
        RemedyForm GetForm(string name);
        IEnumerable<RemedyRequest> GetRequests(string form, string qualification, IEnumerable<RemedyField> fields);
        IEnumerable<RemedyRequest> GetRequests(string form, string qualification, IEnumerable<RemedyField> fields, RemedyField sortBy, int firstRetrieve, int maxItems, bool ascending);
        string CreateRequest(string form, RemedyRequest request);
        void UpdateRequest(string form, RemedyRequest request);
        void DeleteRequest(string form, string requestId);
        string GetAttachmentFileName(string form, string requestId, int fieldId);
        void DownloadAttachment(string form, string requestId, int fieldId, string filename);
    }

    /// <summary>
    /// Relations of a qualification; the pack writes its qualifications as text.
    /// </summary>
    public enum Relation
    {
    }

    public class RemedyServiceException : Exception
    {
        public RemedyServiceException(string message) : base(message)
        {
        }

        public RemedyServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
