/*
 * Helpers that read activity inputs by name. GetInput requires the input to be present and throws
 * KeyNotFoundException if it is not. The GetValue overloads go from request, to inputs, to field
 * label, to name, and return the string value, or an empty string when the input is absent.
 * VerifyNotEmpty is meant to be chained after GetInput, as request.GetInput("x").VerifyNotEmpty(),
 * and returns its argument unchanged when a value is present.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Extensions
{
    public static class RequestExtensions
    {
        public static KeyValuePair<string, IRuntimeValue> GetInput(this IActivityRequest request, string name)
        {
            if (request.Inputs.Contains(name))
            {
                return new KeyValuePair<string, IRuntimeValue>(name, request.Inputs[name]);
            }

            throw new KeyNotFoundException(String.Format("The input '{0}' was not provided.", name));
        }

        public static string GetValue(this IActivityRequest request, FieldInfo field)
        {
            return request.Inputs.GetValue(field);
        }

        public static string GetValue(this IInputCollection inputs, FieldInfo field)
        {
            // A field is looked up by its Label, the same name DesignContext gives the input when
            // it builds it.
            return inputs.GetValue(field.Label);
        }

        public static string GetValue(this IInputCollection inputs, string name)
        {
            if (inputs.Contains(name))
            {
                return inputs[name].AsString();
            }

            return String.Empty;
        }
        
        public static KeyValuePair<string, IRuntimeValue> VerifyNotEmpty(this KeyValuePair<string, IRuntimeValue> input)
        {
            if (String.IsNullOrEmpty(input.Value.AsString()))
            {
                // Both a null and an empty string are rejected; the message names the input's key.
                throw new ApplicationException(String.Format("You must provide a value for the '{0}' field.", input.Key));
            }

            return input;
        }
    }
}
