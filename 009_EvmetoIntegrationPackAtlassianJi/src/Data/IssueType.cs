/*
 * Holds an issue type's int id and name, with no activity data attributes.
 */
namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
	public class IssueType
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
