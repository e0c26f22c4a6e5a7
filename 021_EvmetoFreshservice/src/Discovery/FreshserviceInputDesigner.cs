/*
 * Turns one FieldInfo into a dynamic activity parameter. The name, display label and data type
 * come straight from the field, and the mandatory flag, option list and description are added only
 * when the field supplies them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class FreshserviceInputDesigner
    {
        private readonly IDesignContext _context;

        public FreshserviceInputDesigner(IDesignContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>
        /// Returns the builder, so callers can chain further settings onto the same parameter.
        /// </summary>
        public IActivityParameterBuilder DesignInput(FieldInfo field, bool forCreate)
        {
            var builder = _context.AddParameter(field.Name)
                                  .WithDisplayName(field.Label)
                                  .WithDataType(field.Type)
                                  .IsDynamic(true);

            // A required field becomes mandatory only when designing a create; with forCreate
            // false it stays optional.
            if (forCreate && field.Required)
            {
                builder.IsMandatory(true);
            }

            // A null Choices leaves the input free-form, while an empty but non-null list still
            // sets an empty option list.
            if (field.Choices != null)
            {
                builder.WithOptions(BrowserList(field));
            }

            if (field.Description.IsNotNullOrEmpty())
            {
                builder.WithDescription(field.Description);
            }

            return builder;
        }

        /// <summary>
        /// Sorts the option names with the default string comparer, so choices "Open", "Closed",
        /// "Pending" are offered as "Closed", "Open", "Pending".
        /// </summary>
        private static IEnumerable<string> BrowserList(FieldInfo field)
        {
            var options = field.Choices.Select(choice => choice.Name).ToList();
            options.Sort();
            return options;
        }
    }
}
