/*
 * Exposes the Get-SCOMRule cmdlet as an Orchestrator activity. The flow matches the other SCOM
 * query commands: DoDesign declares the inputs and the filterable outputs, and DoExecute builds a
 * request from InputBindings and a filter from the activity filters. The gateway executes the
 * request, and a publisher maps the results through OutputBindings and counts them as "Rule
 * Count". The difference is the filter builder: the nested RuleFilterBuilder redirects any filter
 * on Condition Detection so that it compares the rule's ConditionDetection.Name rather than the
 * ConditionDetection property itself. Publishing still reads ConditionDetection directly.
 */
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom
{
    public class GetScomRuleCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Display Name").AsString().NotRequired();
            ctx.DesignInput("Name").AsString().NotRequired();

            // Not part of OutputBindings; DoExecute passes this same string as the publisher's
            // ItemCountPublishName.
            ctx.DesignOutput("Rule Count").AsNumber();

            ctx.DesignOutput("Category").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Comment").AsString().WithFilter(Relation.Any);
            // Filters on this output are renamed by RuleFilterBuilder to target
            // ConditionDetection.Name, while the published value still comes from
            // ConditionDetection.
            ctx.DesignOutput("Condition Detection").AsString().WithFilter(Relation.Any);
            // A string with a boolean browser and only Equal and NotEqual, but read through
            // BoolProperty; Has Non Category Override and Remotable follow the same pattern.
            ctx.DesignOutput("Confirm Delivery").AsString().WithFilter(Relation.Equal | Relation.NotEqual).WithBooleanBrowser();
            ctx.DesignOutput("Description").AsString().WithFilter(Relation.Any);
            // The only numeric property output here, so it alone offers ordering relations such as
            // GreaterThan and LessThanOrEqual, and it is read with IntegerProperty.
            ctx.DesignOutput("Discard Level").AsNumber().WithFilter(Relation.Equal | Relation.NotEqual | Relation.GreaterThan | Relation.GreaterThanOrEqual | Relation.LessThan | Relation.LessThanOrEqual);
            ctx.DesignOutput("Display Name").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Enabled").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Has Non Category Override").AsString().WithFilter(Relation.Equal | Relation.NotEqual).WithBooleanBrowser();
            ctx.DesignOutput("Id").AsString().WithFilter(Relation.Any);
            // Declared without a type or filter call, and read with the untyped Property in
            // OutputBindings.
            ctx.DesignOutput("Identifier");
            ctx.DesignOutput("Instance Name").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Language Code").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Last Modified").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Management Group").AsString();
            ctx.DesignOutput("Management Group Id").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Name").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Priority").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Remotable").AsString().WithFilter(Relation.Equal | Relation.NotEqual).WithBooleanBrowser();
            ctx.DesignOutput("Status").AsString().WithFilter(Relation.Any);
            ctx.DesignOutput("Target").AsString();
            ctx.DesignOutput("Time Added").AsDateTime().WithDateTimeFilter();
            ctx.DesignOutput("Xml Tag").AsString().WithFilter(Relation.Any);

            // Declared here but not mapped in OutputBindings.
            ctx.DesignOutput("PowerShell Warnings").AsString();
        }

        /// <summary>
        /// Each read of this iterator yields the four parameter bindings anew, with the user and
        /// password inputs combined into the single Credential parameter.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringListParameter("ComputerName").To("Computer Name");
                yield return BindInput.StringListParameter("DisplayName").To("Display Name");
                yield return BindInput.StringListParameter("Name").To("Name");
                yield return BindInput.CredentialParameter("Credential").To("SCOM User", "SCOM User Password");
            }
        }

        /// <summary>
        /// The To names here are the output names declared in DoDesign. Target and Identifier use
        /// the untyped Property, and Discard Level uses IntegerProperty.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("Category").To("Category");
                yield return BindOutput.StringProperty("Comment").To("Comment");
                yield return BindOutput.StringProperty("ConditionDetection").To("Condition Detection");
                yield return BindOutput.BoolProperty("ConfirmDelivery").To("Confirm Delivery");
                yield return BindOutput.StringProperty("Description").To("Description");
                yield return BindOutput.IntegerProperty("DiscardLevel").To("Discard Level");
                yield return BindOutput.StringProperty("DisplayName").To("Display Name");
                yield return BindOutput.StringProperty("Enabled").To("Enabled");
                yield return BindOutput.BoolProperty("HasNonCategoryOverride").To("Has Non Category Override");
                yield return BindOutput.StringProperty("Id").To("Id");
                yield return BindOutput.Property("Identifier").To("Identifier");
                yield return BindOutput.StringProperty("InstanceName").To("Instance Name");
                yield return BindOutput.StringProperty("LanguageCode").To("Language Code");
                yield return BindOutput.DateTimeProperty("LastModified").To("Last Modified");
                yield return BindOutput.StringProperty("ManagementGroup").To("Management Group");
                yield return BindOutput.StringProperty("ManagementGroupId").To("Management Group Id");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("Priority").To("Priority");
                yield return BindOutput.BoolProperty("Remotable").To("Remotable");
                yield return BindOutput.StringProperty("Status").To("Status");
                yield return BindOutput.Property("Target").To("Target");
                yield return BindOutput.DateTimeProperty("TimeAdded").To("Time Added");
                yield return BindOutput.StringProperty("XmlTag").To("Xml Tag");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // Uses RuleFilterBuilder instead of FilterBuilder so the Condition Detection filter is
            // rewritten before WithFilter attaches it. OutputBindings is enumerated here and again
            // for the publisher.
            var filter = RuleFilterBuilder.Instance(OutputBindings).Build(ctx.ActivityFilters);
            var request = BuildPsRequest(ctx).WithFilter(filter);
            var powerShellResponse = ctx.PsGateway.Execute(request);

            return new PsObjectPublisher(powerShellResponse, OutputBindings) { ItemCountPublishName = "Rule Count" };
        }

        /// <summary>
        /// Binds the declared inputs from the input context onto a Get-SCOMRule builder and returns
        /// the built request.
        /// </summary>
        private static PsRequest BuildPsRequest(IInputContext ctx)
        {
            var builder = new PsRequestBuilder("Get-SCOMRule");
            builder.BindInputs(InputBindings, ctx);
            return builder.Build();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // There aren't any users-entered values that require validation
        }

        /// <summary>
        /// A FilterBuilder that changes only how a filter's internal property name is resolved.
        /// Every other part of building the filter is left to the base class.
        /// </summary>
        public class RuleFilterBuilder : FilterBuilder
        {
            /// <summary>
            /// Creates a new builder on every call; nothing is cached between executions.
            /// </summary>
            public static RuleFilterBuilder Instance(IEnumerable<OutputBinding> outputBindings)
            {
                return new RuleFilterBuilder(outputBindings);
            }

            public RuleFilterBuilder(IEnumerable<OutputBinding> outputBindings) : base(outputBindings)
            {
            }

            /// <summary>
            /// Takes the base class's name for the filter and replaces it only when it equals the
            /// formatted ConditionDetection name. Both sides go through the same
            /// InternalNameFormat, so the comparison and the replacement use matching formats. Any
            /// other name is returned unchanged.
            /// </summary>
            protected override string GetInternalName(IFilterCriteria activityFilter)
            {
                var internalName = base.GetInternalName(activityFilter);

                if (internalName == FormatInternalName("ConditionDetection"))
                {
                    internalName = FormatInternalName("ConditionDetection.Name");
                }

                return internalName;
            }

            /// <summary>
            /// Applies the base class's InternalNameFormat to a property path with string.Format,
            /// so the name compared and the replacement are formatted in the same way as the base's
            /// names.
            /// </summary>
            private string FormatInternalName(string name)
            {
                return string.Format(InternalNameFormat, name);
            }
        }
    }
}
