/*
 * Implements New-SolarWindsRecord, which creates one record from a Hashtable of values and writes
 * the long that CreateRecord returns. Values are mapped through SolarWindsInputMapper using the
 * type's custom fields and the module config. The FromCatalog set also requires a ServiceRequest
 * type, looks up the named catalog and lets ServiceRequestInputMapper turn RequestVariable_ keys
 * into catalog variable values. That mapper reuses the command's SolarWindsInputMapper, so catalog
 * values get the same final input conversion as ordinary fields.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    [Cmdlet(VerbsCommon.New, "SolarWindsRecord", DefaultParameterSetName = "Default")]
    [OutputType(typeof(long))]
    public class NewRecordCommand : SolarWindsCommand
    {
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [Parameter(ParameterSetName = "FromCatalog", Mandatory = true)]
        public string RecordType { get; set; }

        [Parameter(ParameterSetName = "FromCatalog", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string CatalogName { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [Parameter(ParameterSetName = "FromCatalog", Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            ISolarWindsService service = new SolarWindsService(GetServiceConfig());
            ModuleConfig moduleConfig = ModuleConfig.Create(service);
            ObjectDef objectDef = moduleConfig.GetObjectDef(RecordType);
            IList<CustomField> customFields = service.GetCustomFields(objectDef.RecordType);
            SolarWindsInputMapper inputMapper = new SolarWindsInputMapper(RecordType, customFields, moduleConfig);
            IDictionary<string, object> mappedValues = inputMapper.Convert(Values);
            long recordId;

            if (ParameterSetName == "FromCatalog")
            {
                if (objectDef.RecordType != "ServiceRequest")
                {
                    throw ExceptionFactory.InvalidCatalogRecordType(RecordType);
                }

                IDictionary<string, object> catalog = service.GetServiceRequestCatalog(CatalogName);
                // This unboxing cast needs the catalog's id entry to be a boxed long; any other
                // numeric type throws InvalidCastException.
                long requestNumber = (long)catalog["id"];
                var requestInputMapper = new ServiceRequestInputMapper(catalog, inputMapper);
                IList<VariableValue> requestValues = requestInputMapper.GetRequestValues(Values);
                // GetRequestValues returns an entry for every catalog variable whenever the
                // catalog has any, so this list is empty only for a catalog without variables.
                if (requestValues.Any())
                {
                    mappedValues.Add("request_variables_attributes", requestValues);
                }

                recordId = service.CreateRecord(objectDef.RecordType, mappedValues, requestNumber);
                WriteObject(recordId);
                return;
            }

            recordId = service.CreateRecord(objectDef.RecordType, mappedValues);
            WriteObject(recordId);
        }
    }

    /// <summary>
    /// Builds the request variable list for one catalog: every catalog variable is listed, and only
    /// those named by a RequestVariable_ key in the user's values get a converted value.
    /// </summary>
    public class ServiceRequestInputMapper
    {
        private readonly SolarWindsValueConverter _valueConverter;
        private readonly IList<VariableInfo> _catalogVariables;
        private readonly SolarWindsInputMapper _inputMapper;

        public ServiceRequestInputMapper(IDictionary<string, object> catalog, SolarWindsInputMapper inputMapper)
        {
            if (catalog == null)
            {
                throw new System.ArgumentNullException(nameof(catalog));
            }

            // Catalog variable definitions are read from the catalog's variables entry once, at
            // construction.
            _catalogVariables = VariableInfo.Convert(catalog["variables"]);
            _valueConverter = new SolarWindsValueConverter();
            _inputMapper = inputMapper;
        }

        public IList<VariableValue> GetRequestValues(Hashtable values)
        {
            var returnValue = new List<VariableValue>();

            if (!_catalogVariables.Any())
            {
                return returnValue;
            }

            // Seeds one VariableValue per catalog variable from its kind, uuid and name, so the
            // result length always equals the number of catalog variables, whatever the user
            // supplied.
            returnValue.AddRange(_catalogVariables.Select(v => VariableValue.Create(v.Kind, v.Uuid, v.Name)));

            foreach (DictionaryEntry value in values)
            {
                string uuid = GetVariableUuid(value.Key);
                if (uuid.IsNullOrEmpty())
                {
                    // Key isn't a request variable name
                    continue;
                }

                VariableInfo variableInfo = GetVariableInfo(uuid);
                if (variableInfo == null)
                {
                    // Key doesn't match a variable in this catalog
                    continue;
                }

                // A variable whose type VariableInfo cannot resolve is skipped, and its seeded
                // entry stays untouched.
                Type variableType = VariableInfo.GetVariableType(variableInfo);
                if (variableType == null)
                {
                    continue;
                }

                VariableValue catalogVariable = returnValue
                    .FirstOrDefault(v => v.uuid == uuid);

                if (catalogVariable == null)
                {
                    continue;
                }

                // The value is first converted to the variable's .NET type, then adjusted for
                // options, then passed through the shared input mapper. If two keys name the same
                // uuid, SetValue is called for each in Hashtable enumeration order, which is
                // unspecified.
                object convertedValue = _valueConverter.Convert(value.Value, variableType);
                object inputValue = GetInputValue(convertedValue, variableInfo);
                catalogVariable.SetValue(inputValue);
            }

            return returnValue;
        }

        /// <summary>
        /// A null converted value returns null at once, before any option lookup or input mapping.
        /// </summary>
        private object GetInputValue(object value, VariableInfo variableInfo)
        {
            if (value == null)
            {
                return null;
            }

            if (variableInfo == null)
            {
                throw new System.ArgumentNullException(nameof(variableInfo));
            }

            object inputValue = value;

            if (variableInfo.Options.Any())
            {
                // Select-type variables appear to require the uuid of the option, rather than the name.
                OptionInfo option = variableInfo.Options.FirstOrDefault(opt => opt.Name.Equals(value));
                // Option names are compared with object.Equals, so only a converted value that is
                // a string equal to the option name is replaced by JSON text of the form
                // {"uuid":"..."}; other values pass through unchanged.
                if (option != null && option.Uuid.IsNotNullOrEmpty())
                {
                    inputValue = $"{{\"uuid\":\"{option.Uuid}\"}}";
                }
            }

            return _inputMapper.GetInputValue(inputValue);
        }

        /// <summary>
        /// Returns the text after the first RequestVariable_ in the key, because the match is not
        /// anchored. For a key RequestVariable_abc the result is abc; a key with nothing after the
        /// prefix gives an empty string, which the caller skips.
        /// </summary>
        private static string GetVariableUuid(object id)
        {
            if (id == null)
            {
                return null;
            }

            string strId = id.ToString();
            if (strId.IsNullOrEmpty())
            {
                return null;
            }

            // Request variable keys look like "RequestVariable_1cbb2aeedb2520100e4167d515961922".
            var result = System.Text.RegularExpressions.Regex.Matches(strId, "RequestVariable_(.*)");

            if (result.Count <= 0)
            {
                return null;
            }

            return result[0].Groups[1].Value;
        }

        private VariableInfo GetVariableInfo(object uuid)
        {
            return _catalogVariables.FirstOrDefault(v => v.Uuid.Equals(uuid));
        }
    }
}
