using System;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Extensions
{
    public static class RequestExtensions
    {
        /// <summary>
        /// Retrieves an input from an ActivityRequest as a generic
        /// KeyValuePair object.
        /// </summary>
        /// <param name="request">Orchestrator Activity Request.</param>
        /// <param name="name">The name of the input.</param>
        /// <returns>The input as a key value pair.</returns>
        public static KeyValuePair<string, IRuntimeValue> GetInput(this IActivityRequest request, string name)
        {
            // A missing input throws instead of returning null, so callers can chain
            // VerifyNotEmpty directly.
            if (request.Inputs.Contains(name))
            {
                return new KeyValuePair<string, IRuntimeValue>(name, request.Inputs[name]);
            }

            throw new KeyNotFoundException(string.Format("The input '{0}' was not provided.", name));
        }

        /// <summary>
        /// Retrieves a value from an IInputCollection as a string.
        /// </summary>
        /// <param name="inputs">Input Collection.</param>
        /// <param name="name">The name of the input.</param>
        /// <returns>String.</returns>
        public static string GetValue(this IInputCollection inputs, string name)
        {
            // A missing input gives string.Empty, so absent and blank inputs look the same to
            // callers.
            if (inputs.Contains(name))
            {
                return inputs[name].AsString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Ensures that the key has a non-empty value.
        /// </summary>
        /// <param name="input">KeyValuePair.</param>
        /// <returns>KeyValuePair.</returns>
        public static KeyValuePair<string, IRuntimeValue> VerifyNotEmpty(
            this KeyValuePair<string, IRuntimeValue> input)
        {
            // Both a null and a "" string value count as empty. Whitespace-only values pass.
            if (string.IsNullOrEmpty(input.Value.AsString()))
            {
                // This throws ApplicationException, not InvalidActivityException, so callers that
                // catch the latter will not catch it.
                throw new ApplicationException(
                    string.Format("You must provide a value for the '{0}' field.", input.Key));
            }

            return input;
        }
    }
}
