/*
 * Provides the activity that creates an Ivanti business object of a type chosen at design time.
 * Design offers only types that can be created and, once a type has been selected, lets
 * CreateBusinessObjectDesigner add that type's inputs. Validation checks that the type and each
 * required field are supplied. Execution turns the field inputs into object data, sends it to the
 * service's create call and publishes the created object.
 */
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner;
using Evmeto.IntegrationPack.Ivanti.Publisher;
using System.Linq;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    /// <summary>
    /// Command to create business object.
    /// </summary>
    public class CreateBusinessObjectCmd : ActivityCmdBase
    {
        public CreateBusinessObjectCmd()
        {
        }
        protected override void DoDesign(IDesignContext ctx)
        {
            var boList = ctx.IvantiMetadata.BusinessObjectsConcrete.Where(bo => bo.CanCreate).Select(bo => bo.DisplayName).ToList();
            ctx.DesignInput("Business Object Type")
                .AsString()
                .WithListBrowser(boList)
                .WithRedesign();

            // On a first design pass there is no redesign input, so only the type selector is
            // designed.
            if (!ctx.ContainsInput("Business Object Type"))
                return;

            var boDisplayName = ctx["Business Object Type"].AsString();
            if (boDisplayName.IsNullOrEmpty())
                return;

            var businessObject = ctx.IvantiMetadata.GetBusinessObject(boDisplayName);
            new CreateBusinessObjectDesigner(ctx, businessObject).Design();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Get business object
            var boDisplayName = ctx["Business Object Type"].AsString();
            var businessObject = ctx.IvantiMetadata.GetBusinessObject(boDisplayName);

            var objectData = ctx.BuildInputData(businessObject.Fields);

            // Configuration-item types also need their CI type in the data; it is set after the
            // field data is built, so it replaces any value already under the CIType key.
            if (businessObject.IsCi)
            {
                objectData["CIType"] = businessObject.CiType;
            }

            var created = ctx.Service.CreateObject(businessObject.NamePlural, objectData);

            return new CreateObjectPublisher(businessObject, created);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Business Object Type", "Create Business Object", ctx);

            var boDisplayName = ctx["Business Object Type"].AsString();
            var businessObject = ctx.IvantiMetadata.GetBusinessObject(boDisplayName);

            // Each field flagged Required must have an input named by its display name.
            foreach (var reqField in businessObject.Fields)
            {
                if (reqField.Required)
                {
                    ValidateRequiredInput(reqField.DisplayName, "Create Business Object", ctx);
                }
            }
        }
    }
}
