/*
 * Shared base for the ServiceNow cmdlets. It reads the mandatory Connection hashtable and checks
 * the license key against an entitlement validator. From the same hashtable it lazily builds a
 * single REST client, which both the table clients and the attachment service reuse. Derived
 * commands call ValidateLicense first and then one of the factory methods. Missing required
 * connection entries raise a RuntimeException that names the field.
 */
using System;
using System.Collections;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.IntegrationModule.Common;
using Evmeto.Management.Common.Licensing;
using Evmeto.Management.Common.Licensing.Validator;
using Evmeto.ServiceNow.Data;
using Evmeto.ServiceNow.Domain;
using Evmeto.ServiceNow.Extensions;

namespace Evmeto.ServiceNow.Commands
{
    public class ServiceNowCommandBase : PSCmdlet
    {
        /// <summary>
        /// Created on first access, so the connection URL and credentials are read only when a
        /// command actually talks to ServiceNow. Every later factory call within the same cmdlet
        /// instance reuses the same client.
        /// </summary>
        private readonly Lazy<IRestClient> _restClient;

        /// <summary>
        /// Value passed to EntitlementValidator.Validate when checking the license key.
        /// </summary>
        public const string ModuleId = "CD3D462D-FD0E-486D-8D2E-E21C6A314D95";

        /// <summary>
        /// One converter shared by all instances; it turns raw hashtable entries into strings.
        /// </summary>
        private static readonly ValueConverter DefaultConverter = new ValueConverter();

        public ServiceNowCommandBase()
        {
            _restClient = new Lazy<IRestClient>(CreateRestClient);
        }

        /// <summary>
        /// Keys are the connection constants in Names, for example "ServiceNowUrl", "LicenseKey"
        /// and "DateFormat".
        /// </summary>
        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNull]
        public Hashtable Connection { get; set; }

        public IRestClient RestClient => _restClient.Value;

        protected void ValidateLicense()
        {
            // A missing key converts to null or empty and is rejected before the validator runs.
            var licenseKey = DefaultConverter.Convert<string>(Connection[Names.LicenseKey]);
            if (licenseKey.IsNullOrEmpty())
                throw InvalidConnectionException(Names.LicenseKey);

            new EntitlementValidator(licenseKey).Validate(ModuleId);
        }

        public IAttachmentService GetAttachmentService()
        {
            return new AttachmentService(RestClient);
        }

        /// <summary>
        /// A missing or empty entry stops client creation with an error naming the key.
        /// </summary>
        private string GetMandatoryConnectionField(string fieldName)
        {
            var url = DefaultConverter.Convert<string>(Connection[fieldName]);
            if (string.IsNullOrEmpty(url))
                throw InvalidConnectionException(fieldName);

            return url;
        }

        private string GetOptionalConnectionField(string fieldName)
        {
            return DefaultConverter.Convert<string>(Connection[fieldName]);
        }

        /// <summary>
        /// The table name is normalised through ServiceNowUtils.ParseTableName. Each call returns a
        /// new table client, but all of them share the lazily built REST client.
        /// </summary>
        protected IServiceNowTableClient GetServiceNowTableClient(string name)
        {
            return new ServiceNowTableClient(ServiceNowUtils.ParseTableName(name), _restClient.Value);
        }

        /// <summary>
        /// Copies each attachment property field by field into the module's own
        /// ServiceNowAttachment shape.
        /// </summary>
        protected ServiceNowAttachment ToServiceNowAttachment(Attachment attachment)
        {
            return new ServiceNowAttachment
            {
                Compressed = attachment.Compressed,
                CompressedSize = attachment.CompressedSize,
                ContentType = attachment.ContentType,
                CreatedBy = attachment.CreatedBy,
                CreatedOn = attachment.CreatedOn,
                FileName = attachment.FileName,
                Size = attachment.Size,
                SysId = attachment.SysId,
                TableName = attachment.TableName,
                RecordSysId = attachment.RecordSysId,
                UpdatedBy = attachment.UpdatedBy,
                UpdatedOn = attachment.UpdatedOn
            };
        }

        /// <summary>
        /// Only ServiceNowUrl is required here; the username, password and OAuth fields may be
        /// absent, and config.Validate decides which combinations are acceptable.
        /// </summary>
        private IRestClient CreateRestClient()
        {
            var serviceNowUrl = GetMandatoryConnectionField(Names.ServiceNowUrl);
            var userName = GetOptionalConnectionField(Names.UserName);
            var password = GetOptionalConnectionField(Names.Password);
            var authorizationUrl = GetOptionalConnectionField(Names.AuthorizationUrl);
            var clientId = GetOptionalConnectionField(Names.ClientId);
            var clientSecret = GetOptionalConnectionField(Names.ClientSecret);
            var refreshToken = GetOptionalConnectionField(Names.RefreshToken);
            var dateFormat = GetOptionalConnectionField(Names.UserDateFormat);
            // Without DateFormat or TimeFormat in the connection, dates use the "yyyy-MM-dd" and
            // times the "HH:mm:ss" patterns.
            if (string.IsNullOrEmpty(dateFormat))
            {
                dateFormat = "yyyy-MM-dd";
            }

            var timeFormat = GetOptionalConnectionField(Names.UserTimeFormat);
            if (string.IsNullOrEmpty(timeFormat))
            {
                timeFormat = "HH:mm:ss";
            }

            var config = new ServiceNowConfig
            {
                ServiceNowUrl = serviceNowUrl,
                UserName = userName,
                Password = password,
                AuthorizationUrl = authorizationUrl,
                ClientId = clientId,
                ClientSecret = clientSecret,
                RefreshToken = refreshToken,
                UserDateFormat = dateFormat,
                UserTimeFormat = timeFormat
            };

            // Runs before the client is constructed, so an incomplete configuration fails at first
            // use of RestClient.
            config.Validate();

            return new RestClient(config);
        }

        /// <summary>
        /// Returns rather than throws, so callers write "throw InvalidConnectionException(...)" and
        /// the compiler sees the branch end.
        /// </summary>
        private static Exception InvalidConnectionException(string property)
        {
            return new RuntimeException("You must provide a value for the '" + property + "' connection field.");
        }
    }
}
