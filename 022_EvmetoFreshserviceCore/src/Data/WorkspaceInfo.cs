/*
 * Holds a workspace's name and its numeric id, with no behaviour.
 */
namespace Evmeto.Freshservice.Core.Data
{
    public class WorkspaceInfo
    {
        public string Name { get; set; }
        public long Id { get; set; }
    }
}
