/*
 * Runs each command through one per-record sequence: check the license, build a service client
 * from the Connection hashtable, then call the subclass's ProcessFreshserviceRecord. It also turns
 * raw record dictionaries into PSObjects with one note property per field, looking up custom
 * fields in a nested custom_fields dictionary.
 */
using Evmeto.Freshservice.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.Freshservice.Commands
{
    public abstract class FreshserviceCommand : CommandBase
    {
        protected IFreshservice Service { get; set; }

        protected override void ProcessRecord()
        {
            // Order matters: Service is set only after the license passes, and
            // ProcessFreshserviceRecord relies on it. Because this runs for each pipeline input, a
            // new service is built per record.
            ValidateLicense();
            Service = CreateService(Connection);
            ProcessFreshserviceRecord();
        }

        protected abstract void ProcessFreshserviceRecord();

        protected static IFreshservice CreateService(Hashtable connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            var config = CreateServiceConfig(connection);
            var service = new Core.Service.Freshservice(config);

            return service;
        }

        private static FreshserviceConfig CreateServiceConfig(Hashtable connection)
        {
            // A missing key yields null from the Hashtable indexer and fails the check; ServerUrl
            // is checked first, so with both keys absent the error names ServerUrl.
            var serverUrl = connection["ServerUrl"]?.ToString();
            if (serverUrl.IsNullOrEmpty()) throw ExceptionFactory.InvalidConnectionException("ServerUrl");

            var apiKey = connection["ApiKey"]?.ToString();
            if (apiKey.IsNullOrEmpty()) throw ExceptionFactory.InvalidConnectionException("ApiKey");

            var config = new FreshserviceConfig
            {
                ServerUrl = serverUrl,
                ApiKey = apiKey,
            };
            return config;
        }

        protected void WriteObjects(IList<FieldInfo> fields, IEnumerable<Dictionary<string, object>> records)
        {
            foreach (var record in records)
            {
                var pso = ToPsObject(record, fields);
                WriteObject(pso, true);
            }
        }

        protected PSObject ToPsObject(IDictionary<string, object> record, IEnumerable<FieldInfo> fields)
        {
            var pso = new PSObject();

            foreach (var field in fields)
            {
                // Properties are named by Label, not Name, and a field absent from the record
                // still gets a property, holding null.
                var value = GetValue(record, field);
                var noteProp = new PSNoteProperty(field.Label, value);
                pso.Properties.Add(noteProp);
            }

            return pso;
        }

        protected virtual object GetValue(IDictionary<string, object> record, FieldInfo field)
        {
            object output;

            var name = field.Name;
            if (field.IsCustom)
            {
                if (!record.TryGetValue("custom_fields", out var customFields))
                    return null;

                // Only a Dictionary<string, object> is accepted; any other type under
                // custom_fields yields null rather than an error.
                if (!(customFields is Dictionary<string, object> customFieldsDictionary))
                    return null;

                if (!customFieldsDictionary.TryGetValue(name, out output))
                    return null;
            }
            else 
            {
                if (!record.TryGetValue(name, out output))
                    return null;
            }

            // The null returns above bypass OutputMapper, so only values actually found are
            // mapped.
            return OutputMapper.GetOutputValue(field, output);
        }
    }
}
