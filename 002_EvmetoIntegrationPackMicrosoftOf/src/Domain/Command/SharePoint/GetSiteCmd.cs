/*
 * Fetches sites from the service for a URL, passing the Include Sub-Sites and Recursive flags
 * through unchanged, then narrows the result by Language and Locale filters before publishing.
 * DoExecute hands the service's list and the activity's filters to SiteFilter.Filter. That method
 * applies every Language filter and then every Locale filter, and each pass replaces the working
 * list with the sites that passed. SitePublisher then publishes the remaining sites as correlated
 * Site records, followed by Count.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Office365.Activities.ActivityData;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Site = Evmeto.IntegrationPack.Microsoft.Office365.Activities.ActivityData.Site;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    /// <summary>
    /// Retrieves information about an Office365 site, or the sites that it contains.
    /// </summary>    
    public class GetSiteCmd : ActivityCommandSp
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Site URL").AsString().WithDefaultValue(((IDesignContextSp)ctx).SpService.Config.ResourceUrl);
            ctx.DesignInput("Include Sub-Sites").AsBool().WithBoolBrowser().WithDefaultValue(false);
            ctx.DesignInput("Recursive").AsBool().WithBoolBrowser().WithDefaultValue(false);

            ctx.DesignOutput("Count").AsNumber();
            // Declares the outputs from the Site type, which matches the objects SitePublisher
            // later passes to PublishRange.
            ctx.DesignCorrelatedOutputs(typeof(Site));

            // The offered relations include NotContainsRegExp, which the filter below handles;
            // any relation without a case leaves no sites at all.
            ctx.DesignFilter("Language").WithListBrowser(((IDesignContextSp)ctx).SpService.Config.LanguageOptions.GetLanguageNames()).WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith | Relation.Contains | Relation.NotContains | Relation.ContainsRegExp | Relation.NotContainsRegExp);
            // Locale offers the same relations as Language, and FilterByLocale has a matching case
            // for each.
            ctx.DesignFilter("Locale").WithListBrowser(((IDesignContextSp)ctx).SpService.Config.LocaleOptions.GetLocaleNames()).WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith | Relation.Contains | Relation.NotContains | Relation.ContainsRegExp | Relation.NotContainsRegExp);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Site URL", ctx);
            ValidateRequiredInput("Include Sub-Sites", ctx);
            ValidateRequiredInput("Recursive", ctx);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var siteUrl = ctx["Site URL"].AsString();
            var includeSubsites = ctx["Include Sub-Sites"].AsBoolean();
            var recursive = ctx["Recursive"].AsBoolean();

            // Filtering is done here, in memory, after the service has returned every site; the
            // service call itself receives no filter.
            return new SitePublisher(SiteFilter.Filter(((IExecuteContextSp)ctx).SpService.GetSites(siteUrl, includeSubsites, recursive), ctx.ActivityFilters));
        }
    }

    public class SitePublisher : IPublisher
    {
        private readonly ICollection<Site> _sites;

        public SitePublisher(ICollection<Site> sites)
        {
            _sites = sites;
        }

        public void Publish(IActivityResponse activityResponse)
        {
            // The value PublishRange returns is what gets published as Count.
            var count = activityResponse.WithFiltering().PublishRange(_sites);

            // Publish the count, this appears in the data bus
            activityResponse.Publish("Count", count);
        }
    }


    /// <summary>
    /// Holds a working list that each filter pass replaces with a shorter or equal one. Filter
    /// creates a fresh instance on every call, so no state carries over between executions.
    /// </summary>
    public class SiteFilter
    {
        private ICollection<Site> _sites;
        private readonly IFilterCollection _filters;

        public SiteFilter(ICollection<Site> sites, IFilterCollection activityFilters)
        {
            _sites = sites;
            _filters = activityFilters;
        }

        public static ICollection<Site> Filter(ICollection<Site> sites, IFilterCollection filters)
        {
            var filtering = new SiteFilter(sites, filters);

            return filtering.DoFiltering();
        }

        /// <summary>
        /// Filters combine as AND: a Language filter EqualTo English followed by a Locale filter
        /// StartsWith en keeps only sites that pass both. Language filters always run before Locale
        /// filters, whatever order they were listed in.
        /// </summary>
        private ICollection<Site> DoFiltering()
        {
            foreach (var filter in _filters.Where(filter => filter.Name == "Language"))
            {
                FilterByLanguage(filter);
            }

            foreach (var filter in _filters.Where(filter => filter.Name == "Locale"))
            {
                FilterByLocale(filter);
            }

            return _sites;
        }


        /// <summary>
        /// Comparisons are case-sensitive. With the languages English, French and German, Contains
        /// "en" keeps only French, because English has a capital E and German has no "en". EqualTo
        /// and NotEqualTo use the string operators, so the whole value must match exactly.
        /// </summary>
        private void FilterByLanguage(IFilterCriteria filter)
        {
            var filterValue = filter.Value.AsString();
            // Sized to the current count, because a pass can only keep or drop sites.
            var newSites = new List<Site>(_sites.Count);

            switch (filter.Relation)
            {
                case Relation.EqualTo:
                    newSites.AddRange(_sites.Where(site => site.Language == filterValue));
                    break;
                case Relation.NotEqualTo:
                    newSites.AddRange(_sites.Where(site => site.Language != filterValue));
                    break;
                case Relation.StartsWith:
                    newSites.AddRange(_sites.Where(site => site.Language.StartsWith(filterValue)));
                    break;
                case Relation.EndsWith:
                    newSites.AddRange(_sites.Where(site => site.Language.EndsWith(filterValue)));
                    break;
                case Relation.Contains:
                    newSites.AddRange(_sites.Where(site => site.Language.Contains(filterValue)));
                    break;
                case Relation.NotContains:
                    newSites.AddRange(_sites.Where(site => !site.Language.Contains(filterValue)));
                    break;
                case Relation.ContainsRegExp:
                    newSites.AddRange(_sites.Where(site => Matches(site.Language, filterValue)));
                    break;
                case Relation.NotContainsRegExp:
                    newSites.AddRange(_sites.Where(site => !Matches(site.Language, filterValue)));
                    break;
            }

            _sites = newSites;
        }


        /// <summary>
        /// Uses the same relations and the same case-sensitive matching as FilterByLanguage,
        /// applied to Site.Locale.
        /// </summary>
        private void FilterByLocale(IFilterCriteria filter)
        {
            var filterValue = filter.Value.AsString();
            var newSites = new List<Site>(_sites.Count);

            switch (filter.Relation)
            {
                case Relation.EqualTo:
                    newSites.AddRange(_sites.Where(site => site.Locale == filterValue));
                    break;
                case Relation.NotEqualTo:
                    newSites.AddRange(_sites.Where(site => site.Locale != filterValue));
                    break;
                case Relation.StartsWith:
                    newSites.AddRange(_sites.Where(site => site.Locale.StartsWith(filterValue)));
                    break;
                case Relation.EndsWith:
                    newSites.AddRange(_sites.Where(site => site.Locale.EndsWith(filterValue)));
                    break;
                case Relation.Contains:
                    newSites.AddRange(_sites.Where(site => site.Locale.Contains(filterValue)));
                    break;
                case Relation.NotContains:
                    newSites.AddRange(_sites.Where(site => !site.Locale.Contains(filterValue)));
                    break;
                case Relation.ContainsRegExp:
                    newSites.AddRange(_sites.Where(site => Matches(site.Locale, filterValue)));
                    break;
                case Relation.NotContainsRegExp:
                    newSites.AddRange(_sites.Where(site => !Matches(site.Locale, filterValue)));
                    break;
            }

            _sites = newSites;
        }

        /// <summary>
        /// Regex.IsMatch searches anywhere in the string, so the pattern "ish" matches English; use
        /// ^ or $ to test the whole value. A malformed pattern makes IsMatch throw
        /// ArgumentException.
        /// </summary>
        private static bool Matches(string str, string pattern)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(str, pattern);
        }
    }
}
