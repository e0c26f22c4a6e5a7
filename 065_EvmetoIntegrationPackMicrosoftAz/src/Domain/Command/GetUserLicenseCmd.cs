/*
 * Lists the licenses of one user, who is picked by object ID or by user principal name. The user's
 * license details are published with their SKU part number and SKU ID, along with a license count.
 * UserLicensePublisher extends the base publisher so that the identifying value is also published
 * after the base output.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class GetUserLicenseCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            DesignIdBy(ctx, true);

            // The count itself is written by the publisher through ItemCountPublishName in
            // DoExecute.
            ctx.DesignOutput("License Count").AsNumber();
            ctx.DesignOutput(Strings.Common.Param.SkuPartNumber)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.LicenseSkuId)
                .AsString()
                .WithStringFilter();
        }

        /// <summary>
        /// Output bindings.
        /// </summary>
        public static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("SkuPartNumber")
                    .To(Strings.Common.Param.SkuPartNumber);
                // SkuId is bound as a GUID property and published under the license SKU ID name.
                yield return BindOutput.GuidProperty("SkuId")
                    .To(Strings.Common.Param.LicenseSkuId);
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // The list starts empty, so if IdentifyBy matches neither case, zero licenses are
            // published.
            var licenses = new List<LicenseDetails>();
            switch (ctx[Strings.Common.Param.IdentifyBy].AsString())
            {
                case Strings.Common.Param.ObjectId:
                    var objectId = ctx[Strings.Common.Param.ObjectId].AsString();
                    // ToList pulls in the whole result set before the publisher runs.
                    licenses = ctx.AdService.GetUserLicenses(objectId).ToList();
                    break;
                case Strings.Common.Param.IdentifyByUserPrincipalName:
                    var userPrincipalName = ctx[Strings.Common.Param.UserPrincipalName].AsString();
                    licenses = ctx.AdService.GetUserLicenses(userPrincipalName).ToList();
                    break;
            }

            // Need to include Identify By parameter in the output
            return new UserLicensePublisher(licenses, OutputBindings, ctx)
            {
                ItemCountPublishName = Strings.Common.Param.LicenseCount
            };
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Only the identity inputs are checked; this command has no other inputs.
            ValidateIdBy(ctx);
        }
    }

    /// <summary>
    /// Keeps the execute context so it can read IdentifyBy when output is published, not when the
    /// publisher is built.
    /// </summary>
    public class UserLicensePublisher : Publisher.Publisher
    {
        private readonly IExecuteContext _ctx;
        public UserLicensePublisher(IEnumerable<LicenseDetails> licenseDetails, IEnumerable<OutputBinding> outputBindings, IExecuteContext ctx) : base(licenseDetails, outputBindings)
        {
            _ctx = ctx;
        }

        public override void Publish(IActivityResponse response, IFilterCollection filters)
        {
            // The base output goes first, then the identity value. With IdentifyBy =
            // UserPrincipalName, for example, the UPN input is published under that name.
            base.Publish(response, filters);

            // Add the Identify By parameter to the output
            var identifyBy = _ctx[Strings.Common.Param.IdentifyBy].AsString();
            response.Publish(identifyBy, _ctx[identifyBy].AsString());
        }
    }
}
