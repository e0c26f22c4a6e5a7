/*
 * Defines an Orchestrator runbook activity that runs the Get-CMSoftwareUpdate cmdlet and publishes
 * what it returns. DoDesign declares the optional inputs and the published data. InputBindings
 * maps those inputs onto cmdlet parameters, and OutputBindings maps properties of the result
 * objects onto the published names. DoExecute turns the activity filters into a filter string
 * using OutputBindings, builds the request through BuildPsRequest, and sends it through the
 * context's PowerShell gateway. It then passes the results and the same OutputBindings to a
 * publisher that also reports an item count. The names declared in DoDesign and the .To(...) names
 * in both binding lists must match exactly, character for character.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using IExecuteContext = Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain.IExecuteContext;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    /// <summary>
    /// Runbook Activity for Get-SoftwareUpdate
    /// </summary>
    public class GetSoftwareUpdateCmd : ActivityCommand
    {
        #region Design Time Configuration

                /// <summary>
                /// Declares the four optional inputs and the published data. Each output name here
                /// pairs with a .To(...) name in OutputBindings. Two outputs have no matching
                /// output binding: "Software Update Count", which DoExecute names as the
                /// publisher's item count, and "PowerShell Warnings".
                /// </summary>
                protected override void DoDesign(IDesignContext ctx)
        {   
            // All four inputs are NotRequired. InputBindings maps them, in this order, to the
            // cmdlet parameters Id, Name, UpdateGroupId and UpdateGroupName, so renaming an input
            // here also means changing its .To(...) string there.
            ctx.DesignInput(@"Software Update ID").AsString().NotRequired();
			ctx.DesignInput(@"Name").AsString().NotRequired();
			ctx.DesignInput(@"Update Group ID").AsString().NotRequired();
			ctx.DesignInput(@"Update Group Name").AsString().NotRequired();
			// This count output has no filter. Its exact name is reused as ItemCountPublishName in
			// DoExecute, so the two strings must be renamed together.
			ctx.DesignOutput(@"Software Update Count").AsNumber();
			// "Name" is filled from LocalizedDisplayName, the same property that feeds "Localized
			// Display Name" below, so both outputs carry the same value for each update.
			ctx.DesignOutput(@"Name").AsString().WithFilter(Relation.LIKE);
			// Published as a number but bound from CI_ID with UnsignedIntegerProperty, like most
			// other numeric outputs here.
			ctx.DesignOutput(@"Software Update ID").AsNumber().WithFilter();
			ctx.DesignOutput(@"Applicability Condition").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"Article ID").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"Bulletin ID").AsString().WithFilter(Relation.LIKE);
			// List-valued outputs such as this one are declared as plain strings with no filter.
			// OutputBindings fills them with StringListProperty.
			ctx.DesignOutput(@"Category Instance Unique IDs").AsString();
			ctx.DesignOutput(@"CI Unique ID").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"CI Type ID").AsNumber().WithFilter();
			ctx.DesignOutput(@"CI Version").AsNumber().WithFilter();
			ctx.DesignOutput(@"Created By").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"Custom Severity").AsNumber().WithFilter();
			ctx.DesignOutput(@"Custom Severity Name").AsString().WithFilter(Relation.LIKE);
			// Date outputs take WithDateTimeFilter instead of WithFilter. Their bindings use
			// DateTimeProperty.
			ctx.DesignOutput(@"Date Created").AsDateTime().WithDateTimeFilter();
			ctx.DesignOutput(@"Date Last Modified").AsDateTime().WithDateTimeFilter();
			ctx.DesignOutput(@"Date Posted").AsDateTime().WithDateTimeFilter();
			ctx.DesignOutput(@"Date Revised").AsDateTime().WithDateTimeFilter();
			ctx.DesignOutput(@"Effective Date").AsDateTime().WithDateTimeFilter();
			ctx.DesignOutput(@"Execution Context").AsNumber().WithFilter();
			// Boolean results are published as strings. The filter allows only EQUALTO and offers
			// a boolean browser, and the matching binding uses BoolProperty.
			ctx.DesignOutput(@"Is Bundle").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Content Provisioned").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Deployable").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Deployed").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Digest").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Enabled").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Expired").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Hidden").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Latest").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Metadata Only Update").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Offline Serviceable").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Quarantined").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Superseded").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is User Defined").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Is Version Compatible").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Last Modified By").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"Last Status Time").AsDateTime().WithDateTimeFilter();
			ctx.DesignOutput(@"Localized Category Instance Names").AsString();
			ctx.DesignOutput(@"Localized Description").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"Localized Display Name").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"Localized Informative URL").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"Localized Property Locale ID").AsNumber().WithFilter();
			ctx.DesignOutput(@"Max Execution Time").AsNumber().WithFilter();
			ctx.DesignOutput(@"Model ID").AsNumber().WithFilter();
			ctx.DesignOutput(@"Model Name").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"Number Missing").AsNumber().WithFilter();
			ctx.DesignOutput(@"Number Not Applicable").AsNumber().WithFilter();
			ctx.DesignOutput(@"Number Present").AsNumber().WithFilter();
			ctx.DesignOutput(@"Number Total").AsNumber().WithFilter();
			ctx.DesignOutput(@"Number Unknown").AsNumber().WithFilter();
			ctx.DesignOutput(@"Percent Compliant").AsNumber().WithFilter();
			ctx.DesignOutput(@"Permitted Uses").AsNumber().WithFilter();
			ctx.DesignOutput(@"Platform Category Instance Unique IDs").AsString();
			ctx.DesignOutput(@"Platform Type").AsNumber().WithFilter();
			ctx.DesignOutput(@"Requires Exclusive Handling").AsString().WithFilter(Relation.EQUALTO).WithBooleanBrowser();
			ctx.DesignOutput(@"Revision Number").AsNumber().WithFilter();
			ctx.DesignOutput(@"Secured Scope Names").AsString();
			ctx.DesignOutput(@"SEDO Object Version").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"Severity").AsNumber().WithFilter();
			ctx.DesignOutput(@"Severity Name").AsString().WithFilter(Relation.LIKE);
			// Size is the only output bound with LongProperty rather than UnsignedIntegerProperty.
			ctx.DesignOutput(@"Size").AsNumber().WithFilter();
			ctx.DesignOutput(@"Source Site").AsString().WithFilter(Relation.LIKE);
			ctx.DesignOutput(@"Update Locales").AsString();
			ctx.DesignOutput(@"PowerShell Warnings").AsString();
        }
        #endregion
        #region Bindings
        #region InputBindings
        /// <summary>
        /// Iterator property: every enumeration yields new binding objects. Each pairs a cmdlet
        /// parameter with the DoDesign input name given to To().
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
				// The "Software Update ID" input is designed AsString but bound here as an integer
				// parameter named Id.
				yield return BindInput.IntegerParameter("Id").To("Software Update ID");
				yield return BindInput.StringParameter("Name").To("Name");
				// Both update group inputs are bound as string list parameters rather than single
				// strings.
				yield return BindInput.StringListParameter("UpdateGroupId").To("Update Group ID");
				yield return BindInput.StringListParameter("UpdateGroupName").To("Update Group Name");
            }
        }
        #endregion InputBindings
        #region OutputBindings
        /// <summary>
        /// Iterator property that maps result object properties to published names. DoExecute
        /// enumerates it twice, once to build the filter and once for the publisher, so both steps
        /// work from identical mappings.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
				// LocalizedDisplayName is bound twice, here for "Name" and again for "Localized
				// Display Name".
				yield return BindOutput.StringProperty("LocalizedDisplayName").To("Name");
				// CI_ID is read as an unsigned integer for the numeric "Software Update ID"
				// output. This is a separate binding from the integer Id input parameter.
				yield return BindOutput.UnsignedIntegerProperty("CI_ID").To("Software Update ID");
				yield return BindOutput.StringProperty("ApplicabilityCondition").To("Applicability Condition");
				yield return BindOutput.StringProperty("ArticleID").To("Article ID");
				yield return BindOutput.StringProperty("BulletinID").To("Bulletin ID");
				// StringListProperty bindings correspond to the list outputs that DoDesign
				// declares as strings without filters.
				yield return BindOutput.StringListProperty("CategoryInstance_UniqueIDs").To("Category Instance Unique IDs");
				yield return BindOutput.StringProperty("CI_UniqueID").To("CI Unique ID");
				yield return BindOutput.UnsignedIntegerProperty("CIType_ID").To("CI Type ID");
				yield return BindOutput.UnsignedIntegerProperty("CIVersion").To("CI Version");
				yield return BindOutput.StringProperty("CreatedBy").To("Created By");
				yield return BindOutput.UnsignedIntegerProperty("CustomSeverity").To("Custom Severity");
				yield return BindOutput.StringProperty("CustomSeverityName").To("Custom Severity Name");
				yield return BindOutput.DateTimeProperty("DateCreated").To("Date Created");
				yield return BindOutput.DateTimeProperty("DateLastModified").To("Date Last Modified");
				yield return BindOutput.DateTimeProperty("DatePosted").To("Date Posted");
				yield return BindOutput.DateTimeProperty("DateRevised").To("Date Revised");
				yield return BindOutput.DateTimeProperty("EffectiveDate").To("Effective Date");
				yield return BindOutput.UnsignedIntegerProperty("ExecutionContext").To("Execution Context");
				yield return BindOutput.BoolProperty("IsBundle").To("Is Bundle");
				yield return BindOutput.BoolProperty("IsContentProvisioned").To("Is Content Provisioned");
				yield return BindOutput.BoolProperty("IsDeployable").To("Is Deployable");
				yield return BindOutput.BoolProperty("IsDeployed").To("Is Deployed");
				yield return BindOutput.BoolProperty("IsDigest").To("Is Digest");
				yield return BindOutput.BoolProperty("IsEnabled").To("Is Enabled");
				yield return BindOutput.BoolProperty("IsExpired").To("Is Expired");
				yield return BindOutput.BoolProperty("IsHidden").To("Is Hidden");
				yield return BindOutput.BoolProperty("IsLatest").To("Is Latest");
				yield return BindOutput.BoolProperty("IsMetadataOnlyUpdate").To("Is Metadata Only Update");
				yield return BindOutput.BoolProperty("IsOfflineServiceable").To("Is Offline Serviceable");
				yield return BindOutput.BoolProperty("IsQuarantined").To("Is Quarantined");
				yield return BindOutput.BoolProperty("IsSuperseded").To("Is Superseded");
				yield return BindOutput.BoolProperty("IsUserDefined").To("Is User Defined");
				yield return BindOutput.BoolProperty("IsVersionCompatible").To("Is Version Compatible");
				yield return BindOutput.StringProperty("LastModifiedBy").To("Last Modified By");
				yield return BindOutput.DateTimeProperty("LastStatusTime").To("Last Status Time");
				yield return BindOutput.StringListProperty("LocalizedCategoryInstanceNames").To("Localized Category Instance Names");
				yield return BindOutput.StringProperty("LocalizedDescription").To("Localized Description");
				// Second binding of LocalizedDisplayName, which gives "Localized Display Name" the
				// same value as "Name".
				yield return BindOutput.StringProperty("LocalizedDisplayName").To("Localized Display Name");
				yield return BindOutput.StringProperty("LocalizedInformativeURL").To("Localized Informative URL");
				yield return BindOutput.UnsignedIntegerProperty("LocalizedPropertyLocaleID").To("Localized Property Locale ID");
				yield return BindOutput.UnsignedIntegerProperty("MaxExecutionTime").To("Max Execution Time");
				yield return BindOutput.UnsignedIntegerProperty("ModelID").To("Model ID");
				yield return BindOutput.StringProperty("ModelName").To("Model Name");
				yield return BindOutput.UnsignedIntegerProperty("NumMissing").To("Number Missing");
				yield return BindOutput.UnsignedIntegerProperty("NumNotApplicable").To("Number Not Applicable");
				yield return BindOutput.UnsignedIntegerProperty("NumPresent").To("Number Present");
				yield return BindOutput.UnsignedIntegerProperty("NumTotal").To("Number Total");
				yield return BindOutput.UnsignedIntegerProperty("NumUnknown").To("Number Unknown");
				yield return BindOutput.UnsignedIntegerProperty("PercentCompliant").To("Percent Compliant");
				yield return BindOutput.UnsignedIntegerProperty("PermittedUses").To("Permitted Uses");
				yield return BindOutput.StringListProperty("PlatformCategoryInstance_UniqueIDs").To("Platform Category Instance Unique IDs");
				yield return BindOutput.UnsignedIntegerProperty("PlatformType").To("Platform Type");
				yield return BindOutput.BoolProperty("RequiresExclusiveHandling").To("Requires Exclusive Handling");
				yield return BindOutput.UnsignedIntegerProperty("RevisionNumber").To("Revision Number");
				yield return BindOutput.StringListProperty("SecuredScopeNames").To("Secured Scope Names");
				yield return BindOutput.StringProperty("SedoObjectVersion").To("SEDO Object Version");
				yield return BindOutput.UnsignedIntegerProperty("Severity").To("Severity");
				yield return BindOutput.StringProperty("SeverityName").To("Severity Name");
				// Size is read with LongProperty, matching the one numeric output in DoDesign that
				// is not bound as an unsigned integer.
				yield return BindOutput.LongProperty("Size").To("Size");
				yield return BindOutput.StringProperty("SourceSite").To("Source Site");
				yield return BindOutput.StringListProperty("UpdateLocales").To("Update Locales");
            }
        }
        #endregion OutputBindings
        #endregion Bindings
        /// <summary>
        /// Runs in three steps: build the filter string, build the request with that filter, then
        /// execute it through ctx.PsGateway. The results are returned wrapped in a
        /// PsObjectPublisher together with OutputBindings.
        /// </summary>
        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // The filters set on the activity are converted using OutputBindings as the lookup, so
            // a filterable output name in DoDesign is expected to have a binding there.
            var filterString = FilterBuilder.Instance(OutputBindings)
                .Build(ctx.ActivityFilters);
        	// The filter is attached after BuildPsRequest has bound the inputs and added Fast.
        	var psRequest = BuildPsRequest(ctx)
                .WithFilter(filterString);
            // ItemCountPublishName must equal the "Software Update Count" output declared in
            // DoDesign for the count to land on that output.
            return new PsObjectPublisher(ctx.PsGateway.Execute(psRequest), OutputBindings){ItemCountPublishName = "Software Update Count"} ;
        }
        /// <summary>
        /// Builds a Get-CMSoftwareUpdate request from the context's input values through
        /// InputBindings, then adds the Fast parameter to the built request.
        /// </summary>
        private static PsRequest BuildPsRequest(IInputContext ctx)
        {
            var psRequest = new PsRequestBuilder("Get-CMSoftwareUpdate")
                .BindInputs(InputBindings, ctx)
                .Build();
			// Fast is set to true on every request, whichever inputs were supplied.
			psRequest.AddParameter("Fast", true);
            return psRequest;
        }
        /// <summary>
        /// This override adds no checks of its own.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
        }
    }
}
