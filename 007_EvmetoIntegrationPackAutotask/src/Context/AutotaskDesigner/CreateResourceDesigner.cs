/*
 * Lays out a create activity: one typed input for each writable, non-id field, the new record's id
 * as the only output, and no filters.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationPack.Autotask.Domain;

namespace Evmeto.IntegrationPack.Autotask.Context.AutotaskDesigner
{
    class CreateResourceDesigner : AutotaskDesigner
    {
        public CreateResourceDesigner(IDesignContext ctx, Entity entity) : base(ctx, entity)
        {
        }

        protected override void DesignInputs()
        {
            var errors = new List<string>();
            foreach (var field in Entity.Fields)
            {
                // Id fields and read-only fields are skipped; IsReadOnly lets companyID on
                // ConfigurationItem through.
                if (IsReadOnly(field, Entity) || field.IsId)
                {
                    continue;
                }

                DesignInput(field, errors);
            }

            // Errors from all fields are gathered first and then thrown together, joined by
            // spaces, so one design attempt reports every unsupported field.
            if (errors.Count > 0)
            {
                throw new AutotaskDomainException(string.Join(" ", errors));
            }
        }

        private void DesignInput(IField field, List<string> errors)
        {
            try
            {
                var input = Ctx.DesignInput(field.DisplayName);

                if (field.IsPickList)
                {
                    input.WithPicklist(field.PicklistLabels);
                }
                else
                {
                    input.WithType(field.DataType);
                }

                // Required fields keep the default required setting; optional fields go through
                // the NotRequired hook.
                if (!field.IsRequired)
                {
                    NotRequired(input, field, Entity);
                }
            }
            catch (Exception e)
            {
                errors.Add(e.Message);
            }
        }
        
        protected override void NotRequired(IInputDesigner input, IField field, Entity entity)
        {
            // queueID on Ticket is not marked optional but gets a default value, so a ticket can
            // be created without the runbook naming a queue.
            if (entity.Name == "Ticket" && field.Name == "queueID")
            {
                // Default queue to administration.
                input.WithDefaultValue("Administration"); // Default can't include spaces.
            }
            else
            {
                input.NotRequired();
            }
        }
        protected override void DesignOutputs()
        {
            Ctx.DesignOutput(Entity.IdField.DisplayName);
        }

        protected override void DesignFilters()
        {
        }
    }
}
