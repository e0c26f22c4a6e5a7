/*
 * Builds the parameter-values JSON for a template deployment from a table of caller values and an
 * optional location. Only entries whose keys match a template parameter name are written, each
 * under that name. The location then overwrites every parameter the template marks as a location.
 * If the template declares no parameters, the result is an empty JSON object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using Newtonsoft.Json.Linq;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureTemplateParametersJson
    {
        private readonly AzureTemplate _azureTemplate;

        public AzureTemplateParametersJson(AzureTemplate azureTemplate)
        {
            _azureTemplate = azureTemplate ?? throw new ArgumentNullException(nameof(azureTemplate));
        }

        public string Build(Hashtable paramValues, string location)
        {
            var jsonParams = new JObject();
            AddParams(jsonParams, paramValues);
            AddLocationParams(jsonParams, location);
            return jsonParams.ToString();
        }

        private void AddParams(JContainer jsonParams, IEnumerable paramValues)
        {
            if (!_azureTemplate.Parameters.Any())
            {
                return;
            }

            // Keys are cast to string, so a non-string key throws; keys with no template parameter
            // of the same name (compared case-sensitively) are skipped.
            foreach (DictionaryEntry paramValue in paramValues)
            {
                var paramName = (string) paramValue.Key;
                var value = paramValue.Value;

                var templateParam = _azureTemplate.Parameters.FirstOrDefault(p => p.Name == paramName);
                if (templateParam != null)
                {
                    var paramType = templateParam.Type;
                    AddParam(jsonParams, paramName, paramType, value);
                }
            }
        }

        private void AddLocationParams(JContainer jsonParams, string location)
        {
            if (!_azureTemplate.Parameters.Any())
            {
                return;
            }

            if (location.IsNullOrEmpty())
            {
                return;
            }

            var locationParams = _azureTemplate.Parameters.Where(p => p.IsLocation);

            foreach (var locationParam in locationParams)
            {
                // The existing property is removed first because adding a second property with the
                // same name to a JObject throws; as a result the location wins over any value
                // given in paramValues.
                jsonParams.Children<JProperty>().FirstOrDefault(p => p.Name == locationParam.Name)?.Remove();
                AddParam(jsonParams, locationParam.Name, locationParam.Type, location);
            }
        }

        private static void AddParam(JContainer jsonParams, string name, AzureTemplateDataType type, object value)
        {
            JObject jsonValue = null;

            // String, SecureString, Int and Bool values are wrapped as {"value": v}, so name
            // "vmName" with "web1" gives "vmName": {"value": "web1"}. Any other type expects the
            // value to be a string holding the whole JSON object, which is parsed as is.
            if (type == AzureTemplateDataType.String ||
                type == AzureTemplateDataType.SecureString ||
                type == AzureTemplateDataType.Int ||
                type == AzureTemplateDataType.Bool)
            {
                jsonValue = new JObject {{"value", new JValue(value)}};
            }
            else
            {
                jsonValue = JObject.Parse((string) value);
            }

            jsonParams.Add(new JProperty(name, jsonValue));
        }
    }
}
