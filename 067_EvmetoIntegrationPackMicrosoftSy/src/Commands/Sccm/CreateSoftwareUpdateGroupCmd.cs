/*
 * Creates a Configuration Manager software update group by running New-CMSoftwareUpdateGroup with
 * the activity's inputs. It publishes the new group's name, ID and unique ID. Warnings from the
 * cmdlet are scanned for a missing-update message, which is turned into a failure instead of a
 * published result.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.Common.PowerShellFramework;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    public class CreateSoftwareUpdateGroupCmd : ActivityCommand
    {
        #region Design

        protected override void DoDesign(Domain.IDesignContext ctx)
        {
            ctx.DesignInput("Name").AsString();
            ctx.DesignInput("Update ID").AsString();
            ctx.DesignInput("Description").AsString().NotRequired();
            ctx.DesignOutput("Name").AsString();
            ctx.DesignOutput("ID").AsNumber();
            ctx.DesignOutput("Unique ID").AsString();
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }

        #endregion
        
        #region Execute

        /// <summary>
        /// Maps cmdlet parameters to activity inputs; Update ID is bound as a string list to
        /// SoftwareUpdateId, and Description is optional in the design.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("Name").To("Name");
                yield return BindInput.StringListParameter("SoftwareUpdateId").To("Update ID");
                yield return BindInput.StringParameter("Description").To("Description");
            }
        }

        /// <summary>
        /// Maps properties of the returned object to the designed outputs; CI_ID is read as an
        /// unsigned integer to fill the numeric ID output.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("LocalizedDisplayName").To("Name");
                yield return BindOutput.UnsignedIntegerProperty("CI_ID").To("ID");
                yield return BindOutput.StringProperty("CI_UniqueID").To("Unique ID");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext context)
        {
            var request = BuildPsRequest(context);
            var psResponse = context.PsGateway.Execute(request);

            // Checked before publishing, so a group that names a missing update produces no
            // outputs.
            CheckResponse(psResponse, request);

            return new PsObjectPublisher(psResponse, OutputBindings);
        }

        private static void CheckResponse(PsResponse psResponse, PsRequest psRequest)
        {
            foreach (var warning in psResponse.PsWarnings)
            {
                // Both fragments must appear in the same warning message as case-sensitive
                // substrings; any other warning is left alone.
                if (warning.Message.Contains("The update") && warning.Message.Contains("does not exist"))
                {
                    throw Domain.ExceptionFactory.FailedToCreateSoftwareUpdateGroup(psRequest);
                }
            }
        }

        #endregion

        #region Validate

        protected override void Validate(IExecuteContext context)
        {
            // Only the two inputs the design marks as required are checked; Description may be
            // absent.
            ValidateRequiredInput("Name", context);
            ValidateRequiredInput("Update ID", context);
        }

        #endregion


        private static PsRequest BuildPsRequest(IInputContext context)
        {
            var builder = new PsRequestBuilder("New-CMSoftwareUpdateGroup");
            builder.BindInputs(InputBindings, context);
            return builder.Build();
        }
    }
}
