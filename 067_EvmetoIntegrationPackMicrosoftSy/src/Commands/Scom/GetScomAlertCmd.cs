/*
 * Defines an Orchestrator activity that lists SCOM alerts by running the Get-ScomAlert PowerShell
 * command. DoDesign declares optional string inputs and the published fields, most of which carry
 * filter relations. InputBindings maps activity inputs to command parameters, and OutputBindings
 * maps properties of each returned object to published names. At run time DoExecute turns the
 * activity's filters into a command filter with the help of OutputBindings, builds the request
 * from InputBindings, runs it through the PowerShell gateway and wraps the results in a publisher
 * that also publishes the item count. The published names in the bindings repeat the names
 * declared in DoDesign, so a rename has to be made in both places.
 */
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.PsGateway;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom
{
    public class GetScomAlertCmd : ActivityCommand
    {
        /// <summary>
        /// Relation values are combined with bitwise OR into one set, so this constant offers every
        /// text comparison, including pattern matching, on the fields it is attached to.
        /// </summary>
        private const Relation StringRelations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains |
                                                 Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith |
                                                 Relation.MatchesPattern | Relation.DoesNotMatchPattern;

        /// <summary>
        /// Equal and not-equal only; it is given to the two fields that OutputBindings reads as
        /// bool properties, Is Monitor Alert and Monitoring Object In Maintenance Mode, where text
        /// matching has no use.
        /// </summary>
        private const Relation EqualityRelations = Relation.EqualTo | Relation.NotEqualTo;

        /// <summary>
        /// Declares the activity's contract: optional filter inputs, one output per alert property
        /// bound in OutputBindings, plus the count and the warnings text.
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            // None of these inputs is required, so the activity can run with every one left blank.
            ctx.DesignInput("Last Modified By").AsString().NotRequired();
            ctx.DesignInput("Name").AsString().NotRequired();
            ctx.DesignInput("Owner").AsString().NotRequired();
            ctx.DesignInput("Resolution State").AsString().NotRequired();
            ctx.DesignInput("Resolved By").AsString().NotRequired();
            ctx.DesignInput("Health State").AsString().NotRequired();
            ctx.DesignInput("Priority").AsString().NotRequired();
            ctx.DesignInput("Severity").AsString().NotRequired();
            ctx.DesignInput("Id").AsString().NotRequired();

            // Alert Count has no entry in OutputBindings; DoExecute fills it through the
            // publisher's ItemCountPublishName instead.
            ctx.DesignOutput("Alert Count").AsNumber();
            ctx.DesignOutput("Id").AsString();
            ctx.DesignOutput("Name").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Description").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Unformatted Description").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Monitoring Object Id").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Monitoring Class Id").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Class Id").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Monitoring Object Display Name").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Monitoring Object Name").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Monitoring Object Path").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Monitoring Object Full Name").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Is Monitor Alert").AsString().WithFilter(EqualityRelations);
            ctx.DesignOutput("Problem Id").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Monitoring Rule Id").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Rule Id").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Resolution State").AsNumber().WithFilter(StringRelations);
            ctx.DesignOutput("Priority").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Severity").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Category").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Owner").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Resolved By").AsString().WithFilter(StringRelations);
            // Date fields take the date-time filter rather than a Relation set, so users compare
            // them as dates and not as text.
            ctx.DesignOutput("Time Raised").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Time Added").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Last Modified By").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Time Resolved").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("TimeResolutionStateLastModified").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Field 1").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Field 2").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Field 3").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Field 4").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Field 5").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Field 6").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Field7").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Field 8").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Field 9").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Field 10").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Ticket Id").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Context").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Connector Id").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Last Modified By Non Connector").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Monitoring Object In Maintenance Mode").AsString().WithFilter(EqualityRelations);
            ctx.DesignOutput("Monitoring Object Health State").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Connector Status").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Repeat Count").AsNumber().AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Netbios Computer Name").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Netbios Domain Name").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Principal Name").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Site Name").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Maintenance Mode Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("State Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Parameters").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Tfs Work Item Id").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Tfs Work Item Owner").AsString().WithFilter(StringRelations);
            // Management Group is published without a filter, unlike Management Group Id below it.
            ctx.DesignOutput("Management Group").AsString();
            ctx.DesignOutput("Management Group Id").AsString().WithFilter(StringRelations);

            // PowerShell Warnings has no property binding in this class and no filter.
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }

        /// <summary>
        /// Each entry pairs a Get-ScomAlert parameter name with the activity input that feeds it;
        /// all are list parameters, and Resolution State is the one bound as an integer list.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringListParameter("LastModifiedBy").To("Last Modified By");
                yield return BindInput.StringListParameter("Name").To("Name");
                yield return BindInput.StringListParameter("Owner").To("Owner");
                yield return BindInput.IntegerListParameter("ResolutionState").To("Resolution State");
                yield return BindInput.StringListParameter("ResolvedBy").To("Resolved By");
                yield return BindInput.StringListParameter("HealthState").To("Health State");
                yield return BindInput.StringListParameter("Priority").To("Priority");
                yield return BindInput.StringListParameter("Severity").To("Severity");
                yield return BindInput.StringListParameter("Id").To("Id");
                // The credential binding joins two inputs, the SCOM user and its password, into
                // the single Credential parameter.
                yield return BindInput.StringListParameter("ComputerName").To("Computer Name");
                yield return BindInput.CredentialParameter("Credential").To("SCOM User", "SCOM User Password");
            }
        }

        /// <summary>
        /// Maps each property name on a returned alert object to the published name; the binding
        /// kind (string, bool, integer, date-time or string list) sets how the property is read.
        /// Because this is an iterator property, each read builds fresh binding objects, and
        /// DoExecute reads it twice.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("Id").To("Id");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("Description").To("Description");
                yield return BindOutput.StringProperty("UnformattedDescription").To("Unformatted Description");
                yield return BindOutput.StringProperty("MonitoringObjectId").To("Monitoring Object Id");
                yield return BindOutput.StringProperty("MonitoringClassId").To("Monitoring Class Id");
                yield return BindOutput.StringProperty("ClassId").To("Class Id");
                yield return BindOutput.StringProperty("MonitoringObjectDisplayName").To("Monitoring Object Display Name");
                yield return BindOutput.StringProperty("MonitoringObjectName").To("Monitoring Object Name");
                yield return BindOutput.StringProperty("MonitoringObjectPath").To("Monitoring Object Path");
                yield return BindOutput.StringProperty("MonitoringObjectFullName").To("Monitoring Object Full Name");
                // Read as a bool, which matches the equality-only relations designed for this
                // field.
                yield return BindOutput.BoolProperty("IsMonitorAlert").To("Is Monitor Alert");
                yield return BindOutput.StringProperty("ProblemId").To("Problem Id");
                yield return BindOutput.StringProperty("MonitoringRuleId").To("Monitoring Rule Id");
                yield return BindOutput.StringProperty("RuleId").To("Rule Id");
                yield return BindOutput.IntegerProperty("ResolutionState").To("Resolution State");
                yield return BindOutput.StringProperty("Priority").To("Priority");
                yield return BindOutput.StringProperty("Severity").To("Severity");
                yield return BindOutput.StringProperty("Category").To("Category");
                yield return BindOutput.StringProperty("Owner").To("Owner");
                yield return BindOutput.StringProperty("ResolvedBy").To("Resolved By");
                yield return BindOutput.DateTimeProperty("TimeRaised").To("Time Raised");
                yield return BindOutput.DateTimeProperty("TimeAdded").To("Time Added");
                yield return BindOutput.DateTimeProperty("LastModified").To("Last Modified");
                yield return BindOutput.StringProperty("LastModifiedBy").To("Last Modified By");
                yield return BindOutput.DateTimeProperty("TimeResolved").To("Time Resolved");
                yield return BindOutput.StringProperty("TimeResolutionStateLastModified").To("TimeResolutionStateLastModified");
                yield return BindOutput.StringProperty("CustomField1").To("Custom Field 1");
                yield return BindOutput.StringProperty("CustomField2").To("Custom Field 2");
                yield return BindOutput.StringProperty("CustomField3").To("Custom Field 3");
                yield return BindOutput.StringProperty("CustomField4").To("Custom Field 4");
                yield return BindOutput.StringProperty("CustomField5").To("Custom Field 5");
                yield return BindOutput.StringProperty("CustomField6").To("Custom Field 6");
                yield return BindOutput.StringProperty("CustomField7").To("Custom Field7");
                yield return BindOutput.StringProperty("CustomField8").To("Custom Field 8");
                yield return BindOutput.StringProperty("CustomField9").To("Custom Field 9");
                yield return BindOutput.StringProperty("CustomField10").To("Custom Field 10");
                yield return BindOutput.StringProperty("TicketId").To("Ticket Id");
                yield return BindOutput.StringProperty("Context").To("Context");
                yield return BindOutput.StringProperty("ConnectorId").To("Connector Id");
                yield return BindOutput.DateTimeProperty("LastModifiedByNonConnector").To("Last Modified By Non Connector");
                yield return BindOutput.BoolProperty("MonitoringObjectInMaintenanceMode").To("Monitoring Object In Maintenance Mode");
                yield return BindOutput.StringProperty("MonitoringObjectHealthState").To("Monitoring Object Health State");
                yield return BindOutput.StringProperty("ConnectorStatus").To("Connector Status");
                yield return BindOutput.IntegerProperty("RepeatCount").To("Repeat Count");
                yield return BindOutput.StringProperty("NetbiosComputerName").To("Netbios Computer Name");
                yield return BindOutput.StringProperty("NetbiosDomainName").To("Netbios Domain Name");
                yield return BindOutput.StringProperty("PrincipalName").To("Principal Name");
                yield return BindOutput.StringProperty("SiteName").To("Site Name");
                yield return BindOutput.DateTimeProperty("MaintenanceModeLastModified").To("Maintenance Mode Last Modified");
                yield return BindOutput.DateTimeProperty("StateLastModified").To("State Last Modified");
                // Parameters is the one property read as a list of strings.
                yield return BindOutput.StringListProperty("Parameters").To("Parameters");
                yield return BindOutput.StringProperty("TfsWorkItemId").To("Tfs Work Item Id");
                yield return BindOutput.StringProperty("TfsWorkItemOwner").To("Tfs Work Item Owner");
                yield return BindOutput.StringProperty("ManagementGroup").To("Management Group");
                yield return BindOutput.StringProperty("ManagementGroupId").To("Management Group Id");
            }
        }


        /// <summary>
        /// Runs the query and returns a publisher; the filter has to be built before the request so
        /// that it can be attached to it.
        /// </summary>
        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // The filter builder receives OutputBindings so it can relate filters set on published
            // names such as "Monitoring Object Name" to the properties behind them such as
            // MonitoringObjectName.
            string cmdFilter = FilterBuilder.Instance(OutputBindings).Build(ctx.ActivityFilters);
            // Attaching the built filter sends it along with the command call instead of leaving
            // all filtering to the publisher.
            PsRequest psRequest = BuildPsRequest(ctx).WithFilter(cmdFilter);
            // A second enumeration of OutputBindings gives the publisher its own binding objects;
            // each returned object becomes one published item, and their number goes out as "Alert
            // Count".
            return new PsObjectPublisher(ctx.PsGateway.Execute(psRequest), OutputBindings)
                   {
                       ItemCountPublishName = "Alert Count"
                   };
        }

        /// <summary>
        /// Takes only the input side of the context, since building the request needs input values
        /// alone.
        /// </summary>
        private static PsRequest BuildPsRequest(IInputContext ctx)
        {
            // The request names the command directly; no script text is assembled here.
            PsRequestBuilder builder = new PsRequestBuilder("Get-ScomAlert");
            builder.BindInputs(InputBindings, ctx);

            return builder.Build();
        }

        /// <summary>
        /// Nothing is checked, because every input this activity declares is optional.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        { }
    }
}
