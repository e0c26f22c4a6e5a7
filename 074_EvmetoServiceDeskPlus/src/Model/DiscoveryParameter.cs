/*
 * Spaced display labels for the options that choose a request template or how a command picks its
 * target; the matching By classes list the choices.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class DiscoveryParameter
    {
        public const string RequestTemplate = "Request Template";
        public const string CloseBy = "Close By";
        public const string SearchBy = "Search By";
        public const string AddBy = "Add By";
        public const string RemoveBy = "Remove By";
        public const string UpdateBy = "Update By";
    }
}
