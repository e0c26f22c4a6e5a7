/*
 * Defines a runbook activity that runs the Get-CMPackage PowerShell command and publishes each
 * returned package's properties as outputs. DoDesign declares two optional string inputs, the
 * published outputs and the filter relations each output offers. At run time, InputBindings maps
 * the inputs onto the command's Id and Name parameters. OutputBindings maps the returned object
 * properties onto the published names and also drives the filter built from the activity's
 * configured filters. The design names and the binding target names are plain strings that must
 * match exactly.
 */
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    /// <summary>
    /// Keeps design and binding in step only through shared published-data name strings, so
    /// renaming an output in DoDesign without changing its .To(...) target in OutputBindings breaks
    /// that link.
    /// </summary>
    public class GetPackageCmd : ActivityCommand
    {
        /// <summary>
        /// The relations are combined with bitwise OR into one Relation value. Numeric outputs are
        /// the only ones offered ordering comparisons such as GreaterThan.
        /// </summary>
        private const Relation NumberRelations =
            Relation.EqualTo | Relation.NotEqualTo |
            Relation.GreaterThan | Relation.GreaterThanOrEqualTo |
            Relation.LessThan | Relation.LessThanOrEqualTo;

        /// <summary>
        /// String outputs get equality, substring, prefix and suffix tests, and pattern tests, but
        /// no ordering comparisons.
        /// </summary>
        private const Relation StringRelations =
            Relation.EqualTo | Relation.NotEqualTo |
            Relation.Contains | Relation.DoesNotContain |
            Relation.StartsWith | Relation.EndsWith |
            Relation.MatchesPattern | Relation.DoesNotMatchPattern;

        /// <summary>
        /// Boolean outputs can only be tested for equality or inequality, since ordering and
        /// substring tests have no meaning for true or false.
        /// </summary>
        private const Relation BooleanRelations =
            Relation.EqualTo | Relation.NotEqualTo;

        #region Activity Design

        /// <summary>
        /// Declares all inputs and published outputs. Every output name except "Package Count"
        /// reappears as a .To(...) target in OutputBindings. "Package Count" is instead filled
        /// through ItemCountPublishName in DoExecute.
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            // Both inputs are optional, and Validate adds no check, so a run may supply neither.
            ctx.DesignInput("Package ID")
                .AsString()
                .NotRequired();

            ctx.DesignInput("Package Name")
                .AsString()
                .NotRequired();

            // Declared without a filter, so a runbook cannot filter on it. It is not in
            // OutputBindings and is set from the number of published items.
            ctx.DesignOutput("Package Count")
                .AsNumber();

            ctx.DesignOutput("Action In Progress")
                .AsNumber()
                .WithFilter(NumberRelations);

            ctx.DesignOutput("Description")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("Forced Disconnect Delay (Minutes)")
                .AsNumber()
                .WithFilter(NumberRelations);

            // Declared as a string output although bound through BoolProperty, and paired with a
            // boolean browser and only equality relations.
            ctx.DesignOutput("Forced Disconnect Enabled")
                .AsString()
                .WithFilter(BooleanRelations)
                .WithBooleanBrowser();

            ctx.DesignOutput("Forced Disconnect Number Retries")
                .AsNumber()
                .WithFilter(NumberRelations);

            ctx.DesignOutput("Ignore Address Schedule")
                .AsString()
                .WithFilter(BooleanRelations)
                .WithBooleanBrowser();

            ctx.DesignOutput("Language")
                .AsString()
                .WithFilter(StringRelations);

            // Date-time outputs use a dedicated date-time filter instead of one of the Relation
            // sets above.
            ctx.DesignOutput("Last Refresh Time")
                .AsDateTime()
                .WithDateTimeFilter();

            ctx.DesignOutput("Manufacturer")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("MIF File Name")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("MIF Name")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("MIF Publisher")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("MIF Version")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("Package Name")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("Package ID")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("Package Type")
                .AsNumber()
                .WithFilter(NumberRelations);

            ctx.DesignOutput("Package Flags")
                .AsNumber()
                .WithFilter(NumberRelations);

            ctx.DesignOutput("Package Source Flag")
                .AsNumber()
                .WithFilter(NumberRelations);

            ctx.DesignOutput("Package Source Path")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("Preferred Address Type")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("Priority")
                .AsNumber()
                .WithFilter(NumberRelations);

            ctx.DesignOutput("Refresh Package Source Flag")
                .AsString()
                .WithFilter(BooleanRelations)
                .WithBooleanBrowser();

            // The only output declared with no filter of any kind. It is also the only one bound
            // through ListProperty.
            ctx.DesignOutput("Refresh Schedule")
                .AsString();

            ctx.DesignOutput("Share Name")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("Share Type")
                .AsNumber()
                .WithFilter(NumberRelations);

            ctx.DesignOutput("Source Date")
                .AsDateTime()
                .WithDateTimeFilter();

            ctx.DesignOutput("Source Site")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("Source Version")
                .AsNumber()
                .WithFilter(NumberRelations);

            ctx.DesignOutput("Stored Package Path")
                .AsString()
                .WithFilter(StringRelations);

            ctx.DesignOutput("Stored Package Version")
                .AsNumber()
                .WithFilter(NumberRelations);

            ctx.DesignOutput("Version")
                .AsString()
                .WithFilter(StringRelations);

        }

        /// <summary>
        /// An iterator property, so every read builds new bindings lazily. It links "Package ID" to
        /// the command parameter Id and "Package Name" to Name; each target must equal an input
        /// name declared in DoDesign.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput
                   .StringParameter("Id")
                   .To("Package ID");
                yield return BindInput
                   .StringParameter("Name")
                   .To("Package Name");
            }
        }

        /// <summary>
        /// Also an iterator property, so DoExecute's two reads each enumerate it from the start and
        /// get new binding objects. Numeric outputs bind through UnsignedIntegerProperty, and the
        /// three boolean-browser outputs bind through BoolProperty.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings { get
            {
                yield return BindOutput
                   .UnsignedIntegerProperty("ActionInProgress")
                   .To("Action In Progress");
                yield return BindOutput
                   .StringProperty("Description")
                   .To("Description");
                yield return BindOutput
                   .UnsignedIntegerProperty("ForcedDisconnectDelay")
                   .To("Forced Disconnect Delay (Minutes)");
                yield return BindOutput
                   .BoolProperty("ForcedDisconnectEnabled")
                   .To("Forced Disconnect Enabled");
                yield return BindOutput
                   .UnsignedIntegerProperty("ForcedDisconnectNumRetries")
                   .To("Forced Disconnect Number Retries");
                yield return BindOutput
                   .BoolProperty("IgnoreAddressSchedule")
                   .To("Ignore Address Schedule");
                yield return BindOutput
                   .StringProperty("Language")
                   .To("Language");
                yield return BindOutput
                   .DateTimeProperty("LastRefreshTime")
                   .To("Last Refresh Time");
                yield return BindOutput
                   .StringProperty("Manufacturer")
                   .To("Manufacturer");
                yield return BindOutput
                   .StringProperty("MIFFilename")
                   .To("MIF File Name");
                yield return BindOutput
                   .StringProperty("MIFName")
                   .To("MIF Name");
                yield return BindOutput
                   .StringProperty("MIFPublisher")
                   .To("MIF Publisher");
                yield return BindOutput
                   .StringProperty("MIFVersion")
                   .To("MIF Version");
                // The target reuses the name of the "Package Name" input, but here it names the
                // published output declared in DoDesign.
                yield return BindOutput
                   .StringProperty("Name")
                   .To("Package Name");
                // The source property name differs in case from the "Id" parameter used in
                // InputBindings. Each string must match its own side exactly.
                yield return BindOutput
                   .StringProperty("PackageID")
                   .To("Package ID");
                yield return BindOutput
                   .UnsignedIntegerProperty("PackageType")
                   .To("Package Type");
                yield return BindOutput
                   .UnsignedIntegerProperty("PkgFlags")
                   .To("Package Flags");
                yield return BindOutput
                   .UnsignedIntegerProperty("PkgSourceFlag")
                   .To("Package Source Flag");
                yield return BindOutput
                   .StringProperty("PkgSourcePath")
                   .To("Package Source Path");
                yield return BindOutput
                   .StringProperty("PreferredAddressType")
                   .To("Preferred Address Type");
                yield return BindOutput
                   .UnsignedIntegerProperty("Priority")
                   .To("Priority");
                yield return BindOutput
                   .BoolProperty("RefreshPkgSourceFlag")
                   .To("Refresh Package Source Flag");
                yield return BindOutput
                   .ListProperty("RefreshSchedule")
                   .To("Refresh Schedule");
                yield return BindOutput
                   .StringProperty("ShareName")
                   .To("Share Name");
                yield return BindOutput
                   .UnsignedIntegerProperty("ShareType")
                   .To("Share Type");
                yield return BindOutput
                   .DateTimeProperty("SourceDate")
                   .To("Source Date");
                yield return BindOutput
                   .StringProperty("SourceSite")
                   .To("Source Site");
                yield return BindOutput
                   .UnsignedIntegerProperty("SourceVersion")
                   .To("Source Version");
                yield return BindOutput
                   .StringProperty("StoredPkgPath")
                   .To("Stored Package Path");
                yield return BindOutput
                   .UnsignedIntegerProperty("StoredPkgVersion")
                   .To("Stored Package Version");
                yield return BindOutput
                   .StringProperty("Version")
                   .To("Version");
            }
        }

        #endregion

        #region Activity Execution

        /// <summary>
        /// Builds a filter from the runbook's configured output filters and attaches it to the
        /// Get-CMPackage request. It then runs the request through the context's PowerShell gateway
        /// and wraps the results in a publisher that maps properties to outputs.
        /// </summary>
        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // The output bindings are passed in so that each configured filter, keyed by published
            // name such as "Priority", can be related to the property it reads.
            var filter = FilterBuilder
                .Instance(OutputBindings)
                .Build(ctx.ActivityFilters);

            // The input parameters are bound first and the filter is attached to the resulting
            // request.
            PsRequest request = BuildRequest(ctx)
                .WithFilter(filter);

            // The count name must equal the "Package Count" output declared in DoDesign, or the
            // count has no declared output to land in.
            return new PsObjectPublisher(ctx.PsGateway.Execute(request), OutputBindings)
            {
                ItemCountPublishName = "Package Count"
            };
        }

        /// <summary>
        /// Starts a request for the Get-CMPackage command and binds the activity's input values to
        /// its parameters through InputBindings. The explicit cast throws InvalidCastException at
        /// run time if BindInputs returns anything other than a PsRequest.
        /// </summary>
        private static PsRequest BuildRequest(IExecuteContext ctx)
        {
            return (PsRequest)
                new PsRequestBuilder("Get-CMPackage")
                .BindInputs(InputBindings, ctx);
        }

        /// <summary>
        /// Performs no checks, so any combination of the two optional inputs, including neither,
        /// goes through to DoExecute unchanged.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
        }
        #endregion
    }
}
