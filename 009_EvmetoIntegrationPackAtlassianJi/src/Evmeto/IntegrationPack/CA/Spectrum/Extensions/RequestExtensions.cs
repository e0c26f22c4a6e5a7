/*
 * Helpers for reading activity inputs: one fetch fails when an input is absent, and one quietly
 * falls back to an empty string.
 */
using System;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Extensions
{
    public static class RequestExtensions
    {
        /// <summary>
        /// Returns the name together with the value so that VerifyNotEmpty, chained after it, can
        /// report which field was blank.
        /// </summary>
        public static KeyValuePair<string, IRuntimeValue> GetInput(this IActivityRequest request, string name)
        {
            if (request.Inputs.Contains(name))
                return new KeyValuePair<string, IRuntimeValue>(name, request.Inputs[name]);

            throw new KeyNotFoundException(string.Format("The input '{0}' was not provided.", name));
        }

        /// <summary>
        /// An input that is absent and one that is blank both give an empty string here, so callers
        /// cannot tell them apart.
        /// </summary>
        public static string GetValue(this IInputCollection inputs, string name)
        {
            if (inputs.Contains(name))
                return inputs[name].AsString();

            return string.Empty;
        }

        /// <summary>
        /// Throws when the value's string form is null or empty, otherwise returns the pair
        /// unchanged for further chaining.
        /// </summary>
        public static KeyValuePair<string, IRuntimeValue> VerifyNotEmpty(this KeyValuePair<string, IRuntimeValue> input)
        {
            if (string.IsNullOrEmpty(input.Value.AsString()))
                throw new ApplicationException(string.Format("You must provide a value for the '{0}' field.", input.Key));

            return input;
        }
    }
}
