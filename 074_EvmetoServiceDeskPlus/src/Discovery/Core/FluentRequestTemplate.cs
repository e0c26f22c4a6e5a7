using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Model;
using System.Collections.Generic;

namespace Evmeto.ServiceDeskPlus.Discovery.Core
{
    /// <summary>
    /// Fluent wrapper that edits one RequestTemplate in place. Every method returns this, so calls
    /// can be chained.
    /// </summary>
    internal class FluentRequestTemplate
    {
        readonly RequestTemplate _requestTemplate;

        public FluentRequestTemplate(FluentServiceDeskInfo parent, RequestTemplate requestTemplate)
        {
            _ = parent;
            _requestTemplate = requestTemplate;
        }

        public FluentServiceDeskInfo _ { get; }

        public FluentRequestTemplate IsDefault(bool value = true)
        {
            _requestTemplate.IsDefault = value;
            return this;
        }

        /// <summary>
        /// Converts back to the outer builder, so a chain can end in an assignment to
        /// ServiceDeskInfo.
        /// </summary>
        public static implicit operator ServiceDeskInfo(FluentRequestTemplate source) => source._;
        public static implicit operator RequestTemplate(FluentRequestTemplate source) => source._requestTemplate;

        /// <summary>
        /// Some request template's mandatory fields production list is incomplete (Eg, new OnHoldSchedulerInfo()).
        /// This method is a means to provide additional mandatory fields.
        /// </summary>
        public FluentRequestTemplate WithMandatoryFields(params string[] values)
        {
            // Values are appended, not deduplicated, so calling this twice with the same name adds
            // it twice.
            _requestTemplate.MandatoryFields.AddRange(values);
            return this;
        }

        /// <summary>
        /// Some request template's input fields production list is incomplete (Eg, new OnHoldSchedulerInfo()).
        /// This method is a means to provide additional input fields.
        /// </summary>
        public FluentRequestTemplate WithOptionalFields(params string[] values)
        {
            // Appends like WithMandatoryFields. A name can end up in both lists.
            _requestTemplate.OptionalFields.AddRange(values);
            return this;
        }
    }
}
