/*
 * Presents a vSphere guest operating system description as Orchestrator activity data. Its five
 * string properties forward to the wrapped IVsphereGuestOs, and each is both published and
 * filterable with the full set of text relations. Only Support Level also offers a fixed option
 * list.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    [ActivityData]
    public class GuestOsAd : ActivityData, IVsphereGuestOs
    {
        /// <summary>
        /// The one wrapped instance. It is never cached or copied, so every output reads it live.
        /// </summary>
        private readonly IVsphereGuestOs _guestOs;

        /// <summary>
        /// No null check is made. A null argument only faults when an output is read.
        /// </summary>
        public GuestOsAd(IVsphereGuestOs guestOs)
        {
            _guestOs = guestOs;
        }

        /// <summary>
        /// Full name, family and ID are all filterable. Pattern relations let one filter match
        /// several related guest types.
        /// </summary>
        [ActivityOutput("Full Name")]
        [ActivityFilter("Full Name", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string FullName => _guestOs.FullName;

        [ActivityOutput("Family")]
        [ActivityFilter("Family", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string Family => _guestOs.Family;

        [ActivityOutput("ID")]
        [ActivityFilter("ID", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string Id => _guestOs.Id;

        /// <summary>
        /// Passed through as the wrapped string, with no mapping to device types here.
        /// </summary>
        [ActivityOutput("Recommended NIC Card")]
        [ActivityFilter("Recommended NIC Card", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        public string RecommendedNicCard => _guestOs.RecommendedNicCard;

        /// <summary>
        /// The Options list gives the filter suggested values, but because Contains and pattern
        /// relations are also allowed, a filter can use any text.
        /// </summary>
        [ActivityOutput("Support Level")]
        [ActivityFilter("Support Level", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern,
            Options = "deprecated,experimental,legacy,supported,techPreview,terminated,unsupported")]
        public string SupportLevel => _guestOs.SupportLevel;
    }
}
