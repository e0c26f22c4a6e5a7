/*
 * Builds the design-time surface of the get-requester activity. DesignActivity first reads or
 * defaults the search-by selection, then adds the parameters that selection needs, then publishes
 * the output fields. The order matters because DesignParams branches on the value DesignSearchBy
 * returns. The state choice is mandatory only when searching by state. It is optional alongside
 * the email, phone and mobile phone lookups, and absent for the ID and All searches. A selection
 * outside the handled values throws instead of leaving a partial design.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.Freshservice.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetRequesterDesigner : FreshserviceDesigner
    {
        /// <summary>
        /// Search-by value used both as the default selection in DesignSearchBy and as the case
        /// label for the email branch in DesignParams, so that branch matches this literal.
        /// </summary>
        private const string RequesterEmail = "Email";

        /// <summary>
        /// Options shown in the search-by discovery list, read once when the type initializes.
        /// </summary>
        private static readonly List<string> SearchByOptions = Names.Discovery.SearchByOptionsRequester.List;
        /// <summary>
        /// State choices for the requester state parameter; its first entry, or null if the list is
        /// empty, becomes the default value in every branch that offers state.
        /// </summary>
        private static readonly List<string> RequesterStateOptions = Names.Parameter.RequesterStateOptions.List;

        public GetRequesterDesigner(IDesignContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            var searchBy = DesignSearchBy();
            DesignParams(searchBy);
            DesignDynamicOutputs(GetRequesterFields);
        }

        private void DesignParams(string searchBy)
        {
            Context.AddParameter(Names.Parameter.Connection)
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);

            switch (searchBy)
            {
                // Searching by state is the one branch where the state parameter is mandatory,
                // since it is the only filter here.
                case Names.Discovery.SearchByOptionsRequester.State:
                    Context.AddParameter(Names.Parameter.State)
                           .WithOptions(RequesterStateOptions)
                           .WithDefaultValue(RequesterStateOptions.FirstOrDefault())
                           .WithDataType(typeof(string))
                           .IsMandatory(true);
                    break;

                // Email lookup: the email value is mandatory and state stays optional, with the
                // first state option preselected.
                case RequesterEmail:
                    Context.AddParameter(Names.Parameter.State)
                           .WithOptions(RequesterStateOptions)
                           .WithDefaultValue(RequesterStateOptions.FirstOrDefault())
                           .WithDataType(typeof(string));
                    Context.AddParameter(RequesterEmail)
                           .WithDataType(typeof(string))
                           .IsMandatory(true);
                    break;

                case Names.Discovery.SearchByOptionsRequester.Phone:
                    Context.AddParameter(Names.Parameter.State)
                           .WithOptions(RequesterStateOptions)
                           .WithDefaultValue(RequesterStateOptions.FirstOrDefault())
                           .WithDataType(typeof(string));
                    Context.AddParameter(Names.Parameter.Phone)
                           .WithDataType(typeof(string))
                           .IsMandatory(true);
                    break;

                case Names.Discovery.SearchByOptionsRequester.MobilePhone:
                    Context.AddParameter(Names.Parameter.State)
                           .WithOptions(RequesterStateOptions)
                           .WithDefaultValue(RequesterStateOptions.FirstOrDefault())
                           .WithDataType(typeof(string));
                    Context.AddParameter(Names.Parameter.MobilePhone)
                           .WithDataType(typeof(string))
                           .IsMandatory(true);
                    break;

                // ID lookup takes a long identifier and offers no state filter.
                case Names.Discovery.SearchByOptionsRequester.RequesterId:
                    Context.AddParameter(Names.Parameter.RequesterId)
                           .WithDataType(typeof(long))
                           .IsMandatory(true);
                    break;

                // All requesters: the connection added above is the only parameter.
                case Names.Discovery.SearchByOptionsRequester.All:
                    break;

                // Any selection outside the handled cases, including null, stops design with an
                // invalid-option error naming the search-by discovery.
                default:
                    throw ExceptionFactory.InvalidOption(Names.Discovery.Search_By, searchBy);
            }
        }

        private string DesignSearchBy()
        {
            // Uses the current search-by choice, or the email constant when none is made yet, so a
            // fresh activity starts in email mode.
            var searchByOption = Context.GetSelectionOrDefault(Names.Discovery.Search_By, RequesterEmail);

            // Re-adds the discovery with the resolved value so the list shows the same choice
            // DesignParams will branch on.
            Context.AddDiscovery(Names.Discovery.Search_By)
                   .WithOptions(SearchByOptions)
                   .WithValue(searchByOption);

            return searchByOption;
        }

        /// <summary>
        /// Output fields are the service's requester fields that a get can return (CanGet), fetched
        /// and filtered again on each access.
        /// </summary>
        private List<Core.Data.FieldInfo> GetRequesterFields => Service.GetRequesterFields().Where(f => f.CanGet).ToList();
    }
}
