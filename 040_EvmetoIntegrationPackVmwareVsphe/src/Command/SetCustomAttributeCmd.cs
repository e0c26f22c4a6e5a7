using System;

using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Set Custom Attribute' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class SetCustomAttributeCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM or Host (MOR)").AsString();
            ctx.DesignInput("Attribute Name").AsString();
            ctx.DesignInput("Attribute Value").AsString();
            // Defaults to true, so by default a missing attribute makes the activity fail instead
            // of creating the field.
            ctx.DesignInput("Don't Create Attribute").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Is Global Attribute").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM or Host (MOR)", ctx);
            this.ValidateRequiredInput("Attribute Name", ctx);
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // The reference is parsed once up front; its Type is reused below to scope non-global
            // attributes.
            var objRef = MoRef.FromStr(ctx["VM or Host (MOR)"].AsString());

            var attrName = ctx["Attribute Name"].AsString();

            // Custom attribute value can be null
            var attrValue = ctx.ContainsInput("Attribute Value")
                                ? ctx["Attribute Value"].AsString()
                                : null;

            // If the global flag is set, don't pass the objType
            var objType = (ctx.ContainsInput("Is Global Attribute") && ctx["Is Global Attribute"].AsBoolean())
                            ? null
                            : objRef.Type;

            // The key is looked up or created before the value is written, because SetCustomField
            // addresses the field by key, not by name.
            var fieldKey = GetFieldKey(attrName, objType, ctx);

            SetField(fieldKey, attrValue, objRef, ctx);

            return NullPublisher;
        }

        /// <summary>
        /// Returns the field key for the attribute
        /// </summary>
        private static int GetFieldKey(string attrName, string objType, IExecuteContext ctx)
        {
            var fieldKey = ctx.Service.CustomFieldsService.FindCustomField(attrName, objType);

            if (!fieldKey.HasValue)
            {
                // An absent input counts as false here, so the field is created unless the flag is
                // present and true.
                var dontCreate = ctx.ContainsInput("Don't Create Attribute")
                                    && ctx["Don't Create Attribute"].AsBoolean();

                if (dontCreate)
                {
                    // Thrown before AddCustomField, so no field is created when creation is
                    // disallowed.
                    throw ExceptionFactory.InvalidCustomAttribute(attrName, objType);
                }

                fieldKey = ctx.Service.CustomFieldsService.AddCustomField(attrName, objType);
            }

            return fieldKey.Value;
        }

        private static void SetField(int fieldKey, string attrValue, MoRef objRef, IExecuteContext ctx)
        {
            ctx.Service.CustomFieldsService.SetCustomField(fieldKey, attrValue, objRef);
        }
    }
}
