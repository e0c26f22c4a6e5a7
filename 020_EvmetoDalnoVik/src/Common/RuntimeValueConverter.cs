/*
 * Converts between PowerShell values and the service's record values. Inputs are unwrapped from
 * PSObject and mapped using the input definition that matches their name. Records become PSObjects
 * in one of two ways: every key becomes a property, or only the keys selected by the output
 * definitions do.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.DalnoVik.Commands;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;

namespace Evmeto.DalnoVik.Common
{
    public static class RuntimeValueConverter
    {
        public static object ToRuntimeInput(
            string name,
            object value,
            DalnoVikInputValueMapperIm evMapper,
            IList<InputInfo> inputs)
        {
            var valueObject = value as PSObject;
            // Unwrapping lets the mapper see the underlying DateTime, string or other value rather
            // than the PSObject wrapper around it.
            var baseObject = valueObject != null ? valueObject.BaseObject : value;
            return GetInputValue(name, baseObject, evMapper, inputs);
        }
     
        static object GetInputValue(string name, object value, DalnoVikInputValueMapperIm evMapper, IList<InputInfo> inputs)
        {
            var inputInfo = GetInputInfo(name, inputs);
            return evMapper.ToDalnoVikValue(inputInfo, value);
        }

        static InputInfo GetInputInfo(string name, IList<InputInfo> inputs)
        {
            var inputInfo = inputs.FirstOrDefault(i => i.Name == name);
            if (inputInfo == null)
            {
                // Name matching uses ==, so it is exact and case-sensitive.
                throw ExceptionFactory.InvalidInput(name);
            }

            return inputInfo;
        }

        public static PSObject ToPsObject(IDictionary<string, object> record)
        {
            var psObject = new PSObject();
            foreach (var r in record)
            {
                var noteProperty = new PSNoteProperty(r.Key, r.Value);
                psObject.Properties.Add(noteProperty);
            }

            return psObject;
        }
        
        public static PSObject ToPsObject(IDictionary<string, object> record, IList<OutputInfo> outputs)
        {
            var psObject = new PSObject();
            foreach (var output in outputs)
            {
                // A prefixed output is looked up by its prefix and any other output by its name.
                // For example, an output with prefix P reads record["P"], and the property is
                // named by the output's Label.
                var key = output.HasPrefix ? output.Prefix : output.Name;
                if (!record.TryGetValue(key, out var value))
                {
                    // Outputs missing from the record are skipped, so the object has properties
                    // only for keys that are present, in output-list order.
                    continue;
                }

                var propertyValue = DalnoVikOutputValueMapper.FromDalnoVik(value, output);
                var noteProperty = new PSNoteProperty(output.Label, propertyValue);
                psObject.Properties.Add(noteProperty);
            }

            return psObject;
        }
    }
}
