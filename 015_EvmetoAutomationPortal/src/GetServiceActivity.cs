/*
 * Finds portal services in one of three modes chosen by Search By: a filtered listing, a lookup by
 * numeric ID, or a lookup by name. The redesign step rebuilds properties and outputs for the
 * chosen mode, and execution dispatches on the same string to a private method that fetches and
 * publishes the result. Only the Filters mode publishes a collection together with a Service
 * Count.
 */
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.AutomationPortal
{
    [Activity("Get Service")]
    public sealed class GetServiceActivity : ActivityBase
    {
        protected override void HandleDesign(DesignContext context)
        {
            // The initial list has two choices; the redesign below adds Service Name as a third.
            context.AddProperty("Search By")
                .WithListBrowser(new[] { "Filters", "Service ID" })
                .WithDefaultValue("Filters")
                .WithRedesign();
        }

        protected override void HandleRedesign(RedesignContext context)
        {
            // An empty selection is treated as Filters, matching the initial default.
            var searchBy = context.GetValueOrDefault("Search By", (string)null).IfNullOrEmpty("Filters");

            context.AddProperty("Search By")
                .WithDefaultValue(searchBy)
                .WithListBrowser(new[] { "Filters", "Service ID", "Service Name" })
                .WithRedesign();

            // The mode switch reads context.SearchBy rather than the local searchBy, again falling
            // back to Filters when empty.
            var searchByType = context.SearchBy.IfNullOrEmpty("Filters");

            switch(searchByType)
            {
                case ("Service ID"):
                {
                    context.AddProperty("Service ID").IsRequired(true);
                    context.AddOutputsFor<AutomationService>();
                    break;
                }

                case ("Service Name"):
                {

                    context.AddProperty("Service Name").IsRequired(true);
                    context.AddOutputsFor<AutomationService>();
                    break;
                }

                case ("Filters"):
                {
                    context.AddFiltersFor<AutomationService>();
                    context.AddLimitProperty();
                    context.AddDescendingProperty();
                    context.AddOrderByProperty<AutomationService>("Service ID");
                    context.AddOutputsForCollectionOf<AutomationService>();
                    // Service Count is declared only in this mode, matching the value ListServices
                    // publishes.
                    context.AddPublishedData("Service Count").WithDataType<int>().WithDescription("The number of services that were retrieved.");
                    break;
                }
            }
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            string searchBy = context.GetValueOrThrow<string>("Search By");

            // A value matching none of the cases runs nothing and publishes no data.
            switch (searchBy)
            {
                case "Filters":
                {
                    ListServices(context);
                    break;
                }
                case "Service Name":
                {
                    GetServiceByName(context);
                    break;
                }
                case "Service ID":
                {
                    GetServiceById(context); 
                    break;
                }
            }
        }

        private void GetServiceById(ExecuteContext context)
        {
            int serviceId = context.GetValueOrThrow<int>("Service ID");
            LogInfo(string.Format("Retrieving service {0} ...", serviceId));

            // Lookup by ID goes straight to the Services API, while lookup by name uses the
            // context helper also used by Create Request.
            var service = context.Services.Get(serviceId);

            context.Publish(service);
            LogInfo(string.Format("Retrieved service {0}.", serviceId));
        }

        private void GetServiceByName(ExecuteContext context)
        {
            string serviceName = context.GetValueOrThrow<string>("Service Name");
            LogInfo(string.Format("Retrieving service {0} ...", serviceName));

            var service = context.GetServiceByName(serviceName);

            context.Publish(service);
            LogInfo(string.Format("Retrieved service {0}.", serviceName));
        }

        private void ListServices(ExecuteContext context)
        {
            LogInfo("Retrieving services ...");

            var services = context.Services.List(options =>
            {
                // Filters, sort field, limit and direction are read from the properties the
                // Filters redesign added; Descending Order defaults to false when unset.
                options.Filters.AddRange(context.GetFilters<AutomationService>());
                options.OrderBy = context.ResolveSortOrder<AutomationService>();
                options.Limit = context.GetValueOrDefault("Limit", Constants.DefaultLimit);
                options.Descending = context.GetValueOrDefault("Descending Order", false);
            });

            context.Publish("Service Count", services.Count);
            context.Publish(services);
            LogInfo(string.Format("Retrieved {0} services.", services.Count));
        }
    }
}
