/*
 * Base for the module's cmdlets: it turns the Connection hashtable into a ready domain service and
 * hands it to the derived command. For each processed record it validates the license key and
 * reads the mandatory connection fields. It then builds the service desk configuration with any
 * additional fields and wires a data map and mapper factory into a DomainService. Derived classes
 * implement only ExecuteCommand and share the parameter set name constants declared here.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Core;
using Evmeto.ServiceDeskPlus.Discovery.Core;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;
using Evmeto.Management.Common.Licensing.Validator;
using Newtonsoft.Json;

using static Evmeto.ServiceDeskPlus.Helpers.MoreStringExtensions;

namespace Evmeto.ServiceDeskPlus.Commands
{
    public abstract class ServiceDeskPlusCommand : PSCmdlet
    {
        //NOTE: License Server Module ID, for generic license
        public const string ModuleId = "9CD4BA6A-E796-4163-A8C3-D3CA133EA4CD";
        
        /// <summary>
        /// Position 0 is reserved for Connection, which is why derived commands place their
        /// positional InputObject at _mandatoryPosition, which is 1.
        /// </summary>
        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNull]
        public Hashtable Connection { get; set; }

        #region Overrides of PSCmdlet

        /// <inheritdoc />
        protected override void ProcessRecord()
        {
            // ProcessRecord runs once per pipeline record, so the license check and the service
            // construction repeat for each piped item. The license is checked before any
            // connection or service work is done.
            ValidateLicense();
            var domainService = CreateServiceDeskService();
            ExecuteCommand(domainService);
        }

        #endregion

        private protected abstract void ExecuteCommand(IDomainService domainService);

        private IDomainService CreateServiceDeskService()
        {
            var domainUrl = GetMandatoryConnectionField("DomainUrl");
            var authenticator = CreateAuthenticator();

            var serviceDeskInfo = new ConfigurationBuilder(domainUrl, authenticator)
            {
                IncludeReferences = false
            }.Build();

            var additionalFieldInfo = GetAdditionalFields();
            // Additional fields are added before the data map is built from serviceDeskInfo, so
            // the map includes them.
            serviceDeskInfo.AddAdditionalFields(additionalFieldInfo);

            var dataMap = new ResourceDataMap(serviceDeskInfo);
            // The same authenticator instance is shared by the configuration builder and the
            // mapper factory.
            var mapperFactory = new ResourceMapperFactory(domainUrl, authenticator, dataMap);
            return new DomainService(dataMap, mapperFactory);
        }

        private IAuthenticator CreateAuthenticator()
        {
            return new CloudAuthenticator(
                new ServiceDeskPlusCloudOptions
                {
                    AuthorizationUrl = GetMandatoryConnectionField("AccountServerUrl"),
                    ClientId         = GetMandatoryConnectionField("ClientId"),
                    ClientSecret     = GetMandatoryConnectionField("ClientSecret"),
                    RefreshToken     = GetMandatoryConnectionField("RefreshToken"),
                    Scope            = "SDPOnDemand.requests.ALL,SDPOnDemand.assets.ALL,SDPOnDemand.setup.ALL,SDPOnDemand.general.ALL,SDPOnDemand.projects.ALL,SDPOnDemand.Users.ALL",
                    RedirectUri      = "https://www.zoho.com",
                });
        }

        /// <summary>
        /// A missing key yields null from the Hashtable indexer, and an empty value is rejected as
        /// well. For example, DomainUrl set to an empty string throws the missing-field exception
        /// naming DomainUrl.
        /// </summary>
        private string GetMandatoryConnectionField(string fieldName)
        {
            var result = Connection[fieldName]?.ConvertToString();
            return result.ThrowIfNullOrEmpty(() => ExceptionFactory.MissingConnectionFieldException(fieldName));
        }

        private string GetConnectionField(string fieldName)
        {
            var result = Connection[fieldName];
            return result?.ConvertToString();
        }

        private AdditionalFieldInfo GetAdditionalFields()
        {
            try
            {
                var fieldValue = Connection["AdditionalFields"]?.ConvertToString();

                // An absent or empty AdditionalFields value gives an empty AdditionalFieldInfo.
                // Otherwise the value is parsed as JSON, and any JsonException is rethrown through
                // the exception factory.
                return fieldValue.IsNullOrEmpty()
                    ? new AdditionalFieldInfo()
                    : JsonConvert.DeserializeObject<AdditionalFieldInfo>(fieldValue);
            }
            catch (JsonException ex)
            {
                throw ExceptionFactory.DeserializeAdditionalFieldsException(ex);
            }
        }

        private void ValidateLicense()
        {
            var validator = new EntitlementValidator(GetMandatoryConnectionField("LicenseKey"));
            validator.Validate(ModuleId);
        }

        #region Constants

        protected const string _parameterSetNameInputObject = "InputObject";
        protected const string _parameterSetNameRequestId   = "RequestId";
        protected const string _parameterSetNameTaskId      = "TaskId";
        protected const string _parameterSetNameNoteId      = "NoteId";
        protected const int    _mandatoryPosition           = 1;

        #endregion
    }
}
