/*
 * Base for classes that read Remedy metadata through an IRemedySession. It lists applications,
 * narrows the session's data or regular forms to those of one application, filters a form's
 * fields, and caches form lookups by name. Most queries return lazy LINQ, so their filtering runs
 * only when the caller enumerates the result.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.BMC.Remedy.Extensions;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public abstract class RemedyContextBase
    {
        /// <summary>
        /// Per-instance cache filled by GetRemedyForm; entries are never removed.
        /// </summary>
        private readonly Dictionary<string, RemedyForm> _remedyForms = new Dictionary<string, RemedyForm>();
        protected RemedyContextBase(IRemedySession remedySession)
        {
            RemedySession = remedySession;
        }

        protected IRemedySession RemedySession { get; private set; }

        protected IEnumerable<string> GetApplications()
        {
            return RemedySession.GetApplications()
                .OrderBy(x => x.Name)
                .Select(x => x.Name);
        }

        protected IEnumerable<RemedyForm> GetDataForms(string application)
        {
            var forms = RemedySession.GetApplicationForms(application);

            // Keeps a data form only if the application's form list contains it, as judged by
            // RemedyForm's equality.
            var dataForms =
                RemedySession.GetDataForms()
                    .Where(x => forms.Contains(x));

            return dataForms;
        }

        protected IEnumerable<RemedyForm> GetRegularForms(string application)
        {
            var forms = RemedySession.GetApplicationForms(application);

            var regularForms =
                RemedySession.GetRegularForms()
                    .Where(x => forms.Contains(x));

            return regularForms;
        }

        public IEnumerable<RemedyField> GetFields(string form)
        {
            // Drops fields of unsupported data types, and drops the Status field whatever its
            // type.
            return RemedySession.GetFields(form)
                .Where(x => x.DataType.IsSupported() && x.Id != (uint)DataField.Status);
        }

        public IEnumerable<RemedyField> GetAttachmentFields(string form)
        {
            return RemedySession.GetFields(form)
                .Where(x => x.DataType == RemedyDataType.Attachment);
        }

        public RemedyForm GetRemedyForm(string name)
        {
            RemedyForm form;
            // A name seen before returns the stored form without a session call, even if the first
            // lookup returned null.
            if (_remedyForms.TryGetValue(name, out form))
            {
                return form;
            }

            form = RemedySession.GetForm(name);
            _remedyForms[name] = form;

            return form;
        }

        protected List<RemedyForm> GetRemedyForms()
        {
            var forms = RemedySession.GetDataForms()
                .OrderBy(x => x.Name)
                .ToList();

            return forms;
        }
    }
}
