/*
 * Turns one FieldInfo into an activity output named and typed after the field. The field's label
 * becomes the display name, and its description is added only when it is neither null nor empty.
 */
using System;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class FreshserviceOutputDesigner
    {
        private readonly IDesignContext _context;

        public FreshserviceOutputDesigner(IDesignContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public IActivityOutputBuilder DesignOutput(FieldInfo field)
        {
            var builder = _context.AddOutput(field.Name)
                                  .WithDisplayName(field.Label)
                                  .WithDataType(field.Type);

            if (field.Description.IsNotNullOrEmpty())
            {
                builder.WithDescription(field.Description);
            }

            // Returns the builder, so the caller can keep configuring the output.
            return builder;
        }
    }
}
