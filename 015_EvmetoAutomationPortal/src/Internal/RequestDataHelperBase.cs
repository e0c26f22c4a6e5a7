/*
 * Base class for helpers that work with a single automation offering's request data: it holds the
 * offering and gives subclasses its fields, its id, value conversion and a builder for
 * invalid-value errors.
 */
using System;
using System.Collections.Generic;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Internal
{
    public class RequestDataHelperBase
    {
        public RequestDataHelperBase(AutomationOffering offering)
        {
            // The offering is required; passing null throws here, so Fields and OfferingId can
            // read it without checks.
            _offering = Ensure.Any.IsNotNull(offering, nameof(offering));
        }

        protected IEnumerable<AutomationField> Fields
        {
            get { return _offering.Fields; }
        }

        protected int OfferingId
        {
            get { return _offering.Id; }
        }

        protected static TResult ConvertTo<TResult>(object value)
        {
            // All instances share one static converter, so conversions are the same across
            // helpers.
            return ValueConverter.Convert<TResult>(value);
        }

        /// <summary>
        /// Builds the exception without throwing it, so callers write throw
        /// InvalidDataValueException(...); only the cause's message is appended, not the cause
        /// itself as an inner exception.
        /// </summary>
        protected static Exception InvalidDataValueException(string fieldName, object value, Exception cause = null)
        {
            return new DiscoveryException($"The value {value} is not a valid input for the {fieldName} field. {cause?.Message}");
        }

        private static readonly RequestDataValueConverter ValueConverter = new RequestDataValueConverter();
        private readonly AutomationOffering _offering;
    }
}
