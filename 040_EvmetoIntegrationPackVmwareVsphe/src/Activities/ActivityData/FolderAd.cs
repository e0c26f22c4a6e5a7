/*
 * Publishes a vSphere folder as Orchestrator activity data, with every property forwarded to the
 * wrapped IVsphereFolder. Unlike the other wrappers, no property carries an Internal attribute.
 * Every property, including the MOR references, is filterable with the full set of text relations,
 * DoesNotContain among them. As a result, folders can be matched by partial names, paths or
 * reference strings.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    [ActivityData]
    public class FolderAd : ActivityData, IVsphereFolder
    {
        /// <summary>
        /// Kept as the single source of every output, and read on each access rather than copied.
        /// </summary>
        private readonly IVsphereFolder _folder;

        /// <summary>
        /// Stored without a null check. A null folder only fails when a property is read.
        /// </summary>
        public FolderAd(IVsphereFolder folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// The output and filter label is "Child Types" while the property is named Type. Workflow
        /// users see the label, and code sees the property name.
        /// </summary>
        [ActivityOutput("Child Types")]
        [ActivityFilter("Child Types", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string Type => _folder.Type;

        [ActivityOutput("Name")]
        [ActivityFilter("Name", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string Name => _folder.Name;

        /// <summary>
        /// Path is published alongside Name, so both a full path and a bare name can be used to
        /// filter.
        /// </summary>
        [ActivityOutput("Path")]
        [ActivityFilter("Path", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string Path => _folder.Path;

        /// <summary>
        /// The MOR filters here allow Contains and pattern relations, so partial reference strings
        /// can match, whereas other wrappers restrict MOR filters to exact equality.
        /// </summary>
        [ActivityOutput("Folder (MOR)")]
        [ActivityFilter("Folder (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string Mor => _folder.Mor;

        [ActivityOutput("Parent (MOR)")]
        [ActivityFilter("Parent (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string ParentMor => _folder.ParentMor;

        /// <summary>
        /// The datacenter is given both by name and by MOR, and each can be filtered on its own.
        /// </summary>
        [ActivityOutput("Datacenter")]
        [ActivityFilter("Datacenter", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string Datacenter => _folder.Datacenter;

        [ActivityOutput("Datacenter (MOR)")]
        [ActivityFilter("Datacenter (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string DatacenterMor => _folder.DatacenterMor;
    }
}
