/*
 * Designs and finalizes the Get-SolarWindsComment activity. The designer first asks for a record
 * type and then a Search By choice. From that choice it declares the Connection, RecordId and
 * optional CommentId parameters. The finalizer later reads the same Record Type and Search By
 * properties and maps them onto the ByCommentId or Default parameter set, so both sides must agree
 * on the option strings and on the default.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;

namespace Evmeto.SolarWinds.ServiceDesk.Discovery
{
    /// <summary>
    /// Designer for the Get-SolarWindsComment command
    /// </summary>
    internal class GetCommentDesigner : DiscoveryDesigner
    {
        public GetCommentDesigner(ISolarWindsService service) : base(service)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            // DesignRecordType always adds the Record Type discovery, but until the user picks a
            // type nothing more is designed, so Search By and the parameters appear only after a
            // type is chosen.
            if (DesignRecordType(context).IsNullOrEmpty())
            {
                return;
            }

            var searchBy = DesignSearchBy(context);

            DesignInputs(context, searchBy);
        }

        /// <summary>
        /// Enables designer to specify search method
        /// </summary>
        /// <param name="context">Designer context</param>
        private static string DesignSearchBy(IDesignContext context)
        {
            const string defaultOption = "All Comments";

            // A saved choice wins over the default. With no saved value the designer shows All
            // Comments, which matches the finalizer's default, so an untouched activity designs
            // and finalizes the same way.
            var searchBy = context.Properties.GetValueOrDefault("Search By") ?? defaultOption;

            context.AddDiscovery("Search By")
                .WithValue(searchBy)
                .WithOptions(new object[] { "All Comments", "Comment ID" });

            return searchBy;
        }

        /// <summary>
        /// Enables designer to create parameters
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="searchBy">Search by option</param>
        /// <exception cref="DiscoveryException">Specified invalid search by option</exception>
        private static void DesignInputs(IDesignContext context, string searchBy)
        {
            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            context.AddParameter("RecordId")
                .IsMandatory()
                .WithDataType(typeof(long));

            switch (searchBy)
            {
                // Comment ID adds a mandatory CommentId on top of the shared Connection and
                // RecordId. All Comments adds nothing more, and any other stored value, such as
                // one no longer offered, throws.
                case "Comment ID":
                    context.AddParameter("CommentId")
                        .IsMandatory()
                        .WithDataType(typeof(long));
                    break;

                case "All Comments":
                    break;
                default:
                    throw new DiscoveryException("Invalid Search By option specified: " + searchBy + ".");
            }
        }

        protected override IEnumerable<string> GetRecordTypes()
        {
            // Only service desk objects that allow comment retrieval are offered, listed by
            // display name; the chosen name is what the finalizer passes on as RecordType.
            return ModuleConfig.ServiceDeskObjects
                .Where(o => o.CanRetrieveComments)
                .Select(o => o.DisplayName);
        }
    }


    /// <summary>
    /// Finalizer for the Get-SolarWindsComment command
    /// </summary>
    internal class GetCommentFinalizer : DiscoveryFinalizer
    {
        public GetCommentFinalizer(ISolarWindsService service)
            : base(service)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            // Throws when Record Type is missing or empty, before any parameter set is chosen.
            string recordType = GetRecordType(context);
            string searchBy = GetSearchBy(context);

            // A Search By value matching neither case selects no parameter set.
            switch (searchBy)
            {
                case "Comment ID":
                    // The record type is fixed as a constant at design time, while Connection,
                    // RecordId and CommentId are wired to the designer's parameters of the same
                    // names.
                    context.UseParameterSet("ByCommentId")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("RecordType").ToConstantValue(recordType)
                        .SetParameter("RecordId").ToParameter("RecordId")
                        .SetParameter("CommentId").ToParameter("CommentId");
                    break;

                case "All Comments":
                    context.UseParameterSet("Default")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("RecordType").ToConstantValue(recordType)
                        .SetParameter("RecordId").ToParameter("RecordId");
                    break;
            }
        }

        /// <summary>
        /// Hides the base version, whose default is Record ID, so that a missing Search By property
        /// resolves to All Comments, as in the designer.
        /// </summary>
        protected static string GetSearchBy(IFinalizeContext context)
        {
            return context.Properties.GetValueOrDefault("Search By") ?? "All Comments";
        }
    }
}
