/*
 * Lists the members of one distribution group by running the Get-DistributionGroupMember cmdlet
 * and publishing selected properties of each returned object. DoDesign declares the activity's
 * inputs and outputs, and the two binding lists pair those display names with cmdlet parameters
 * and object properties. At run time DoExecute calls BuildRequest, which binds the inputs,
 * attaches a filter built from the activity filters and the output bindings, and adds an unlimited
 * ResultSize when none was given. The response then goes to a PsObjectPublisher that also
 * publishes the item count as Count. The bindings refer to inputs and outputs only by these
 * display-name strings, so renaming one in DoDesign needs the same change in the binding lists.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Activities;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;
using PsRequestBuilder = Evmeto.Common.PowerShellFramework.PsGateway.PsRequestBuilder;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    [CommandGuid("59383C53-1CC8-4B10-87DB-299C43B0B097")]
    public class GetDistributionGroupMembersCmd : ActivityCommandPs
    {
        /// <summary>
        /// Declares the activity's interface at design time. The group identity is a required
        /// input, while Max Result Count is marked NotRequired and may be absent at run time, a
        /// case that BuildRequest handles.
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            // Inputs
            ctx.DesignInput("Distribution Group Identity").AsString();
            // The value is declared as a string, not a number, and is bound as a string parameter
            // to ResultSize, so the cmdlet itself interprets it.
            ctx.DesignInput("Max Result Count").AsString().NotRequired();

            // Outputs
            ctx.DesignOutput("Count").AsNumber();
            // Address List Membership and Email Addresses get no filter, unlike the single-valued
            // outputs below; both are bound as string lists in OutputBindings.
            ctx.DesignOutput("Address List Membership").AsString();
            ctx.DesignOutput("Alias").AsString().WithStringFilter();
            ctx.DesignOutput("City").AsString().WithStringFilter();
            ctx.DesignOutput("Company").AsString().WithStringFilter();
            ctx.DesignOutput("Country Or Region").AsString().WithStringFilter();
            ctx.DesignOutput("Department").AsString().WithStringFilter();
            ctx.DesignOutput("Display Name").AsString().WithStringFilter();
            ctx.DesignOutput("Distinguished Name").AsString().WithStringFilter();
            ctx.DesignOutput("Email Addresses").AsString();
            ctx.DesignOutput("Exchange GUID").AsString().WithStringFilter();
            ctx.DesignOutput("External Email Address").AsString().WithStringFilter();
            ctx.DesignOutput("First Name").AsString().WithStringFilter();
            ctx.DesignOutput("GUID").AsString().WithStringFilter();
            ctx.DesignOutput("ID").AsString().WithStringFilter();
            ctx.DesignOutput("Member Identity").AsString().WithStringFilter();
            // This output and the other flag outputs are declared as strings with a boolean filter
            // and browser, while OutputBindings reads them with BoolProperty.
            ctx.DesignOutput("Is Valid").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("Is Valid Security Principal").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("Last Name").AsString().WithStringFilter();
            ctx.DesignOutput("Litigation Hold Enabled").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("Manager").AsString().WithStringFilter();
            ctx.DesignOutput("Name").AsString().WithStringFilter();
            ctx.DesignOutput("Notes").AsString().WithStringFilter();
            ctx.DesignOutput("Office").AsString().WithStringFilter();
            ctx.DesignOutput("Organizational Unit").AsString().WithStringFilter();
            ctx.DesignOutput("OWA Mailbox Policy").AsString().WithStringFilter();
            ctx.DesignOutput("Phone").AsString().WithStringFilter();
            ctx.DesignOutput("Primary SMTP Address").AsString().WithStringFilter();
            ctx.DesignOutput("Server Name").AsString().WithStringFilter();
            ctx.DesignOutput("State Or Province").AsString().WithStringFilter();
            ctx.DesignOutput("Title").AsString().WithStringFilter();
            ctx.DesignOutput("Usage Location").AsString().WithStringFilter();
            // The date outputs use AsDateTime with date filters, matching the DateTimeProperty
            // bindings for the When properties.
            ctx.DesignOutput("When Changed").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("When Changed UTC").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("When Created").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("When Created UTC").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("When Mailbox Created").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Windows Live ID").AsString().WithStringFilter();
        }

        /// <summary>
        /// Gets the expected input bindings
        /// </summary>
        public static IEnumerable<InputBinding> InputBindings
        {
            // The getter is an iterator, so each enumeration yields a fresh sequence and the
            // bindings are rebuilt every time they are read.
            get
            {
                yield return BindInput.StringParameter("Identity").To("Distribution Group Identity");
                yield return BindInput.StringParameter("ResultSize").To("Max Result Count");
            }
        }

        /// <summary>
        /// Gets the output bindings
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            // Pairs each PowerShell property on the returned objects with the output name it is
            // published under. The same list drives both the filter in BuildRequest and the
            // publisher in DoExecute.
            get
            {
                yield return BindOutput.StringListProperty("AddressListMembership").To("Address List Membership");
                yield return BindOutput.StringProperty("Alias").To("Alias");
                yield return BindOutput.StringProperty("City").To("City");
                yield return BindOutput.StringProperty("Company").To("Company");
                yield return BindOutput.StringProperty("CountryOrRegion").To("Country Or Region");
                yield return BindOutput.StringProperty("Department").To("Department");
                yield return BindOutput.StringProperty("DisplayName").To("Display Name");
                yield return BindOutput.StringProperty("DistinguishedName").To("Distinguished Name");
                yield return BindOutput.StringListProperty("EmailAddresses").To("Email Addresses");
                yield return BindOutput.StringProperty("ExchangeGuid").To("Exchange GUID");
                yield return BindOutput.StringProperty("ExternalEmailAddress").To("External Email Address");
                yield return BindOutput.StringProperty("FirstName").To("First Name");
                yield return BindOutput.StringProperty("Guid").To("GUID");
                yield return BindOutput.StringProperty("Id").To("ID");
                // The member's own Identity property is published as Member Identity, which keeps
                // it apart from the Distribution Group Identity input.
                yield return BindOutput.StringProperty("Identity").To("Member Identity");
                yield return BindOutput.BoolProperty("IsValid").To("Is Valid");
                yield return BindOutput.BoolProperty("IsValidSecurityPrincipal").To("Is Valid Security Principal");
                yield return BindOutput.StringProperty("LastName").To("Last Name");
                yield return BindOutput.BoolProperty("LitigationHoldEnabled").To("Litigation Hold Enabled");
                yield return BindOutput.StringProperty("Manager").To("Manager");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("Notes").To("Notes");
                yield return BindOutput.StringProperty("Office").To("Office");
                yield return BindOutput.StringProperty("OrganizationalUnit").To("Organizational Unit");
                yield return BindOutput.StringProperty("OwaMailboxPolicy").To("OWA Mailbox Policy");
                yield return BindOutput.StringProperty("Phone").To("Phone");
                yield return BindOutput.StringProperty("PrimarySmtpAddress").To("Primary SMTP Address");
                yield return BindOutput.StringProperty("ServerName").To("Server Name");
                yield return BindOutput.StringProperty("StateOrProvince").To("State Or Province");
                yield return BindOutput.StringProperty("Title").To("Title");
                yield return BindOutput.StringProperty("UsageLocation").To("Usage Location");
                yield return BindOutput.DateTimeProperty("WhenChanged").To("When Changed");
                // The UTC outputs are read as separate properties of the object rather than
                // converted from the local values.
                yield return BindOutput.DateTimeProperty("WhenChangedUTC").To("When Changed UTC");
                yield return BindOutput.DateTimeProperty("WhenCreated").To("When Created");
                yield return BindOutput.DateTimeProperty("WhenCreatedUTC").To("When Created UTC");
                yield return BindOutput.DateTimeProperty("WhenMailboxCreated").To("When Mailbox Created");
                yield return BindOutput.StringProperty("WindowsLiveId").To("Windows Live ID");
            }
        }

        /// <summary>
        /// The steps run in a fixed order: the request is built from inputs and filters, executed
        /// through the PS gateway, and the response is handed to the publisher. The context is cast
        /// to IExecuteContextPs to reach the gateway, so a context without that interface fails
        /// with an InvalidCastException.
        /// </summary>
        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);
            var response = ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            return new PsObjectPublisher(response, OutputBindings) { ItemCountPublishName = "Count" };
        }

        private static PsRequest BuildRequest(IInputContext ctx)
        {
            // The filter is computed before the request is built, from the filters set on the
            // activity together with OutputBindings, and is attached after the inputs are bound.
            var filter = Evmeto.Common.PowerShellFramework.Context.FilterBuilder.Instance(OutputBindings).Build(ctx.ActivityFilters);
            // Example: with Max Result Count set to 100, the binding gives the request ResultSize
            // 100; left empty, the branch below adds ResultSize Unlimited instead.
            var request = new PsRequestBuilder("Get-DistributionGroupMember")
                .BindInputs(InputBindings, ctx)
                .Build()
                .WithFilter(filter)
            ;

            // For some reason ResultSize is required; if not specified, use maximum
            if (ctx.ContainsInput("Max Result Count") == false)
            {
                request.AddParameter("ResultSize", "Unlimited");
            }

            return (PsRequest) request;
        }

        protected override void Validate(IExecuteContext ctx)
        {
        }
    }
}
