/*
 * Optional caller-side filters for resource lookups: exact name, name regex, IDs and types.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class ResourceQuery
{
    public string? ResourceName { get; set; }

    public string? ResourceNameRegex { get; set; }

    public List<string>? ResourceId { get; set; }

    public List<string>? ResourceType { get; set; }
}
