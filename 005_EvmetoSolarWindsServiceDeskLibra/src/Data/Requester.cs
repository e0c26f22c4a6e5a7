/*
 * Holds a requester's name and email plus nullable ids, where null means that id was not given.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class Requester
    {
        public string name { get; set; }
        public string email { get; set; }
        public long? id { get; set; }
        public long? account_id { get; set; }
        public long? user_id { get; set; }
    }
}
