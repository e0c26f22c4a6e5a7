/*
 * Defines three Orchestrator activities that drive Configuration Manager cmdlets through a
 * PowerShell gateway. Each command declares its designer inputs and outputs in DoDesign and checks
 * required inputs in Validate. In DoExecute it builds a PsRequest naming a cmdlet and hands it to
 * ctx.PsGateway. The group query maps designer inputs to cmdlet parameters through InputBindings.
 * It maps properties of returned objects back to published output names through OutputBindings,
 * which also feed the filter built from the activity's filters. The import and remove commands run
 * their cmdlet and return a NullPublisher instead of wrapping the gateway's result.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    /// <summary>
    ///     Retrieves information about one or more software update groups.
    /// </summary>
    public class GetSoftwareUpdateGroupCmd : ActivityCommand
    {
        /// <summary>
        /// Both inputs are optional, so the query may run with neither, one or both. Each output's
        /// filter relations follow its kind: text outputs get the eight text relations, numeric
        /// outputs the six comparisons, yes/no outputs only EqualTo and NotEqualTo with a boolean
        /// browser, and dates a date-time filter.
        /// </summary>
        protected override void DoDesign( IDesignContext ctx )
        {
            // This input name is the same as an output name, but the two are separate
            // declarations; InputBindings sends this input to the cmdlet's Id parameter as a
            // string list.
            ctx.DesignInput( "Software Update Group ID" ).AsString().NotRequired();
            ctx.DesignInput( "Name" ).AsString().NotRequired();

            // No entry in OutputBindings produces this value; DoExecute fills it by naming it as
            // the publisher's ItemCountPublishName.
            ctx.DesignOutput( "Software Update Group Count" ).AsNumber();
            // Fed from the LocalizedDisplayName property, which also feeds Localized Display Name,
            // so both outputs carry the same value.
            ctx.DesignOutput( "Name" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            ctx.DesignOutput( "Software Update Group ID" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Applicability Condition" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            ctx.DesignOutput( "Associated AutoRule ID" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            // List-valued outputs such as this one are bound with StringListProperty or
            // ListProperty and are declared without WithFilter, so the designer offers no
            // relations for them.
            ctx.DesignOutput( "Category Instance Unique IDs" ).AsString();
            ctx.DesignOutput( "CI Type ID" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "CI Version" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "CI Unique ID" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            // Yes/no outputs are declared as strings with a boolean browser, while OutputBindings
            // reads their properties with BoolProperty; their filters allow only equality and
            // inequality.
            ctx.DesignOutput( "Contains Expired Updates" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Contains Superseded Updates" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Created By" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            // Date outputs use WithDateTimeFilter instead of an explicit relation list.
            ctx.DesignOutput( "Date Created" ).AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput( "Date Last Modified" ).AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput( "Effective Date" ).AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput( "EULA Accepted" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "EULA Exists" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "EULA SignoffDate" ).AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput( "EULA SignoffUser" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            ctx.DesignOutput( "Execution Context" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Is Bundle" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is Deployed" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is Digest" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is Enabled" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is Expired" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is Hidden" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is Latest" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is Provisioned" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is Quarantined" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is Superseded" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is User Defined" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Is Version Compatible" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo ).WithBooleanBrowser();
            ctx.DesignOutput( "Last Modified By" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            ctx.DesignOutput( "Last Status Time" ).AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput( "Localized Category Instance Names" ).AsString();
            ctx.DesignOutput( "Localized Description" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            ctx.DesignOutput( "Localized Display Name" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            ctx.DesignOutput( "Localized Informative URL" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            ctx.DesignOutput( "Localized Property Locale ID" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Model ID" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Model Name" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            ctx.DesignOutput( "Number Of Collections Deployed" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Number Compliant" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Number Non-Compliant" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Number Total" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Number Unknown" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Percent Compliant" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Permitted Uses" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Platform Category Instance Unique IDs" ).AsString();
            ctx.DesignOutput( "Platform Type" ).AsNumber().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo );
            ctx.DesignOutput( "Secured Scope Names" ).AsString();
            ctx.DesignOutput( "SEDO Object Version" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            ctx.DesignOutput( "Source Site" ).AsString().WithFilter( Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern );
            ctx.DesignOutput( "Updates" ).AsString();

            // Declared by every command in this file; none of the bindings in this class map to
            // it.
            ctx.DesignOutput( "PowerShell Warnings" ).AsString();
        }

        /// <summary>
        /// Maps designer inputs to Get-CMSoftwareUpdateGroup parameters; BuildPsRequest hands them
        /// to the request builder together with the input context. Because this is an iterator,
        /// each read of the property yields new binding objects.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                // The Name input goes to the cmdlet's Name parameter as a single string.
                yield return BindInput.StringParameter( "Name" )
                                      .To( "Name" );
                // The single ID text is passed as a string-list parameter named Id.
                yield return BindInput.StringListParameter( "Id" )
                                      .To( "Software Update Group ID" );
            }
        }

        /// <summary>
        /// Maps properties of each returned object to the output names declared in DoDesign; each
        /// binding also chooses how the property value is read (string, unsigned integer, bool,
        /// date-time or list). DoExecute reads this property twice, once for the filter and once
        /// for the publisher, and each read runs the iterator again.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty( "LocalizedDisplayName" )
                                       .To( "Name" );
                // The numeric CI_ID property is published under the same name that the ID input
                // uses.
                yield return BindOutput.UnsignedIntegerProperty( "CI_ID" )
                                       .To( "Software Update Group ID" );
                yield return BindOutput.StringProperty( "ApplicabilityCondition" )
                                       .To( "Applicability Condition" );
                yield return BindOutput.UnsignedIntegerProperty( "AssociatedAutoRuleID" )
                                       .To( "Associated AutoRule ID" );
                yield return BindOutput.StringListProperty( "CategoryInstance_UniqueIDs" )
                                       .To( "Category Instance Unique IDs" );
                yield return BindOutput.StringProperty( "CI_UniqueID" )
                                       .To( "CI Unique ID" );
                yield return BindOutput.UnsignedIntegerProperty( "CIType_ID" )
                                       .To( "CI Type ID" );
                yield return BindOutput.UnsignedIntegerProperty( "CIVersion" )
                                       .To( "CI Version" );
                yield return BindOutput.BoolProperty( "ContainsExpiredUpdates" )
                                       .To( "Contains Expired Updates" );
                yield return BindOutput.BoolProperty( "ContainsSupersededUpdates" )
                                       .To( "Contains Superseded Updates" );
                yield return BindOutput.StringProperty( "CreatedBy" )
                                       .To( "Created By" );
                yield return BindOutput.DateTimeProperty( "DateCreated" )
                                       .To( "Date Created" );
                yield return BindOutput.DateTimeProperty( "DateLastModified" )
                                       .To( "Date Last Modified" );
                yield return BindOutput.DateTimeProperty( "EffectiveDate" )
                                       .To( "Effective Date" );
                yield return BindOutput.UnsignedIntegerProperty( "EULAAccepted" )
                                       .To( "EULA Accepted" );
                yield return BindOutput.BoolProperty( "EULAExists" )
                                       .To( "EULA Exists" );
                yield return BindOutput.DateTimeProperty( "EULASignoffDate" )
                                       .To( "EULA SignoffDate" );
                yield return BindOutput.StringProperty( "EULASignoffUser" )
                                       .To( "EULA SignoffUser" );
                yield return BindOutput.UnsignedIntegerProperty( "ExecutionContext" )
                                       .To( "Execution Context" );
                yield return BindOutput.BoolProperty( "IsBundle" )
                                       .To( "Is Bundle" );
                yield return BindOutput.BoolProperty( "IsDeployed" )
                                       .To( "Is Deployed" );
                yield return BindOutput.BoolProperty( "IsDigest" )
                                       .To( "Is Digest" );
                yield return BindOutput.BoolProperty( "IsEnabled" )
                                       .To( "Is Enabled" );
                yield return BindOutput.BoolProperty( "IsExpired" )
                                       .To( "Is Expired" );
                yield return BindOutput.BoolProperty( "IsHidden" )
                                       .To( "Is Hidden" );
                yield return BindOutput.BoolProperty( "IsLatest" )
                                       .To( "Is Latest" );
                yield return BindOutput.BoolProperty( "IsProvisioned" )
                                       .To( "Is Provisioned" );
                yield return BindOutput.BoolProperty( "IsQuarantined" )
                                       .To( "Is Quarantined" );
                yield return BindOutput.BoolProperty( "IsSuperseded" )
                                       .To( "Is Superseded" );
                yield return BindOutput.BoolProperty( "IsUserDefined" )
                                       .To( "Is User Defined" );
                yield return BindOutput.BoolProperty( "IsVersionCompatible" )
                                       .To( "Is Version Compatible" );
                yield return BindOutput.StringProperty( "LastModifiedBy" )
                                       .To( "Last Modified By" );
                yield return BindOutput.DateTimeProperty( "LastStatusTime" )
                                       .To( "Last Status Time" );
                yield return BindOutput.StringListProperty( "LocalizedCategoryInstanceNames" )
                                       .To( "Localized Category Instance Names" );
                yield return BindOutput.StringProperty( "LocalizedDescription" )
                                       .To( "Localized Description" );
                // This is the second binding for LocalizedDisplayName; the Name binding above
                // reads the same property.
                yield return BindOutput.StringProperty( "LocalizedDisplayName" )
                                       .To( "Localized Display Name" );
                yield return BindOutput.StringProperty( "LocalizedInformativeURL" )
                                       .To( "Localized Informative URL" );
                yield return BindOutput.UnsignedIntegerProperty( "LocalizedPropertyLocaleID" )
                                       .To( "Localized Property Locale ID" );
                yield return BindOutput.UnsignedIntegerProperty( "ModelID" )
                                       .To( "Model ID" );
                yield return BindOutput.StringProperty( "ModelName" )
                                       .To( "Model Name" );
                yield return BindOutput.UnsignedIntegerProperty( "NumberOfCollectionsDeployed" )
                                       .To( "Number Of Collections Deployed" );
                yield return BindOutput.UnsignedIntegerProperty( "NumCompliant" )
                                       .To( "Number Compliant" );
                yield return BindOutput.UnsignedIntegerProperty( "NumNonCompliant" )
                                       .To( "Number Non-Compliant" );
                yield return BindOutput.UnsignedIntegerProperty( "NumTotal" )
                                       .To( "Number Total" );
                yield return BindOutput.UnsignedIntegerProperty( "NumUnknown" )
                                       .To( "Number Unknown" );
                yield return BindOutput.UnsignedIntegerProperty( "PercentCompliant" )
                                       .To( "Percent Compliant" );
                yield return BindOutput.UnsignedIntegerProperty( "PermittedUses" )
                                       .To( "Permitted Uses" );
                yield return BindOutput.StringListProperty( "PlatformCategoryInstance_UniqueIDs" )
                                       .To( "Platform Category Instance Unique IDs" );
                yield return BindOutput.UnsignedIntegerProperty( "PlatformType" )
                                       .To( "Platform Type" );
                yield return BindOutput.StringListProperty( "SecuredScopeNames" )
                                       .To( "Secured Scope Names" );
                yield return BindOutput.StringProperty( "SedoObjectVersion" )
                                       .To( "SEDO Object Version" );
                yield return BindOutput.StringProperty( "SourceSite" )
                                       .To( "Source Site" );
                // Updates is read with ListProperty, unlike the StringListProperty bindings above.
                yield return BindOutput.ListProperty( "Updates" )
                                       .To( "Updates" );
            }
        }

        /// <summary>
        /// Runs the query in three steps: build a filter from the activity's filters, attach it to
        /// the request, then run the request and wrap the result for publishing.
        /// </summary>
        protected override IPsObjectPublisher DoExecute( IExecuteContext ctx )
        {
            // FilterBuilder gets the output bindings as its reference when building from
            // ctx.ActivityFilters, which are stated against the published output names.
            var filter = FilterBuilder.Instance( OutputBindings )
                                      .Build( ctx.ActivityFilters );

            // The filter is attached before execution, so it goes to the gateway with the cmdlet
            // call.
            PsRequest request = BuildPsRequest( ctx ).WithFilter( filter );
            // The publisher gets the raw gateway result and the output bindings; its item count
            // goes to the Software Update Group Count output, which has no binding of its own.
            return new PsObjectPublisher( ctx.PsGateway.Execute( request ), OutputBindings ) { ItemCountPublishName = "Software Update Group Count" };
        }

        /// <summary>
        /// Only input values are read here, so it takes the narrower IInputContext; DoExecute
        /// passes its IExecuteContext in. BindInputs turns the bound inputs into cmdlet parameters.
        /// </summary>
        private static PsRequest BuildPsRequest( IInputContext ctx )
        {
            var builder = new PsRequestBuilder( "Get-CMSoftwareUpdateGroup" );
            builder.BindInputs( InputBindings, ctx );
            return builder.Build();
        }

        /// <summary>
        /// Both inputs are optional, so nothing is checked before execution.
        /// </summary>
        protected override void Validate( IExecuteContext ctx ) {}
    }

    /// <summary>
    ///     Imports computer information into Configuration Manager.
    /// </summary>
    public class ImportComputerCmd : ActivityCommand
    {
        /// <summary>
        /// Only Computer Name and MAC Address are declared without NotRequired, and Validate checks
        /// exactly those two.
        /// </summary>
        protected override void DoDesign( IDesignContext ctx )
        {
            ctx.DesignInput( "Computer Name" ).AsString();
            ctx.DesignInput( "MAC Address" ).AsString();
            ctx.DesignInput( "Collection Name" ).AsString().NotRequired();
            ctx.DesignInput( "Source Computer Name" ).AsString().NotRequired();
            ctx.DesignInput( "System Management Bios GUID" ).AsString().NotRequired();
            // The choices come from a fixed list in the string resources; the chosen text is bound
            // to the cmdlet's UserAccountMigrationBehavior parameter.
            ctx.DesignInput( "User Account Migration Behavior" ).AsString().WithListBrowser( Strings.Sccm.Display.UserAccountMigrationBehaviorOptions.List ).NotRequired();
            ctx.DesignInput( "User Name" ).AsString().NotRequired();
            // Defaults to true and is bound to the MergeIfExist switch parameter rather than to a
            // value parameter.
            ctx.DesignInput( "Merge If Exists" ).AsBool().WithBoolBrowser().WithDefaultValue( true ).NotRequired();

            ctx.DesignOutput( "PowerShell Warnings" ).AsString();
        }

        /// <summary>
        /// Maps each designer input to an Import-CMComputerInformation parameter; BuildRequest
        /// applies them through PsRequestBuilder.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter( "CollectionName" )
                                      .To( "Collection Name" );
                yield return BindInput.StringParameter( "ComputerName" )
                                      .To( "Computer Name" );
                yield return BindInput.StringParameter( "MacAddress" )
                                      .To( "MAC Address" );
                yield return BindInput.StringParameter( "SmBiosGuid" )
                                      .To( "System Management Bios GUID" );
                yield return BindInput.StringParameter( "SourceComputerName" )
                                      .To( "Source Computer Name" );
                yield return BindInput.StringParameter( "UserAccountMigrationBehavior" )
                                      .To( "User Account Migration Behavior" );
                // User Name is declared as a single string in DoDesign but bound here as a
                // string-list parameter.
                yield return BindInput.StringListParameter( "UserName" )
                                      .To( "User Name" );
                yield return BindInput.SwitchParameter( "MergeIfExist" )
                                      .To( "Merge If Exists" );
            }
        }

        /// <summary>
        /// Runs the import only for its effect: the gateway's return value is dropped and a
        /// NullPublisher is returned, so none of the cmdlet's output reaches a publisher.
        /// </summary>
        protected override IPsObjectPublisher DoExecute( IExecuteContext ctx )
        {
            PsRequest request = BuildRequest( ctx );
            ctx.PsGateway.Execute( request );
            return new NullPublisher();
        }

        /// <summary>
        /// Follows the same pattern as the query's builder, but names Import-CMComputerInformation
        /// and uses the import bindings.
        /// </summary>
        private static PsRequest BuildRequest( IInputContext ctx )
        {
            var builder = new PsRequestBuilder( "Import-CMComputerInformation" );
            builder.BindInputs( InputBindings, ctx );
            return builder.Build();
        }

        /// <summary>
        /// Checks the two inputs that DoDesign declares without NotRequired before any request is
        /// built.
        /// </summary>
        protected override void Validate( IExecuteContext ctx )
        {
            ValidateRequiredInput( "Computer Name", ctx );
            ValidateRequiredInput( "MAC Address", ctx );
        }
    }

    /// <summary>
    ///     Removes a client from being managed by Configuration Manager.
    /// </summary>
    public class RemoveDeviceCmd : ActivityCommand
    {
        /// <summary>
        /// Both inputs are optional; BuildRequest adds a cmdlet parameter for each one that is
        /// present.
        /// </summary>
        protected override void DoDesign( IDesignContext ctx )
        {
            ctx.DesignInput( "Device ID" ).AsString().NotRequired();
            ctx.DesignInput( "Device Name" ).AsString().NotRequired();

            ctx.DesignOutput( "PowerShell Warnings" ).AsString();
        }

        /// <summary>
        /// Like the import command, this runs the removal for its effect and does not publish the
        /// cmdlet's output.
        /// </summary>
        protected override IPsObjectPublisher DoExecute( IExecuteContext ctx )
        {
            PsRequest request = BuildRequest( ctx );
            ctx.PsGateway.Execute( request );
            return new NullPublisher();
        }

        /// <summary>
        /// Builds the request directly rather than through bindings, so the device ID can be read
        /// as an integer. Example: Device ID 42 with no name gives Remove-CMDevice -Force
        /// -ResourceID 42. When both inputs are present, both ResourceID and Name are added.
        /// </summary>
        private static PsRequest BuildRequest( IExecuteContext ctx )
        {
            // Force is set on every request, so the cmdlet is not asked to confirm the removal.
            var request = PsRequest.Create( "Remove-CMDevice" )
                                   .WithSwitchParameter( "Force" );

            // ContainsInput guards each optional input, so an absent value adds no parameter; with
            // neither input present, the request carries only Force.
            if ( ctx.ContainsInput( "Device ID" ) )
            {
                // The ID text is read as a 32-bit integer and sent as ResourceID.
                int id = ctx["Device ID"].AsInt32();
                request.AddParameter( "ResourceID", id );
            }

            if ( ctx.ContainsInput( "Device Name" ) )
            {
                string name = ctx["Device Name"].AsString();
                request.AddParameter( "Name", name );
            }

            return request;
        }

        /// <summary>
        /// No inputs are required, so nothing is checked here.
        /// </summary>
        protected override void Validate( IExecuteContext ctx ) {}
    }
}
