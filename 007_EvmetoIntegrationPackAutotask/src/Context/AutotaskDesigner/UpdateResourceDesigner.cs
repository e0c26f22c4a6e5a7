/*
 * Lays out an update activity: the id as a string input, then an optional input for each writable
 * non-id field, with the id echoed back as the only output.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationPack.Autotask.Domain;

namespace Evmeto.IntegrationPack.Autotask.Context.AutotaskDesigner
{
    class UpdateResourceDesigner : AutotaskDesigner
    {
        public UpdateResourceDesigner(IDesignContext ctx, Entity entity) : base(ctx, entity)
        {
        }

        /// <summary>
        /// The id input is declared before the loop, and the IsId check keeps it out of the loop,
        /// so it is the only input not marked optional.
        /// </summary>
        protected override void DesignInputs()
        {
            var errors = new List<string>();

            // ID
            Ctx.DesignInput(Entity.IdField.DisplayName).AsString();

            // Add input for each entity field
            foreach (var field in Entity.Fields)
            {
                if (IsReadOnly(field, Entity) || field.IsId)
                {
                    continue;
                }

                DesignInput(field, errors);
            }

            if (errors.Count > 0)
            {
                throw new AutotaskDomainException(string.Join(" ", errors));
            }
        }

        private void DesignInput(IField field, List<string> errors)
        {
            try
            {
                // Every field input here is optional, unlike in create, where required fields stay
                // required. Typing errors are collected and thrown together after the loop.
                var input = Ctx.DesignInput(field.DisplayName).NotRequired();

                if (field.IsPickList)
                {
                    input.WithPicklist(field.PicklistLabels);
                }
                else
                {
                    input.WithType(field.DataType);
                }
            }
            catch (Exception e)
            {
                errors.Add(e.Message);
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
