/*
 * Retrieves Operations Manager management packs with Get-SCOMManagementPack and publishes the
 * properties of each one as filterable activity outputs. DoDesign declares the optional selection
 * inputs and the published data. InputBindings turns those inputs, plus the computer name and SCOM
 * credential, into cmdlet parameters. OutputBindings maps object properties to output labels. At
 * run time DoExecute turns the activity filters into a filter string using the same
 * OutputBindings, attaches it to the request and executes it. The publisher then emits the mapped
 * values and the number of items under Management Pack Count.
 */
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom
{
    public class GetScomManagementPackCmd : ActivityCommand
    {
        /// <summary>
        /// Relation is combined with bitwise OR into a set. This set offers all eight text
        /// comparisons to the string outputs declared with it.
        /// </summary>
        const Relation StringFilterRelations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain
                                               | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern;

        /// <summary>
        /// Equality and inequality only, used for the two outputs that carry true or false values.
        /// </summary>
        const Relation EqualFilterRelations = Relation.EqualTo | Relation.NotEqualTo;


        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Display Name").AsString().NotRequired();
            ctx.DesignInput("Bundle File").AsString().NotRequired();
            ctx.DesignInput("Recurse").AsBool().WithBoolBrowser().NotRequired();
            ctx.DesignInput("Management Pack File").AsString().NotRequired();
            ctx.DesignInput("Name").AsString().NotRequired();

            // DoExecute names this output as the publisher's ItemCountPublishName, so it receives
            // the number of items returned rather than a property of one pack.
            ctx.DesignOutput("Management Pack Count").AsNumber();

            ctx.DesignOutput("Active Language Code").AsString().WithFilter(StringFilterRelations);
            // Content Readable and Sealed are declared as strings with a boolean browser and
            // equality-only filters. OutputBindings reads both with BoolProperty.
            ctx.DesignOutput("Content Readable").AsString().WithFilter(EqualFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Default Language Code").AsString().WithFilter(StringFilterRelations);
            // Outputs declared without WithFilter, like this one, are offered no filter relations
            // here. They are bound with the untyped Property binding below.
            ctx.DesignOutput("Derived Types").AsString();
            ctx.DesignOutput("Description").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Display Name").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Entity Types").AsString();
            ctx.DesignOutput("Extensions").AsString();
            ctx.DesignOutput("Features").AsString();
            ctx.DesignOutput("Friendly Name").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Id").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Identifier").AsString();
            ctx.DesignOutput("Image References").AsString();
            ctx.DesignOutput("Key Token").AsString().WithFilter(StringFilterRelations);
            // Date outputs get the date-time filter instead of a relation set.
            ctx.DesignOutput("Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Lifetime Managers").AsString();
            ctx.DesignOutput("Lock Object").AsString();
            ctx.DesignOutput("Management Packs").AsString();
            ctx.DesignOutput("Monitoring").AsString();
            ctx.DesignOutput("Name").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Original Schema Version").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Presentation").AsString();
            ctx.DesignOutput("Registry").AsString();
            ctx.DesignOutput("Schema Version").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Sealed").AsString().WithFilter(EqualFilterRelations).WithBooleanBrowser();
            ctx.DesignOutput("Store").AsString();
            ctx.DesignOutput("Time Created").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Version").AsString().WithFilter(StringFilterRelations);
            ctx.DesignOutput("Version Id").AsString().WithFilter(StringFilterRelations);

            ctx.DesignOutput("PowerShell Warnings").AsString();
        }


        /// <summary>
        /// Besides the five selection inputs, this binds Computer Name and the SCOM credential.
        /// CredentialParameter combines the user and password inputs into the single Credential
        /// parameter. Every selection input is a string list except Recurse, which becomes a
        /// switch.
        /// </summary>
        static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringListParameter("ComputerName").To("Computer Name");
                yield return BindInput.StringListParameter("DisplayName").To("Display Name");
                yield return BindInput.StringListParameter("BundleFile").To("Bundle File");
                yield return BindInput.StringListParameter("ManagementPackFile").To("Management Pack File");
                yield return BindInput.StringListParameter("Name").To("Name");
                yield return BindInput.SwitchParameter("Recurse").To("Recurse");
                yield return BindInput.CredentialParameter("Credential").To("SCOM User", "SCOM User Password");
            }
        }


        /// <summary>
        /// The To labels match the outputs declared in DoDesign. FilterBuilder and the publisher in
        /// DoExecute both use these bindings, so a filter on a label refers to the property bound
        /// to it here.
        /// </summary>
        static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("ActiveLanguageCode").To("Active Language Code");
                yield return BindOutput.BoolProperty("ContentReadable").To("Content Readable");
                yield return BindOutput.StringProperty("DefaultLanguageCode").To("Default Language Code");
                yield return BindOutput.Property("DerivedTypes").To("Derived Types");
                yield return BindOutput.StringProperty("Description").To("Description");
                yield return BindOutput.StringProperty("DisplayName").To("Display Name");
                yield return BindOutput.Property("EntityTypes").To("Entity Types");
                yield return BindOutput.Property("Extensions").To("Extensions");
                yield return BindOutput.Property("Features").To("Features");
                yield return BindOutput.StringProperty("FriendlyName").To("Friendly Name");
                yield return BindOutput.StringProperty("Id").To("Id");
                yield return BindOutput.Property("Identifier").To("Identifier");
                yield return BindOutput.Property("ImageReferences").To("Image References");
                yield return BindOutput.StringProperty("KeyToken").To("Key Token");
                yield return BindOutput.DateTimeProperty("LastModified").To("Last Modified");
                yield return BindOutput.Property("Lifetime Managers").To("Lifetime Managers");
                yield return BindOutput.Property("LockObject").To("Lock Object");
                yield return BindOutput.Property("ManagementPacks").To("Management Packs");
                yield return BindOutput.Property("Monitoring").To("Monitoring");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("OriginalSchemaVersion").To("Original Schema Version");
                yield return BindOutput.Property("Presentation").To("Presentation");
                yield return BindOutput.Property("Registry").To("Registry");
                yield return BindOutput.StringProperty("SchemaVersion").To("Schema Version");
                yield return BindOutput.BoolProperty("Sealed").To("Sealed");
                yield return BindOutput.Property("Store").To("Store");
                yield return BindOutput.DateTimeProperty("TimeCreated").To("Time Created");
                yield return BindOutput.StringProperty("Version").To("Version");
                yield return BindOutput.StringProperty("VersionId").To("Version Id");
            }
        }


        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // The filter string is built from ctx.ActivityFilters before the request, since
            // WithFilter takes the finished string. The builder is created from OutputBindings,
            // the same bindings the publisher uses.
            string filter = FilterBuilder.Instance(OutputBindings).Build(ctx.ActivityFilters);
            
            var request = BuildPsRequest(ctx).WithFilter(filter);

            // ItemCountPublishName matches the Management Pack Count output declared in DoDesign.
            return new PsObjectPublisher(ctx.PsGateway.Execute(request), OutputBindings)
            {
                ItemCountPublishName = "Management Pack Count",
            };

        }

        /// <summary>
        /// Takes an IInputContext, so it only reads input values. DoExecute passes in its execute
        /// context.
        /// </summary>
        static PsRequest BuildPsRequest(IInputContext ctx)
        {
            var builder = new PsRequestBuilder("Get-SCOMManagementPack");
            builder.BindInputs(InputBindings, ctx);

            return builder.Build();
        }


        protected override void Validate(IExecuteContext ctx)
        {
            // Nothing to validate
        }
    }
}
