/*
 * Shared base for the Get, New, Resume and Set request cmdlets, each of which calls
 * ValidateLicense before anything else in ProcessRecord. ValidateLicense reads the licence key
 * from the Connection hashtable and checks it against this module's id. Service settings are
 * rebuilt from Connection whenever ServiceConfig is read. The field helpers resolve user-facing
 * field names to the provider's full names through the metadata, so field lists, sort fields and
 * filters all resolve the same way.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using ExceptionFactory = Evmeto.DalnoVik.Exceptions.ExceptionFactory;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.IntegrationModule.Common;
using Evmeto.Management.Common.Licensing.Validator;
using FieldInfo = Evmeto.IntegrationLibrary.DalnoVik.Data.FieldInfo;

namespace Evmeto.DalnoVik.Commands
{
    /// <summary>
    /// Base for all DalnoVik cmdlets. It holds the connection table, the licence check and shared
    /// field-name helpers.
    /// </summary>
    public class DalnoVikCommandBase : PSCmdlet
    {
        /// <summary>
        /// Module id handed to the entitlement validator; it is not read from Connection.
        /// </summary>
        private const string ModuleId = "73079844-E0FA-4E20-9D05-CE1A3A5B0564";

        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNullOrEmpty]
        public Hashtable Connection { get; set; }

        protected void ValidateLicense()
        {
            var converter = new ValueConverter();
            // An empty key throws the empty-configuration-field error naming LicenseKey before any
            // validator is created, so no entitlement check runs without a key.
            string licenseKey = converter.Convert<string>(Connection[Strings.LicenseKey]);
            if (licenseKey.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyConfigurationFieldException(Strings.LicenseKey);
            }

            var validator = new EntitlementValidator(licenseKey);
            validator.Validate(ModuleId);
        }

        /// <summary>
        /// Calls the factory on every read rather than caching, so ProcessRecord and
        /// BuildDalnoVikFilters each get a config built from the current Connection.
        /// </summary>
        protected DalnoVikServiceConfig ServiceConfig => ServiceConfigFactory.CreateDalnoVikServiceConfig(Connection);

        protected static PSObject ToPsObject(IDictionary<string, object> record, IList<OutputInfo> outputs)
        {
            return RuntimeValueConverter.ToPsObject(record, outputs);
        }

        protected IList<Filter> BuildDalnoVikFilters(string cmdName, PSObject[] filters, DalnoVikMetadata metadata)
        {
            var filterBuilder = new DalnoVikFilterBuilder(ServiceConfig, metadata, cmdName);
            return filterBuilder.BuildServerSideFilters(filters);
        }

        protected static string GetFullName(string cmdName, string fieldName, DalnoVikMetadata metadata)
        {
            return metadata.GetOutput(cmdName, fieldName).FullName;
        }

        /// <summary>
        /// Splits on commas and trims each name, e.g. "Status, Owner" becomes lookups for "Status"
        /// and "Owner"; a trailing comma passes an empty name to GetFullName.
        /// </summary>
        protected static IList<string> GetFieldNames(string cmdName, string fields, DalnoVikMetadata metadata)
        {
            return fields
                .Split(new[] { ',' })
                .Select(name => GetFullName(cmdName, name.Trim(), metadata))
                .ToList();
        }

        /// <summary>
        /// Takes the full name of every output, which is the default field list when the user gives
        /// none.
        /// </summary>
        protected static List<string> GetFieldNames(IEnumerable<OutputInfo> outputs)
        {
            return outputs
                .Select(o => o.FullName)
                .ToList();
        }
    }
}
