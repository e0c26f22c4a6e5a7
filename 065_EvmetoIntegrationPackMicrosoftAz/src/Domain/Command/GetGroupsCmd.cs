/*
 * Lists directory groups, or fetches a single group when an object ID is given. For a single
 * group, a not-found error publishes a count of zero instead of failing. For a list, the limit,
 * ordering, group type and search inputs become filters on a FilterBuilder. The user's activity
 * filters are merged in, and AdService.GetGroups is called. OutputBindings maps model properties
 * to published output names, and both the filter builder and the publisher use it. The option
 * properties supply the list-browser choices used at design time.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class GetGroupsCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // Defaults to true, so ordering is descending unless changed; GetGroups reads it only
            // when OrderBy is present.
            ctx.DesignInput(Strings.Common.Param.Descending)
                .AsBool()
                .WithBoolBrowser()
                .WithDefaultValue(true)
                .NotRequired();
            // The default is Security, so unless it is changed the list is narrowed to groups that
            // are security enabled and not mail enabled.
            ctx.DesignInput(Strings.Common.Param.GroupType)
                .AsString()
                .WithListBrowser(GroupTypeOptions)
                .WithDefaultValue(nameof(GroupTypes.Security))
                .NotRequired();
            // When this input is present, DoExecute takes the single-group path and ignores every
            // other input.
            ctx.DesignInput(Strings.Common.Param.ObjectId)
                .AsString()
                .NotRequired();
            // The default is the first OrderByOptions entry, DisplayName.
            ctx.DesignInput(Strings.Common.Param.OrderBy)
                .AsString()
                .WithListBrowser(OrderByOptions)
                .WithDefaultValue(OrderByOptions.First())
                .NotRequired();
            // Becomes parameters.Limit; without a change, at most 500 groups are requested.
            ctx.DesignInput(Strings.Common.Param.ReturnMaxResults)
                .AsInt32()
                .WithDefaultValue(500)
                .NotRequired();
            // Matched as a StartsWith filter on the display name only.
            ctx.DesignInput(Strings.Common.Param.SearchString)
                .AsString()
                .NotRequired();
            // Filled by the publisher through ItemCountPublishName on both the single-group and
            // the list paths.
            ctx.DesignOutput(Strings.Common.Param.GroupCount)
                .AsNumber();
            ctx.DesignOutput(Strings.Common.Param.Description)
                .AsString();
            ctx.DesignOutput(Strings.Common.Param.DisplayName)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.EmailAddress)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.GroupType)
                .AsString();
            // Offers only Contains and DoesNotContain, because GroupTypes is a list; the browser
            // choices come from GroupTypesFilterOptions.
            ctx.DesignOutput(Strings.Common.Param.GroupTypes)
                .AsString()
                .WithFilter(Relation.Contains | Relation.DoesNotContain)
                .WithListBrowser(GroupTypesFilterOptions);
            // Declared as a string output with a boolean filter, while OutputBindings binds it to
            // a bool property.
            ctx.DesignOutput(Strings.Common.Param.MailEnabled)
                .AsString()
                .WithBooleanFilter();
            ctx.DesignOutput(Strings.Common.Param.ObjectId)
                .AsString();
            ctx.DesignOutput(Strings.Common.Param.SecurityEnabled)
                .AsString()
                .WithBooleanFilter();
        }

        /// <summary>
        /// Because it uses yield, each read yields the bindings anew. The first argument is the
        /// model property name, and To gives the published output name. GetGroups resolves OrderBy
        /// and filter names through these bindings.
        /// </summary>
        public static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("Description")
                    .To(Strings.Common.Param.Description);
                yield return BindOutput.StringProperty("DisplayName")
                    .To(Strings.Common.Param.DisplayName)
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith);
                yield return BindOutput.StringProperty("GroupType")
                    .To(Strings.Common.Param.GroupType);
                // The GroupTypes list is serialized as CSV and excluded from client filters, so
                // filtering on it relies on the filter text sent with the request.
                yield return BindOutput.StringListProperty("GroupTypes", OutputSerializeType.Csv)
                    .To(Strings.Common.Param.GroupTypes)
                    .WithNoClientFilters();
                yield return BindOutput.StringProperty("Id")
                    .To(Strings.Common.Param.ObjectId);
                yield return BindOutput.StringProperty("Mail")
                    .To(Strings.Common.Param.EmailAddress)
                    .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith);
                yield return BindOutput.BoolProperty("MailEnabled")
                    .To(Strings.Common.Param.MailEnabled);
                yield return BindOutput.BoolProperty("SecurityEnabled")
                    .To(Strings.Common.Param.SecurityEnabled);
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // The presence of ObjectId alone decides between the single lookup and the filtered
            // list.
            return ctx.ContainsInput(Strings.Common.Param.ObjectId)
                ? GetGroup(ctx)
                : GetGroups(ctx);
        }

        /// <summary>
        /// Retrieve a specific group by Object ID.
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private static IPublisher GetGroup(IExecuteContext ctx)
        {
            // Validate has already checked that this value parses as a GUID.
            var groupId = ctx[Strings.Common.Param.ObjectId].AsString();
            try
            {
                var group = ctx.AdService.GetGroup(groupId);

                return new Publisher.Publisher(group, OutputBindings)
                {
                    ItemCountPublishName = Strings.Common.Param.GroupCount
                };
            }
            catch (GraphServiceException ex)
            {
                // Check if it's a 404 Not Found error - return 0 if so
                if (ex.GraphError?.Code?.Equals("Request_ResourceNotFound", System.StringComparison.OrdinalIgnoreCase) != false)
                {
                    // Also reached when GraphError or its Code is null, because the null result of
                    // the ?. chain is unequal to false. Only GroupCount = 0 is published in that
                    // case.
                    return new SingleValuePublisher(Strings.Common.Param.GroupCount, 0);
                }
                // Any other Graph error code is rethrown with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Retrieve a list of AdGroups from AD.
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private static IPublisher GetGroups(IExecuteContext ctx)
        {
            // Build parameters
            //
            var parameters = new GetParameters();
            // Filter builder to build data service parameters
            var filterBuilder = new FilterBuilder(OutputBindings);

            // Settings
            if (ctx.ContainsInput(Strings.Common.Param.ReturnMaxResults))
            {
                // Applied only when present; otherwise the service's own limit applies.
                parameters.Limit = ctx[Strings.Common.Param.ReturnMaxResults].AsInt32();
            }

            // Order By
            if (ctx.ContainsInput(Strings.Common.Param.OrderBy))
            {
                var orderBy = ctx[Strings.Common.Param.OrderBy].AsString();
                // GetBinding turns the chosen output name into the model property that Graph sorts
                // on; for example, the DisplayName option maps to the "DisplayName" property.
                parameters.OrderBy = filterBuilder.GetBinding(orderBy).PropertyName;
                if (ctx.ContainsInput(Strings.Common.Param.Descending))
                {
                    // Descending only matters together with OrderBy, so it is read inside this
                    // branch.
                    parameters.OrderByDescending = ctx[Strings.Common.Param.Descending].AsBoolean();
                }
            }

            // Group Type
            if (ctx.ContainsInput(Strings.Common.Param.GroupType))
            {
                var groupType = ctx[Strings.Common.Param.GroupType].AsString();
                // Compared ordinally and case-sensitively. A value that matches none of the four
                // types adds no filter, so groups of every type are returned.
                if (groupType.Equals(GroupTypes.Microsoft365.ToString(), System.StringComparison.Ordinal))
                {
                    // A Microsoft 365 group is recognised by "Unified" in its GroupTypes list.
                    filterBuilder.AddActivityFilter(Strings.Common.Param.GroupTypes, Relation.Contains, GroupTypes.Unified.ToString());
                }
                else if (groupType.Equals(GroupTypes.MailEnabledSecurity.ToString(), System.StringComparison.Ordinal))
                {
                    // Mail-enabled security groups are those without Unified that are both mail
                    // enabled and security enabled.
                    filterBuilder.AddActivityFilter(Strings.Common.Param.GroupTypes, Relation.DoesNotContain, GroupTypes.Unified.ToString());
                    filterBuilder.AddActivityFilter(Strings.Common.Param.MailEnabled, Relation.EqualTo, true);
                    filterBuilder.AddActivityFilter(Strings.Common.Param.SecurityEnabled, Relation.EqualTo, true);
                }
                else if (groupType.Equals(GroupTypes.Security.ToString(), System.StringComparison.Ordinal))
                {
                    // Plain security groups are those without Unified that are security enabled
                    // but not mail enabled.
                    filterBuilder.AddActivityFilter(Strings.Common.Param.GroupTypes, Relation.DoesNotContain, GroupTypes.Unified.ToString());
                    filterBuilder.AddActivityFilter(Strings.Common.Param.MailEnabled, Relation.EqualTo, false);
                    filterBuilder.AddActivityFilter(Strings.Common.Param.SecurityEnabled, Relation.EqualTo, true);
                }
                else if (groupType.Equals(GroupTypes.DistributionList.ToString(), System.StringComparison.Ordinal))
                {
                    // Distribution lists are those without Unified that are mail enabled but not
                    // security enabled.
                    filterBuilder.AddActivityFilter(Strings.Common.Param.GroupTypes, Relation.DoesNotContain, GroupTypes.Unified.ToString());
                    filterBuilder.AddActivityFilter(Strings.Common.Param.MailEnabled, Relation.EqualTo, true);
                    filterBuilder.AddActivityFilter(Strings.Common.Param.SecurityEnabled, Relation.EqualTo, false);
                }
            }

            if (ctx.ContainsInput(Strings.Common.Param.HasLicenseErrors))
            {
                var licenseErrors = ctx[Strings.Common.Param.HasLicenseErrors].AsBoolean();
                // Added as an EqualTo filter on the HasLicenseErrors name; the filter builder
                // resolves that name.
                filterBuilder.AddActivityFilter(Strings.Common.Param.HasLicenseErrors, Relation.EqualTo, licenseErrors);
            }

            // Search String
            if (ctx.ContainsInput(Strings.Common.Param.SearchString))
            {
                var searchString = ctx[Strings.Common.Param.SearchString].AsString();
                // Narrows the list to groups whose display name starts with the search text.
                filterBuilder.AddActivityFilter(Strings.Common.Param.DisplayName, Relation.StartsWith, searchString);
            }

            // Properties to return
            //
            parameters.Fields = ModelUtils.JsonProperties(typeof(Group));
            // Parameters from activity filters
            //
            parameters.Filters = filterBuilder.Build(ctx.ActivityFilters);

            // By now the parameters carry the limit, the ordering, the JSON property names of the
            // Group model as the fields to return, and the filter text. That filter text combines
            // the filters added above with the user's activity filters.
            var groups = ctx.AdService.GetGroups(parameters);
            return new Publisher.Publisher(groups, OutputBindings)
            {
                ItemCountPublishName = Strings.Common.Param.GroupCount
            };
        }

        /// <summary>
        /// Validate only checks ObjectId. A value such as "abc" fails Guid.TryParse and throws
        /// InvalidIdSpecified before execution.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            // If Object ID is provided, it must be a valid GUID
            if (ctx.ContainsInput(Strings.Common.Param.ObjectId))
            {
                ValidateRequiredInput(Strings.Common.Param.ObjectId, ctx);
                if (!System.Guid.TryParse(ctx[Strings.Common.Param.ObjectId].AsString(), out _))
                {
                    throw ExceptionFactory.InvalidIdSpecified(Strings.Common.Param.ObjectId);
                }
            }
        }

        /// <summary>
        /// DoDesign uses First() on this list as the default, so it must never be empty; every
        /// entry must also resolve through FilterBuilder.GetBinding.
        /// </summary>
        public IEnumerable<string> OrderByOptions
        {
            get
            {
                return new List<string>
                {
                    Strings.Common.Param.DisplayName,
                };
            }
        }

        /// <summary>
        /// Each entry is a GroupTypes member name. GetGroups compares it ordinally against the
        /// ToString form of that member, so the two must stay in step.
        /// </summary>
        public IEnumerable<string> GroupTypeOptions
        {
            get
            {
                return new List<string>
                {
                    nameof(GroupTypes.DistributionList),
                    nameof(GroupTypes.MailEnabledSecurity),
                    nameof(GroupTypes.Microsoft365),
                    nameof(GroupTypes.Security),
                };
            }
        }

        /// <summary>
        /// Supplies the values offered in the browser for the GroupTypes output filter.
        /// </summary>
        public IEnumerable<string> GroupTypesFilterOptions
        {
            get
            {
                return new List<string>
                {
                    nameof(GroupTypes.Unified),
                    nameof(GroupTypes.DynamicMembership),
                };
            }
        }
    }
}
