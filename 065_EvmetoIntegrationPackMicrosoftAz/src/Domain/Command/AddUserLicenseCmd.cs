/*
 * Assigns licenses to one user, who is picked by object ID or by user principal name according to
 * the IdentifyBy input. DoDesign declares the identity inputs, a license SKU input and an optional
 * disabled-plans input. DoExecute builds the license list, passes it to AdService.AddUserLicense
 * and then publishes the identifying value back. Validate rejects disabled plans when more than
 * one SKU is given, because disabled plans can only be attached to a single license.
 */
using static Evmeto.Common.PowerShellFramework.Context.RuntimeValueExtensions;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings;
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph;
using static Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings.Common;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class AddUserLicenseCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // Declares the inputs that choose how the user is identified; DoExecute switches on
            // the IdentifyBy value they produce.
            DesignIdBy(ctx, true);
            ctx.DesignInput(Param.LicenseSkuId)
                .AsString();
            // When this input is present, BuildAssignedLicenses parses the SKU input as one GUID
            // instead of a comma-separated list.
            ctx.DesignInput(Param.DisabledPlans)
                .AsString()
                .NotRequired();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // The list is built before any service call, so a malformed SKU GUID throws before the
            // user is touched.
            var assignedLicenses = BuildAssignedLicenses(ctx);

            // If IdentifyBy matches neither case, no license is added, but the method still
            // publishes the identifying value.
            switch (ctx[Strings.Common.Param.IdentifyBy].AsString())
            {
                case Strings.Common.Param.ObjectId:
                    var objectId = ctx[Strings.Common.Param.ObjectId].AsString();
                    ctx.AdService.AddUserLicense(objectId, assignedLicenses);
                    break;
                case Strings.Common.Param.IdentifyByUserPrincipalName:
                    var userPrincipalName = ctx[Strings.Common.Param.UserPrincipalName].AsString();
                    ctx.AdService.AddUserLicense(userPrincipalName, assignedLicenses);
                    break;
            }

            var identifyBy = ctx[Strings.Common.Param.IdentifyBy].AsString();
            // The output name is the chosen IdentifyBy option itself: with IdentifyBy = ObjectId,
            // the object ID input is published under that name.
            return new SingleValuePublisher(identifyBy, ctx[identifyBy].AsString());
        }

        private static List<AssignedLicense> BuildAssignedLicenses(IExecuteContext ctx)
        {
            List<AssignedLicense> assignedLicenses;
            // Without disabled plans, an input such as "A,B" is split on commas and yields two
            // licenses with no plans disabled.
            var licenseSkuId = ctx[Param.LicenseSkuId].AsString();
            if (ctx.ContainsInput(Param.DisabledPlans))
            {
                // This will cause a single license to be assigned with the disabled plans.
                var disabledPlans = ctx[Param.DisabledPlans].AsString().Split(',');
                // The whole SKU string goes to new Guid, so a comma list here would throw a
                // FormatException; ValidateDisabledPlans rules that case out. The plan IDs are
                // parsed lazily by Select, so a bad plan GUID only fails when DisabledPlans is
                // enumerated.
                assignedLicenses = new List<AssignedLicense>
                {
                    new AssignedLicense
                    {
                        SkuId = new Guid(licenseSkuId),
                        DisabledPlans = disabledPlans.Select(Guid.Parse)
                    }
                };
            }
            else
            {
                // This will cause multiple licences to be assigned without any disabled plans.
                assignedLicenses = licenseSkuId
                    .Split(',')
                    .Select(s => new AssignedLicense
                    {
                        SkuId = Guid.Parse(s)
                    })
                    .ToList();
            }

            return assignedLicenses;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateIdBy(ctx);
            ValidateRequiredInput(Param.LicenseSkuId, ctx);
            ValidateDisabledPlans(ctx);
        }

        private static void ValidateDisabledPlans(IExecuteContext ctx)
        {
            // The SKU input is read as a string list. If it has more than one entry while disabled
            // plans are supplied, an exception is thrown.
            if (ctx.ContainsInput(Param.DisabledPlans) && ctx[Param.LicenseSkuId].AsStringList().Count() > 1)
            {
                throw ExceptionFactory.DisabledPlansNotSupportedWithMultipleLicenses();
            }
        }
    }
}
