/*
 * Searches directory users. DoExecute turns each optional input into a filter on a
 * GetUsersFilterBuilder, sets the ordering and the limit, and then calls AdService.GetUsers. The
 * results are published through GetUserCmd.OutputBindings, the same bindings the builder uses to
 * resolve names. GetUsersFilterBuilder rewrites filters named BlockCredential, IsLicensed and
 * PhoneNumber into filters on AccountEnabled, the assigned-license count or BusinessPhones. All
 * other filters go unchanged to the base builder. Validate checks nothing, so every input is
 * optional.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class GetUsersCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // City, Country, Department, State, Title and UsageLocation each become an exact
            // EqualTo filter when present.
            ctx.DesignInput(Strings.Common.Param.City)
                .AsString()
                .NotRequired();
            ctx.DesignInput(Strings.Common.Param.Country)
                .AsString()
                .NotRequired();
            ctx.DesignInput(Strings.Common.Param.Department)
                .AsString()
                .NotRequired();
            // Defaults to true; DoExecute reads it only when OrderBy is present.
            ctx.DesignInput(Strings.Common.Param.Descending)
                .AsBool()
                .WithBoolBrowser()
                .WithDefaultValue(true)
                .NotRequired();
            // Only the Enabled and Disabled options add an AccountEnabled filter in DoExecute; any
            // other value leaves account status unfiltered.
            ctx.DesignInput(Strings.Common.Param.EnabledStatus)
                .AsString()
                .WithListBrowser(Display.EnabledStatusOptions.List)
                .WithDefaultValue("Enabled and Disabled")
                .NotRequired();
            ctx.DesignInput(Strings.Common.Param.OrderBy)
                .AsString()
                .WithListBrowser(OrderByOptions)
                .WithDefaultValue(OrderByOptions.First())
                .NotRequired();
            ctx.DesignInput(Strings.Common.Param.ReturnMaxResults)
                .AsInt32()
                .WithDefaultValue(500)
                .NotRequired();
            ctx.DesignInput(Strings.Common.Param.SearchString)
                .AsString()
                .NotRequired();
            ctx.DesignInput(Strings.Common.Param.State)
                .AsString()
                .NotRequired();
            ctx.DesignInput(Strings.Common.Param.Title)
                .AsString()
                .NotRequired();
            // When present, true requests users with no assigned licenses and false requests users
            // with at least one.
            ctx.DesignInput(Strings.Common.Param.UnlicensedUsers)
                .AsBool()
                .WithBoolBrowser()
                .WithDefaultValue(true)
                .NotRequired();
            ctx.DesignInput(Strings.Common.Param.UsageLocation)
                .AsString()
                .NotRequired();

            // Filled by the publisher through ItemCountPublishName.
            ctx.DesignOutput(Strings.Common.Param.UserCount)
                .AsNumber();
            ctx.DesignOutput(Strings.Common.Param.AccountEnabled)
                .AsString()
                .WithBooleanFilter();
            ctx.DesignOutput(Strings.Common.Param.AlternateEmailAddresses)
                .AsString();
            ctx.DesignOutput(Strings.Common.Param.AssignedLicenses)
                .AsString();
            // Filtering on this output is rewritten by GetUsersFilterBuilder into an inverted
            // AccountEnabled filter.
            ctx.DesignOutput("Block Credential")
                .AsString()
                .WithBooleanFilter();
            ctx.DesignOutput(Strings.Common.Param.City)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.Country)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.Department)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.DisplayName)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.EmailAddress)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput("Fax")
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.FirstName)
                .AsString()
                .WithStringFilter();
            // Filtering on this output is rewritten into a filter on the assigned-license count.
            ctx.DesignOutput(Strings.Common.Param.IsLicensed)
                .AsString()
                .WithBooleanFilter();
            ctx.DesignOutput(Strings.Common.Param.ImmutableId)
                .AsString()
                .WithIdFilter();
            ctx.DesignOutput(Strings.Common.Param.LastName)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput("Last Password Change Timestamp")
                .AsDateTime()
                .WithDateTimeFilter();
            ctx.DesignOutput(Strings.Common.Param.MobilePhone)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.ObjectId)
                .AsString()
                .WithIdFilter();
            ctx.DesignOutput(Strings.Common.Param.Office)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.PasswordNeverExpires)
                .AsString()
                .WithBooleanFilter();
            ctx.DesignOutput(Strings.Common.Param.PasswordResetNotRequiredDuringActivate)
                .AsString()
                .WithBooleanFilter();
            // Filtering on this output is rewritten into a BusinessPhones filter, and only equals
            // and not-equals are supported.
            ctx.DesignOutput(Strings.Common.Param.PhoneNumber)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.PostalCode)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.PreferredLanguage)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.State)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.StreetAddress)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.StrongPasswordRequired)
                .AsString()
                .WithBooleanFilter();
            ctx.DesignOutput(Strings.Common.Param.Title)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.UsageLocation)
                .AsString()
                .WithStringFilter();
            ctx.DesignOutput(Strings.Common.Param.UserPrincipalName)
                .AsString()
                .WithStringFilter();
            // The list browser offers the values from Display.UserTypeOptions for filtering.
            ctx.DesignOutput(Strings.Common.Param.UserType)
                .AsString()
                .WithStringFilter()
                .WithListBrowser(Display.UserTypeOptions.List);
            ctx.DesignOutput(Strings.Common.Param.WhenCreated)
                .AsDateTime()
                .WithDateTimeFilter();
        }

        /// <summary>
        /// List of fields we can use for OrderBy
        /// Human display name as key and filter binding name as value
        /// </summary>
        public IEnumerable<string> OrderByOptions
        {
            get
            {
                // The first entry is the design-time default. Each entry must resolve through
                // filterBuilder.GetBinding, whose PropertyName becomes the sort field.
                return new List<string>
                {
                    Strings.Common.Param.DisplayName,
                    Strings.Common.Param.UserPrincipalName,
                    Strings.Common.Param.WhenCreated,
                };
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Build parameters
            //
            var parameters = new GetParameters();

            // Uses GetUserCmd's bindings, so filter names and published outputs follow that
            // command's outputs and not a list of their own.
            var filterBuilder = new GetUsersFilterBuilder(GetUserCmd.OutputBindings);

            // City equals
            if (ctx.ContainsInput(Strings.Common.Param.City))
            {
                // The value read here is the city, even though the variable is named department.
                var department = ctx[Strings.Common.Param.City].AsString();
                filterBuilder.AddActivityFilter(Strings.Common.Param.City, Relation.EqualTo, department);
            }
            // Country equals
            if (ctx.ContainsInput(Strings.Common.Param.Country))
            {
                // The value read here is the country, again held in a variable named department.
                var department = ctx[Strings.Common.Param.Country].AsString();
                filterBuilder.AddActivityFilter(Strings.Common.Param.Country, Relation.EqualTo, department);
            }
            // Department equals
            if (ctx.ContainsInput(Strings.Common.Param.Department))
            {
                var department = ctx[Strings.Common.Param.Department].AsString();
                filterBuilder.AddActivityFilter(Strings.Common.Param.Department, Relation.EqualTo, department);
            }
            // Enabled Status
            if (ctx.ContainsInput(Strings.Common.Param.EnabledStatus))
            {
                var enabledStatus = ctx[Strings.Common.Param.EnabledStatus].AsString();
                // Compared ordinally; for any other value, no AccountEnabled filter is added.
                if (enabledStatus.Equals(Display.EnabledStatusOptions.Enabled, System.StringComparison.Ordinal))
                {
                    filterBuilder.AddActivityFilter(Strings.Common.Param.AccountEnabled, Relation.EqualTo, true);
                }
                else if (enabledStatus.Equals(Display.EnabledStatusOptions.Disabled, System.StringComparison.Ordinal))
                {
                    filterBuilder.AddActivityFilter(Strings.Common.Param.AccountEnabled, Relation.EqualTo, false);
                }
            }
            // Order By
            if (ctx.ContainsInput(Strings.Common.Param.OrderBy))
            {
                var orderBy = ctx[Strings.Common.Param.OrderBy].AsString();
                // GetBinding maps the chosen display name, such as WhenCreated, to the model
                // property that Graph sorts on.
                parameters.OrderBy = filterBuilder.GetBinding(orderBy).PropertyName;
                if (ctx.ContainsInput(Strings.Common.Param.Descending))
                {
                    parameters.OrderByDescending = ctx[Strings.Common.Param.Descending].AsBoolean();
                }
            }
            // Return Max Results
            if (ctx.ContainsInput(Strings.Common.Param.ReturnMaxResults))
            {
                // Absent a value, the service's own limit applies.
                parameters.Limit = ctx[Strings.Common.Param.ReturnMaxResults].AsInt32();
            }
            // Search Filter - Display Name or User Principal Name starts with
            if (ctx.ContainsInput(Strings.Common.Param.SearchString))
            {
                var searchString = ctx[Strings.Common.Param.SearchString].AsString();
                // Both filters are turned into text through string interpolation and joined with
                // "or" inside parentheses. A search then matches either the display name or the
                // UPN, and the pair stays grouped when the builder combines it with other filters.
                var displayName = new Filter("DisplayName", Filter.OperatorEnum.StartsWith, searchString, typeof(string));
                var userPrincipalName = new Filter("UserPrincipalName", Filter.OperatorEnum.StartsWith, searchString, typeof(string));
                filterBuilder.AddFilterExpression($"({displayName} or {userPrincipalName})");
            }
            // State equals
            if (ctx.ContainsInput(Strings.Common.Param.State))
            {
                var state = ctx[Strings.Common.Param.State].AsString();
                filterBuilder.AddActivityFilter(Strings.Common.Param.State, Relation.EqualTo, state);
            }
            // Title equals
            if (ctx.ContainsInput(Strings.Common.Param.Title))
            {
                var title = ctx[Strings.Common.Param.Title].AsString();
                filterBuilder.AddActivityFilter(Strings.Common.Param.Title, Relation.EqualTo, title);
            }
            // Unlicensed Users - Is Licensed
            if (ctx.ContainsInput(Strings.Common.Param.UnlicensedUsers))
            {
                // True gives "count eq 0" (unlicensed users only), and false gives "count ne 0"
                // (licensed users only).
                var operation = ctx[Strings.Common.Param.UnlicensedUsers].AsBoolean() ? Filter.OperatorEnum.Eq : Filter.OperatorEnum.Ne;
                // AddFilter takes a raw property path rather than an output name, because the
                // license count has no output binding of its own.
                filterBuilder.AddFilter("assignedLicenses/$count", operation, 0, typeof(int));
            }
            // Usage Location equals
            if (ctx.ContainsInput(Strings.Common.Param.UsageLocation))
            {
                var usageLocation = ctx[Strings.Common.Param.UsageLocation].AsString();
                filterBuilder.AddActivityFilter(Strings.Common.Param.UsageLocation, Relation.EqualTo, usageLocation);
            }

            // Properties to return
            //
            parameters.Fields = ModelUtils.JsonProperties(typeof(User));
            // Parameters from activity filters
            //
            parameters.Filters = filterBuilder.Build(ctx.ActivityFilters);

            // Unlike GetGroupsCmd, no explicit filter is added for an account-type input; the
            // filter text holds only what was added above plus the activity filters.
            var users = ctx.AdService.GetUsers(parameters);
            return new Publisher.Publisher(users, GetUserCmd.OutputBindings)
            {
                ItemCountPublishName = Strings.Common.Param.UserCount
            };
        }

        /// <summary>
        /// Left empty because every input is optional and none needs format checks.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
        }
    }

    /// <summary>
    /// Rewrites filters on outputs that map onto another property or a collection; everything else
    /// is deferred to FilterBuilder.
    /// </summary>
    public class GetUsersFilterBuilder : FilterBuilder
    {
        public GetUsersFilterBuilder(IEnumerable<OutputBinding> outputBindings) : base(outputBindings)
        {
        }

        /// <summary>
        /// Returns null for filters it cannot express; otherwise it returns the filter text
        /// produced by the base builder or by the Filter string conversion.
        /// </summary>
        protected override string BuildFilter(Filter filter)
        {
            if (filter.Name.Equals("BlockCredential", StringComparison.Ordinal))
            {
                // A BlockCredential filter whose value is not a bool yields null.
                if (!(filter.Value is bool blockCredential))
                {
                    return null;
                }
                // The operator is kept and the value is inverted: "BlockCredential Eq true"
                // becomes "AccountEnabled Eq false".
                return base.BuildFilter(new Filter("AccountEnabled", filter.Operator, !blockCredential, filter.Type));
            }

            if (filter.Name.Equals("IsLicensed", StringComparison.Ordinal))
            {
                if (!(filter.Value is bool isLicensed))
                {
                    // A non-bool IsLicensed value yields null, just as for BlockCredential.
                    return null;
                }
                // Treat Is Licensed = true or Is Not Licensed != false as requesting those who are licensed
                if (filter.Operator == Filter.OperatorEnum.Eq && isLicensed != false
                    || filter.Operator == Filter.OperatorEnum.Ne && isLicensed != true)
                {
                    // For example, "IsLicensed Eq true" and "IsLicensed Ne false" both become
                    // "assignedLicenses/$count Ne 0".
                    return base.BuildFilter(new Filter("assignedLicenses/$count", Filter.OperatorEnum.Ne, 0, typeof(int)));
                }
                // Treat Is Licensed = false or Is Not Licensed != true as requesting those who are not licensed.
                if (filter.Operator == Filter.OperatorEnum.Eq && isLicensed != true
                    || filter.Operator == Filter.OperatorEnum.Ne && isLicensed != false)
                {
                    // For example, "IsLicensed Eq false" and "IsLicensed Ne true" both become
                    // "assignedLicenses/$count Eq 0".
                    return base.BuildFilter(new Filter("assignedLicenses/$count", Filter.OperatorEnum.Eq, 0, typeof(int)));
                }
            }

            if (filter.Name.Equals("PhoneNumber", StringComparison.Ordinal))
            {
                switch (filter.Operator)
                {
                    case Filter.OperatorEnum.Eq:
                        // Equality on a single phone number becomes a Contains test on the
                        // BusinessPhones list. The text comes from the Filter string conversion,
                        // not from base.BuildFilter.
                        return (string)new Filter("BusinessPhones", Filter.OperatorEnum.Contains, filter.Value, typeof(IEnumerable<string>));
                    case Filter.OperatorEnum.Ne:
                        // Inequality becomes DoesNotContain on the same list.
                        return (string)new Filter("BusinessPhones", Filter.OperatorEnum.DoesNotContain, filter.Value, typeof(IEnumerable<string>));
                    default:
                        // Other operators, such as StartsWith, cannot be applied to the phone
                        // list, so they yield null.
                        return null;
                }
            }

            // Also reached for IsLicensed with an operator other than Eq or Ne, which passes to
            // the base builder unchanged.
            return base.BuildFilter(filter);
        }
    }
}
