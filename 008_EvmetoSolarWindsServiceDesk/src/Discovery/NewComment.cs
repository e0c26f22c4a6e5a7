/*
 * Designs and finalizes the New-SolarWindsComment activity, which adds a comment to a record. The
 * designer offers only object types that allow adding comments. Once one is chosen, it declares
 * mandatory Connection, RecordId and Comment parameters and a long output. The finalizer binds
 * these to the Default parameter set and passes the chosen record type as a constant.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;

namespace Evmeto.SolarWinds.ServiceDesk.Discovery
{
    /// <summary>
    /// Designer for the New-SolarWindsComment command
    /// </summary>
    internal class NewCommentDesigner : DiscoveryDesigner
    {
        public NewCommentDesigner(ISolarWindsService service) : base(service)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            // Until a record type is picked, neither the parameters nor the output type are
            // declared.
            if (DesignRecordType(context).IsNullOrEmpty())
            {
                return;
            }

            DesignParameters(context);
            context.AddOutputType(typeof(long));
        }

        /// <summary>
        /// Enables designer to choose parameters and outputs
        /// </summary>
        /// <param name="context">Designer context</param>
        private static void DesignParameters(IDesignContext context)
        {
            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            context.AddParameter("RecordId")
                .WithDataType(typeof(long))
                .IsMandatory();

            context.AddParameter("Comment")
                .WithDataType(typeof(string))
                .IsMandatory();
        }

        protected override IEnumerable<string> GetRecordTypes()
        {
            // The list is filtered on CanAddComment, so types that only allow retrieval, as used
            // by Get-SolarWindsComment, may not appear here.
            return ModuleConfig.ServiceDeskObjects
                .Where(o => o.CanAddComment)
                .Select(o => o.DisplayName);
        }
    }

    /// <summary>
    /// Finalizer for New-SolarWindsComment command
    /// </summary>
    internal class NewCommentFinalizer : DiscoveryFinalizer
    {
        public NewCommentFinalizer(ISolarWindsService service) : base(service)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            // Throws if the Record Type property is missing or empty.
            string recordType = GetRecordType(context);

            // There is no Search By choice here, so the single Default set is always used, with
            // each parameter wired to the designer's parameter of the same name.
            context.UseParameterSet("Default")
                .SetParameter("RecordType").ToConstantValue(recordType)
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("RecordId").ToParameter("RecordId")
                .SetParameter("Comment").ToParameter("Comment");
        }
    }
}
