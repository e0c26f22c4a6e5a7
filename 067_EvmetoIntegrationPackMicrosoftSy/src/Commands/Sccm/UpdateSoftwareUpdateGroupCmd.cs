/*
 * Updates an existing software update group with Set-CMSoftwareUpdateGroup, found by its numeric
 * ID. It can rename the group, change its description or clear its updates. The cmdlet runs while
 * a SoftwareUpdateGroupLock built for that ID is held, and nothing is published from the response.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.Common.PowerShellFramework;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    public class UpdateSoftwareUpdateGroupCmd : ActivityCommand
    {
        #region Design

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("ID").AsString();
            ctx.DesignInput("New Name").AsString().NotRequired();
            ctx.DesignInput("Description").AsString().NotRequired();
            ctx.DesignInput("Clear Software Updates").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Clear Expired Software Updates").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Clear Superseded Software Updates").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }

        #endregion

        #region Execute

        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                // ID is designed as a string but bound as an integer parameter, while the lock
                // below reads the same input as a string list.
                yield return BindInput.IntegerParameter("Id").To("ID");
                yield return BindInput.StringParameter("NewName").To("New Name");
                yield return BindInput.StringParameter("Description").To("Description");
                // The three clear options are switch parameters fed from the bool inputs.
                yield return BindInput.SwitchParameter("ClearSoftwareUpdate").To("Clear Software Updates");
                yield return BindInput.SwitchParameter("ClearExpiredSoftwareUpdate").To("Clear Expired Software Updates");
                yield return BindInput.SwitchParameter("ClearSupersededSoftwareUpdate").To("Clear Superseded Software Updates");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // The request is built before the lock is taken, so only the cmdlet call runs while
            // the lock is held.
            var request = BuildPsRequest(ctx);

            // Lock is called explicitly after construction, and the using block disposes the lock
            // whether the call returns or throws.
            using (var swuGroupLock = new SoftwareUpdateGroupLock(ctx, ctx.GetInputValue("ID").AsStringList()))
            {
                swuGroupLock.Lock();
                ctx.PsGateway.Execute(request);

                return new NullPublisher();
            }
        }

        private static PsRequest BuildPsRequest(IInputContext ctx)
        {
            var psRequestbuilder = new PsRequestBuilder("Set-CMSoftwareUpdateGroup");
            psRequestbuilder.BindInputs(InputBindings, ctx);
            return psRequestbuilder.Build();
        }

        #endregion

        #region Validate

        protected override void Validate(IExecuteContext ctx)
        {
            // Only ID is required; every other input is optional in the design.
            ValidateRequiredInput("ID", ctx);
        }

        #endregion
    }
}
