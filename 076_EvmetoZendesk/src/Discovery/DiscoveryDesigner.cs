/*
 * Base for the per-activity designers. A subclass implements DesignActivity and calls these
 * helpers to turn attribute-described system fields and the account's custom ticket fields into
 * dynamic parameters on the design context. Custom fields get ids of the form custom_field_{id},
 * which the runtime mapper parses back into a numeric field id. Their type name is mapped to a
 * .NET type here.
 */
namespace Evmeto.Zendesk.Discovery
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IntegrationModule.Discovery;
    using Evmeto.Zendesk.Domain;
    using Library.Attributes;
    using Library.Domain;

    public abstract class DiscoveryDesigner : DiscoveryBase
    {
        public abstract void DesignActivity(IDesignContext context);

        protected DiscoveryDesigner(IZendeskClient zendeskClient) : base(zendeskClient)
        {
        }

        /// <summary>
        /// The caller decides for each input whether it is mandatory, so one list of inputs can
        /// serve activities with different requirements. Value lists are attached afterwards
        /// through the overridable DesignInputValues hook.
        /// </summary>
        protected void DesignSystemFields(IDesignContext context, IEnumerable<InputAttribute> inputs, Func<InputAttribute, bool> isMandatory)
        {
            foreach (var input in inputs)
            {
                var parameterBuilder = context
                    .AddParameter(input.Id)
                    .WithDisplayName(input.Name)
                    .WithDataType(input.Type)
                    .IsMandatory(isMandatory(input))
                    .IsDynamic(true);

                DesignInputValues(input, parameterBuilder);
            }
        }

        protected virtual void DesignInputValues(InputAttribute input, IActivityParameterBuilder parameter)
        {
            if (input.Values != null)
            {
                parameter.WithValues(input.Values);
            }
        }

        protected void DesignCustomFields(IDesignContext context)
        {
            foreach (var customField in GetTicketCustomFields())
            {
                var parameterBuilder = context
                    .AddParameter(FormatCustomFieldId(customField.Id))
                    .WithDisplayName(customField.Title)
                    .WithDataType(GetCustomFieldType(customField.Type))
                    .IsDynamic(true);

                // A field whose option list is null or empty gets no value list, so any value can
                // be entered.
                if (customField.CustomFieldOptions?.Any() == true)
                {
                    parameterBuilder.WithValues(customField.CustomFieldOptions.Select(field => field.Value));
                }
            }
        }

        protected internal static string FormatCustomFieldId(long id)
        {
            // For example, field id 360 becomes custom_field_360.
            return $"custom_field_{id}";
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and any unlisted type name throws, which aborts
        /// the whole design. Multiselect maps to string here; the runtime mapper turns a single
        /// string into a one-element array.
        /// </summary>
        public Type GetCustomFieldType(string typeName)
        {
            switch (typeName)
            {
                case "text":
                case "textarea":
                case "regexp":
                case "tagger":
                case "partialcreditcard":
                case "multiselect":
                    return typeof(string);
                case "integer":
                    return typeof(long);
                case "decimal":
                    return typeof(decimal);
                case "date":
                    return typeof(DateTime);
                case "checkbox":
                    return typeof(bool);
                default:
                    throw ExceptionFactory.CustomFieldTypeNotSupported(typeName);
            }
        }
    }
}
