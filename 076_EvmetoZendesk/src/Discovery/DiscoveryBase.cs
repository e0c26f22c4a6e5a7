/*
 * Gives the designer and finalizer subclasses one shared client and three protected lookups, for
 * ticket fields, custom ticket fields and locales. Each lookup goes straight to the client on
 * every call, and nothing is cached here.
 */
namespace Evmeto.Zendesk.Discovery
{
    using Evmeto.Zendesk.Library.Domain;
    using Evmeto.Zendesk.Library.Model;

    public class DiscoveryBase
    {
        private readonly IZendeskClient _zendeskClient;

        protected DiscoveryBase(IZendeskClient zendeskClient)
        {
            _zendeskClient = zendeskClient;
        }

        protected global::System.Collections.Generic.IList<TicketField> GetTicketFields()
        {
            return _zendeskClient.GetTicketFields();
        }

        protected global::System.Collections.Generic.IList<TicketField> GetTicketCustomFields()
        {
            return _zendeskClient.GetTicketCustomFields();
        }

        protected global::System.Collections.Generic.IList<Locale> GetLocales()
        {
            return _zendeskClient.GetLocales();
        }
    }
}
