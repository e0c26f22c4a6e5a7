/*
 * Name, sys_id and parent class of one ServiceNow table.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public class SysDbObject
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Parent { get; set; }
    }
}
