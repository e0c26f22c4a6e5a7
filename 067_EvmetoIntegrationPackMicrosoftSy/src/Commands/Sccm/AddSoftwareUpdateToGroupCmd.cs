/*
 * Adds software updates to a Configuration Manager software update group by running
 * Add-CMSoftwareUpdateToGroup. DoExecute builds the request from the two design inputs through
 * InputBindings. It then holds a SoftwareUpdateGroupLock on the group ID while the gateway runs
 * the request. Nothing from the cmdlet is published, so the activity yields only its declared
 * warnings output.
 */
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    /// <summary>
    /// Activity command for Add-CMSoftwareUpdateToGroup
    /// </summary>
    public class AddSoftwareUpdateToGroupCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Software Update ID").AsString();
            ctx.DesignInput("Software Update Group ID").AsString();

            ctx.DesignOutput("PowerShell Warnings").AsString();
        }


        /// <summary>
        /// Maps designer input labels to cmdlet parameters. The update ID is passed as a string
        /// list parameter, and the group ID as a single string.
        /// </summary>
        static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringListParameter("SoftwareUpdateId").To("Software Update ID");
                yield return BindInput.StringParameter("SoftwareUpdateGroupId").To("Software Update Group ID");
            }
        }


        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            PsRequest request = BuildRequest(ctx);

            // The request is built before the lock is created. The using block disposes the lock
            // when the method returns or throws, so Execute runs only between Lock and disposal.
            using (SoftwareUpdateGroupLock updateGroupLock = new SoftwareUpdateGroupLock(ctx, ctx.GetInputValue("Software Update Group ID").AsStringList()))
            {
                updateGroupLock.Lock();
                ctx.PsGateway.Execute(request);
                return new NullPublisher();
            }
        }

        static PsRequest BuildRequest(IInputContext ctx)
        {
            var builder = new PsRequestBuilder("Add-CMSoftwareUpdateToGroup");
            builder.BindInputs(InputBindings, ctx);

            return builder.Build();
        }


        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Software Update ID", ctx);
            ValidateRequiredInput("Software Update Group ID", ctx);
        }
    }
}
