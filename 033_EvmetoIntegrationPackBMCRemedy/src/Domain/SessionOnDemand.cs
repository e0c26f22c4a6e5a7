/*
 * Implements IRemedySession by forwarding every call to a real session that is built only on first
 * use. The constructor only records how to build that session: CreateSession asks
 * RemedySessionFactory for one and initializes it with the activity's RemedyConfiguration. Callers
 * can thus hold this object without any session being created until a Remedy call is made.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Evmeto.IntegrationPack.BMC.Remedy.Service;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public class SessionOnDemand : IRemedySession
    {
        private Lazy<IRemedySession> _session;

        public SessionOnDemand(ActivityConfiguration configuration)
        {
            // The default Lazy mode is thread-safe, so concurrent first calls build one session;
            // if CreateSession throws, Lazy keeps that exception and rethrows it on every later
            // call.
            _session = new Lazy<IRemedySession>(() => CreateSession(configuration));
        }

        private IRemedySession Session
        {
            get { return _session.Value; }
        }

        public void Dispose()
        {
            // Reading Value creates the session first if no call has done so yet, then disposes
            // it.
            _session.Value.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing: the wrapped session already received its configuration from the
        /// constructor's ActivityConfiguration, and the argument here is not used.
        /// </summary>
        public void Initialize(RemedyConfiguration configuration)
        {
        }

        public string CreateRequest(string form, RemedyRequest request)
        {
            return Session.CreateRequest(form, request);
        }

        public void DeleteRequest(string form, string requestId)
        {
            Session.DeleteRequest(form, requestId);
        }

        public void DownloadAttachment(string form, string requestId, int fieldId, string filename)
        {
            Session.DownloadAttachment(form, requestId, fieldId, filename);
        }

        public string GetAttachmentFileName(string form, string requestId, int fieldId)
        {
            return Session.GetAttachmentFileName(form, requestId, fieldId);
        }

        public IEnumerable<RemedyApplication> GetApplications()
        {
            return Session.GetApplications();
        }

        public IEnumerable<RemedyForm> GetDataForms()
        {
            return Session.GetDataForms();
        }

        public IEnumerable<RemedyForm> GetRegularForms()
        {
            return Session.GetRegularForms();
        }

        public IEnumerable<RemedyForm> GetApplicationForms(string application)
        {
            return Session.GetApplicationForms(application);
        }

        public IEnumerable<RemedyField> GetFields(string name)
        {
            return Session.GetFields(name);
        }

        public RemedyForm GetForm(string name)
        {
            return Session.GetForm(name);
        }

        public IEnumerable<RemedyRequest> GetRequests(string form, string qualification, IEnumerable<RemedyField> fields)
        {
            return Session.GetRequests(form, qualification, fields);
        }
        public IEnumerable<RemedyRequest> GetRequests(string form, string qualification, IEnumerable<RemedyField> fields, RemedyField sortBy, int firstRetrieve, int maxItems, bool ascending)
        {
            return Session.GetRequests(form, qualification, fields, sortBy, firstRetrieve, maxItems, ascending);
        }

        public void UpdateRequest(string form, RemedyRequest request)
        {
            Session.UpdateRequest(form, request);
        }

        /// <summary>
        /// Run at most once by the Lazy; the configuration passed is the same object that the
        /// ActivityConfiguration properties write to.
        /// </summary>
        private static IRemedySession CreateSession(ActivityConfiguration configuration)
        {
            var session = RemedySessionFactory.Instance.CreateSession();
            session.Initialize(configuration.RemedyConfiguration);
            return session;
        }
    }
}
