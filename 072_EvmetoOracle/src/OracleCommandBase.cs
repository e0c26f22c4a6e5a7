/*
 * Base for the Oracle cmdlets, holding the shared Connection hashtable and CommandTimeout
 * parameters and the helpers each derived cmdlet calls from ProcessRecord. The expected order is
 * ValidateLicense first, then CreateDatabaseGateway, then a schema or procedure lookup on that
 * gateway whose result feeds ListColumnValues, ListProcedureValues or ParseFilters. Both value
 * listers check each user-supplied name against that metadata and convert each value to the
 * matching Oracle provider type. Conversion failures are rewrapped so the message names the
 * offending value and column or parameter. Nothing is cached between calls; each helper builds its
 * own converter, factory or parser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management.Common.Licensing.Validator;
using Evmeto.Oracle.Domain;
using Oracle.ManagedDataAccess.Client;
using ParameterInfo = Evmeto.Oracle.Domain.ParameterInfo;

namespace Evmeto.Oracle
{
    /// <summary>
    /// Class OracleCommandBase.
    /// </summary>
    public class OracleCommandBase : PSCmdlet
    {
        /// <summary>
        /// Identifies this module to the entitlement validator in ValidateLicense.
        /// </summary>
        private const string ModuleId = "71C5DD14-BABB-4CA7-8C86-1FBB9315FA9F";
        /// <summary>
        /// Sixty, used both as the CommandTimeout parameter default and as the fallback for the
        /// ConnectTimeout connection entry.
        /// </summary>
        private const int DefaultCommandTimeout = 60;
        /// <summary>
        /// Used when the Connection hashtable's Port entry yields null after conversion.
        /// </summary>
        private const int DefaultOraclePort = 1521;

        /// <summary>
        /// Gets or sets the connection properties.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public System.Collections.Hashtable? Connection { get; set; }

        /// <summary>
        /// Gets or sets the command timeout.
        /// </summary>
        [Parameter(Mandatory = false)]
        public int CommandTimeout { get; set; } = DefaultCommandTimeout;

        /// <summary>
        /// Check the license. Throws an exception if the license is missing, invalid, or not entitled.
        /// </summary>
        protected void ValidateLicense()
        {
            var valueConverter = new ValueConverter();

            // The key is read from the Connection hashtable's LicenseKey entry, so every cmdlet
            // call must carry it there rather than as a separate parameter.
            var licenseKey = valueConverter.Convert<string>(Connection?["LicenseKey"]);

            // An empty or absent key fails here, before any validator is built.
            if (licenseKey.IsNullOrEmpty())
                throw ExceptionFactory.MissingLicenseException();

            var validator = new EntitlementValidator(licenseKey);
            validator.Validate(ModuleId);
        }

        /// <summary>
        /// Creates the database gateway.
        /// </summary>
        /// <returns></returns>
        protected IDatabaseGateway CreateDatabaseGateway()
        {
            var valueConverter = new ValueConverter();

            // Required entries are checked in the order HostName, ServiceName, UserName, Password,
            // and the first empty one raises an error naming that key, so a table missing both
            // host and password reports only HostName.
            var host = valueConverter.Convert<string>(Connection?["HostName"]);

            if (host.IsNullOrEmpty())
                throw ExceptionFactory.MissingConfigurationFieldException("HostName");
            
            var serviceName = valueConverter.Convert<string>(Connection?["ServiceName"]);

            if (serviceName.IsNullOrEmpty())
                throw ExceptionFactory.MissingConfigurationFieldException("ServiceName");
            
            // The Connection key is UserName even though the factory property it fills is UserId.
            var userId = valueConverter.Convert<string>(Connection?["UserName"]);

            if (userId.IsNullOrEmpty())
                throw ExceptionFactory.MissingConfigurationFieldException("UserName");
            
            var password = valueConverter.Convert<string>(Connection?["Password"]);

            if (password.IsNullOrEmpty())
                throw ExceptionFactory.MissingConfigurationFieldException("Password");

            // ConnectTimeout and Port are optional: a Connection with no Port entry connects on
            // 1521, and one without ConnectTimeout uses 60.
            var gatewayFactory = new ConnectionFactory(OracleClientFactory.Instance)
            {
                Host = host,
                ServiceName = serviceName,
                UserId = userId,
                Password = password,
                ConnectTimeout = valueConverter.Convert<int?>(Connection?["ConnectTimeout"]) ?? DefaultCommandTimeout,
                Port = valueConverter.Convert<int?>(Connection?["Port"]) ?? DefaultOraclePort
            };

            // The cmdlet's CommandTimeout parameter is copied onto the gateway; each call builds a
            // fresh factory and gateway.
            return new DatabaseGateway(gatewayFactory)
            {
                CommandTimeout = CommandTimeout
            };
        }

        /// <summary>
        /// Lists the values.
        /// </summary>
        /// <param name="procedureInfo">The procedure information</param>
        /// <param name="values">The values.</param>
        /// <returns>IEnumerable&lt;System.Object&gt;.</returns>
        protected IDictionary<string, object?> ListProcedureValues(ProcedureInfo procedureInfo, System.Collections.Hashtable? values)
        {
            var output = new Dictionary<string, object?>();

            // A null Values table, possible because Invoke-OracleProcedure's Values is optional,
            // gives an empty dictionary, so the procedure is invoked with no supplied inputs.
            if (values == null)
                return output;

            foreach (string key in values.Keys)
            {
                // Parameter names match case-insensitively. The declared name is used as the
                // output key, as InvokeProcedure looks each parameter up by it.
                var parameterInfo = procedureInfo.Parameters.FirstOrDefault(x => x.ParameterName.Equals(key, System.StringComparison.OrdinalIgnoreCase));

                // An unknown key aborts the whole call; no partial dictionary is returned.
                if (parameterInfo == null)
                    throw ExceptionFactory.InvalidInputParameterException(procedureInfo.ProcedureName, key);

                var convertedValue = Convert(values[key], parameterInfo);

                // If two keys match the same parameter, for example p_id and P_ID in a
                // case-sensitive Hashtable, the one enumerated last overwrites the other.
                output[parameterInfo.ParameterName] = convertedValue;
            }

            return output;
        }

        /// <summary>
        /// Lists the values.
        /// </summary>
        /// <param name="schemaTable">The schema table.</param>
        /// <param name="values">The values.</param>
        /// <returns>IEnumerable&lt;System.Object&gt;.</returns>
        protected IDictionary<string, object?> ListColumnValues(SchemaTable schemaTable, System.Collections.Hashtable? values)
        {
            var output = new Dictionary<string, object?>();

            // The null-forgiving operator relies on the callers: Insert-OracleRow and
            // Update-OracleRow pass their mandatory, ValidateNotNull Values parameter.
            foreach (string key in values!.Keys)
            {
                // An unknown column name raises an error naming the table and the key.
                if (!schemaTable.Columns.TryGetValue(key, out var columnInfo))
                    throw ExceptionFactory.InvalidColumnException(schemaTable.TableName, key);

                var convertedValue = Convert(values[key], columnInfo);

                // Only a DBNull.Value result counts as null here, so a column's nullability is
                // enforced before the statement reaches the database; nullable columns accept it.
                if (convertedValue == DBNull.Value && !columnInfo.IsNullAllowed)
                    throw ExceptionFactory.NullValueNotAllowedException(columnInfo.ColumnName);

                // Unlike the procedure lister, the caller's key spelling is kept as the output
                // key, not columnInfo.ColumnName.
                output[key] = convertedValue;
            }

            return output;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="columnInfo">The column information.</param>
        /// <returns>IEnumerable&lt;System.Object&gt;.</returns>
        /// <exception cref="InvalidParameterValueException"></exception>
        protected object? Convert(object? value, ColumnInfo columnInfo)
        {
            // Any conversion exception, whatever its type, is replaced by
            // InvalidParameterValueException carrying the raw value, the column name and the inner
            // message; the original exception is not attached as the inner exception.
            try
            {
                return OracleConvert.Convert(value, columnInfo.ProviderType);
            }
            catch (System.Exception exception)
            {
                throw new InvalidParameterValueException($"The value '{value}' is not valid for column '{columnInfo.ColumnName}. {exception.Message}");
            }
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameterInfo">The parameter information.</param>
        /// <returns>IEnumerable&lt;System.Object&gt;.</returns>
        /// <exception cref="InvalidParameterValueException"></exception>
        protected object? Convert(object? value, ParameterInfo parameterInfo)
        {
            // Same rewrapping as the column overload, with the parameter name in the message.
            try
            {
                return OracleConvert.Convert(value, parameterInfo.ProviderType);
            }
            catch (System.Exception exception)
            {
                throw new InvalidParameterValueException($"The value '{value}' is not valid for parameter '{parameterInfo.ParameterName}. {exception.Message}");
            }
        }

        /// <summary>
        /// Parses the filters.
        /// </summary>
        /// <param name="schemaTable">The schema table.</param>
        /// <param name="filters">The filters.</param>
        /// <returns>IEnumerable&lt;FilterDescriptor&gt;.</returns>
        protected IEnumerable<FilterDescriptor> ParseFilters(SchemaTable schemaTable, IEnumerable<PSObject> filters)
        {
            // Filters are interpreted against the same schema table used for the values, so their
            // column names and types come from the table's metadata; a new parser is built on each
            // call.
            var filterDescriptors = new OracleFilterDescriptorParser(schemaTable)
                .ParseFilters(filters);

            return filterDescriptors;
        }
    }
}
