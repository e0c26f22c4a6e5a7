/*
 * Defines the activity that lists the custom attributes of one VM or host. It parses the input
 * MOR, asks CustomFieldsService for that object's custom fields, and returns a
 * CustomAttributePublisher built from those fields and the activity filters. Filters are declared
 * for name, key, value and object type, each with its own allowed relations.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Return all Custom Attributes of a VM or Host.
    /// </summary>
    public class GetCustomAttributeCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM or Host (MOR)")
               .AsString();

            ctx.DesignOutput("Count")
                .AsNumber();

            ctx.DesignOutput("Attribute Name")
                .AsString();

            ctx.DesignOutput("Attribute Key")
                .AsNumber();
            
            ctx.DesignOutput("Attribute Value")
                .AsString();

            ctx.DesignOutput("Object Type")
                .AsString();

            ctx.DesignFilter("Attribute Name")
                .WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);

            // Attribute Key is numeric, so it allows ordering relations. The text outputs allow
            // text relations instead.
            ctx.DesignFilter("Attribute Key")
                .WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo);

            ctx.DesignFilter("Attribute Value")
                .WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);

            ctx.DesignFilter("Object Type")
                .WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // MoRef.FromStr turns the input string into the object reference that the
            // custom-fields service expects.
            MoRef moRef = MoRef.FromStr(ctx["VM or Host (MOR)"].AsString());

            var customFields = ctx.Service.CustomFieldsService.GetCustomFields(moRef);
            // The activity filters go to the publisher along with the fields rather than to the
            // service call, so the service is asked for the object's custom fields with no
            // filters.
            return new CustomAttributePublisher(ctx.ActivityFilters, customFields);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("VM or Host (MOR)", ctx);
        }
    }
}
