/*
 * Defines the activity that looks up one directory user and publishes that user's properties as
 * outputs. At design time the caller chooses whether the user is identified by object ID or by
 * user principal name, and only the matching identifier input is added. The chosen option's text
 * also serves as the name of the input that is read at run time. Execution fetches the user
 * through the context's AdService and hands it, with the OutputBindings table, to a Publisher that
 * also reports a user count. A not-found Graph error becomes a count of 0 instead of a failure.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings;
using Relation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class GetUserCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // The selector defaults to "Object ID" and is marked for redesign, so the inputs
            // designed below depend on whatever value it currently holds.
            ctx.DesignInput("Identify By").AsString().WithListBrowser(Display.IdByOptions.List)
                .WithDefaultValue("Object ID").WithRedesign();

            // Before the selector has a stored value, ContainsInput is false and "Object ID" is
            // assumed, which matches the default set above.
            var designedByInput = ctx.ContainsInput("Identify By")
                ? ctx["Identify By"].AsString()
                : "Object ID";

            // A value other than the two listed options designs no identifier input at all.
            switch (designedByInput)
            {
                case "Object ID":
                    ctx.DesignInput("Object ID").AsString();
                    break;
                case "User Principal Name":
                    ctx.DesignInput("User Principal Name").AsString();
                    break;
            }

            // User Count is the only numeric output, and it is the output the not-found path sets
            // to 0. The two timestamps are dates, and every other property, including the yes/no
            // flags, is designed as a string.
            ctx.DesignOutput("User Count").AsNumber();
            ctx.DesignOutput("Account Enabled").AsString();
            ctx.DesignOutput("Alternate Email Addresses").AsString();
            ctx.DesignOutput("Assigned Licenses").AsString();
            ctx.DesignOutput("Block Credential").AsString();
            ctx.DesignOutput("City").AsString();
            ctx.DesignOutput("Country").AsString();
            ctx.DesignOutput("Department").AsString();
            ctx.DesignOutput("Display Name").AsString();
            ctx.DesignOutput("Email Address").AsString();
            ctx.DesignOutput("Fax").AsString();
            ctx.DesignOutput("First Name").AsString();
            ctx.DesignOutput("Is Licensed").AsString();
            ctx.DesignOutput("Immutable ID").AsString();
            ctx.DesignOutput("Last Name").AsString();
            ctx.DesignOutput("Last Password Change Timestamp").AsDateTime();
            ctx.DesignOutput("Mobile Phone").AsString();
            ctx.DesignOutput("Object ID").AsString();
            ctx.DesignOutput("Office").AsString();
            ctx.DesignOutput("Password Never Expires").AsString();
            ctx.DesignOutput("Password Reset Not Required During Activate").AsString();
            ctx.DesignOutput("Phone Number").AsString();
            ctx.DesignOutput("Postal Code").AsString();
            ctx.DesignOutput("Preferred Language").AsString();
            ctx.DesignOutput("State").AsString();
            ctx.DesignOutput("Street Address").AsString();
            ctx.DesignOutput("Strong Password Required").AsString();
            ctx.DesignOutput("Title").AsString();
            ctx.DesignOutput("Usage Location").AsString();
            ctx.DesignOutput("User Principal Name").AsString();
            ctx.DesignOutput("User Type").AsString();
            ctx.DesignOutput("When Created").AsDateTime();
        }

        /// <summary>
        /// Maps each Graph user property to the output name designed above. Booleans, dates and
        /// strings are bound by type, the two list properties are joined as comma-separated text,
        /// and WithServerFilters lists the comparisons allowed for that output. Because this is an
        /// iterator, every read of the property runs the block again and builds the bindings
        /// afresh.
        /// </summary>
        public static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.BoolProperty("AccountEnabled").To("Account Enabled");
                yield return BindOutput.BoolProperty("BlockCredential").To("Block Credential");
                // OtherMails and AssignedLicenseSkuIds can each hold several values; Csv
                // serialization flattens them, so two addresses become one comma-separated string.
                yield return BindOutput.StringListProperty("OtherMails", OutputSerializeType.Csv)
                    .To("Alternate Email Addresses");
                yield return BindOutput.StringListProperty("AssignedLicenseSkuIds", OutputSerializeType.Csv)
                    .To("Assigned Licenses");
                yield return BindOutput.StringProperty("City").To("City")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.StringProperty("Country").To("Country")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.StringProperty("Department").To("Department")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.StringProperty("DisplayName").To("Display Name")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                // Email Address and User Principal Name are the only outputs that also allow
                // EndsWith, for example to filter on a domain suffix.
                yield return BindOutput.StringProperty("Mail").To("Email Address")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith);
                yield return BindOutput.StringProperty("FaxNumber").To("Fax")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.StringProperty("GivenName").To("First Name")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.BoolProperty("IsLicensed").To("Is Licensed");
                yield return BindOutput.StringProperty("OnPremisesImmutableId").To("Immutable ID")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo);
                yield return BindOutput.StringProperty("Surname").To("Last Name")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.DateTimeProperty("LastPasswordChangeDateTime").To("Last Password Change Timestamp")
                    .WithNoServerFilters();
                yield return BindOutput.StringProperty("MobilePhone").To("Mobile Phone")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                // Object ID allows only an exact match.
                yield return BindOutput.StringProperty("Id").To("Object ID")
                    .WithServerFilters(Relation.EqualTo);
                yield return BindOutput.StringProperty("OfficeLocation").To("Office")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.BoolProperty("PasswordNeverExpires").To("Password Never Expires")
                    .WithNoServerFilters();
                yield return BindOutput.BoolProperty("PasswordResetNotRequiredDuringActivate")
                    .To("Password Reset Not Required During Activate").WithNoServerFilters();
                yield return BindOutput.StringProperty("PhoneNumber").To("Phone Number")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo);
                yield return BindOutput.StringProperty("PostalCode").To("Postal Code")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.StringProperty("PreferredLanguage").To("Preferred Language")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.DateTimeProperty("DeletedDateTime").To("Soft Deletion Timestamp");
                yield return BindOutput.StringProperty("State").To("State")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.StringProperty("StreetAddress").To("Street Address")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.BoolProperty("StrongPasswordRequired").To("Strong Password Required")
                    .WithNoServerFilters();
                yield return BindOutput.StringProperty("JobTitle").To("Title")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.StringProperty("UsageLocation").To("Usage Location")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.StringProperty("UserPrincipalName").To("User Principal Name")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith);
                yield return BindOutput.StringProperty("UserType").To("User Type")
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo);
                yield return BindOutput.DateTimeProperty("CreatedDateTime").To("When Created");
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // The selected option is itself an input name: with "User Principal Name" selected,
            // the identifier is read from the "User Principal Name" input.
            var by = ctx["Identify By"].AsString();
            var userId = ctx[by].AsString();

            try
            {
                var user = ctx.AdService.GetUser(userId);
                // The count is published under "User Count", the same output that the not-found
                // branch fills.
                return new Publisher.Publisher(user, OutputBindings) { ItemCountPublishName = "User Count" };
            }
            catch (GraphServiceException e)
            {
                // The rethrow happens only when the error code is present and differs from
                // Request_ResourceNotFound, compared case-insensitively. If GraphError or its Code
                // is null, the left side is null, null == false is false, and the error also ends
                // as a count of 0.
                if (e.GraphError?.Code?.Equals("Request_ResourceNotFound", StringComparison.OrdinalIgnoreCase)
                    == false)
                {
                    throw;
                }

                // Only a User Count of 0 is given to the publisher here.
                return new SingleValuePublisher("User Count", 0);
            }
        }

        protected override void Validate(IExecuteContext ctx)
        {
            var by = ctx["Identify By"].AsString();

            // This checks the input named by the selection, so only the identifier that is in use
            // must be filled.
            ValidateRequiredInput(by, ctx);

            var userId = ctx[by].AsString();

            // Only object IDs get a format check, and any form Guid.TryParse accepts, with or
            // without hyphens or braces, passes. The comparison is ordinal, so the selection must
            // match "Object ID" exactly, while a principal name is taken as given.
            if (by.Equals("Object ID", StringComparison.Ordinal) && !Guid.TryParse(userId, out _))
            {
                throw ExceptionFactory.InvalidIdSpecified("Object ID");
            }
        }
    }
}
