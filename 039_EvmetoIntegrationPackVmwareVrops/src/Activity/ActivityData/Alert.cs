/*
 * Wraps a VropsAlert as Orchestrator activity data. Each read-only property forwards one field of
 * the wrapped alert, is published as an activity output, and several also carry filter attributes
 * with fixed option lists. Time fields pass through a null-conditional, so a missing time stays
 * null. Subtype, Type, ActiveOnly and AlertName are settable properties that are not read from the
 * alert, and the last two have filter attributes but no output.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity.ActivityData
{
    [Microsoft.SystemCenter.Orchestrator.Integration.ActivityData]
    public class Alert
    {
        /// <summary>
        /// These comma-separated lists supply the Options of the matching filter attributes below.
        /// Each list is one string whose entries are split at the commas.
        /// </summary>
        public const string AlertImpactOptions = "HEALTH,RISK,EFFICIENCY";
        public const string AlertLevelOptions = "UNKNOWN,NONE,INFORMATION,WARNING,IMMEDIATE,CRITICAL,AUTO";
        public const string AlertStatusOptions = "NEW,ACTIVE,UPDATED,CANCELED";
        public const string ControlStateOptions = "OPEN,ASSIGNED,SUSPENDED,SUPPRESSED";

        /// <summary>
        /// Protected so that derived classes can reach the wrapped alert.
        /// </summary>
        protected VropsAlert VropsAlert { get; }

        public Alert(VropsAlert vropsAlert)
        {
            // Null is rejected here because every forwarding property dereferences VropsAlert
            // without a check.
            VropsAlert = vropsAlert ?? throw new ArgumentNullException(nameof(vropsAlert));
        }

        [ActivityOutput(Strings.AlertId)]
        [ActivityFilter(Strings.AlertId, Relations = Relation.Equals | Relation.DoesntEqual)]
        public string AlertId => VropsAlert.AlertId;


        [ActivityOutput(Strings.AlertDefinitionId)]
        [ActivityFilter(Strings.AlertDefinitionId, Relations = Relation.Equals | Relation.DoesntEqual)]
        public string AlertDefinitionId => VropsAlert.AlertDefinitionId;


        [ActivityOutput(Strings.AlertDefinition)]
        public string AlertDefinitionName => VropsAlert.AlertDefinitionName;


        [ActivityOutput(Strings.AlertImpact)]
        [ActivityFilter(Strings.AlertImpact, Relations = Relation.Equals | Relation.DoesntEqual, Options = AlertImpactOptions)]
        public string AlertImpact => VropsAlert.AlertImpact;


        [ActivityOutput(Strings.AlertLevel)]
        [ActivityFilter(Strings.AlertLevel, Relations = Relation.Equals | Relation.DoesntEqual,
            Options = AlertLevelOptions)]
        public string AlertLevel => VropsAlert.AlertLevel;


        [ActivityOutput(Strings.CancelTimeUtc)]
        public DateTime? CancelTimeUtc => VropsAlert.CancelTimeUtc?.DateTime;


        [ActivityOutput(Strings.ControlState)]
        [ActivityFilter(Strings.ControlState, Relations = Relation.Equals | Relation.DoesntEqual,
            Options = ControlStateOptions)]
        public string ControlState => VropsAlert.ControlState;


        [ActivityOutput(Strings.OwnerId)]
        [ActivityFilter(Strings.OwnerId, Relations = Relation.Equals | Relation.DoesntEqual)]
        public string OwnerId => VropsAlert.OwnerId;


        [ActivityOutput(Strings.OwnerName)]
        [ActivityFilter(Strings.OwnerName, Relations = Relation.RegEx | Relation.Like)]
        public string OwnerName => VropsAlert.OwnerName;


        [ActivityOutput(Strings.ResourceId)]
        public string ResourceId => VropsAlert.ResourceId;


        [ActivityOutput(Strings.StartTimeUtc)]
        public DateTime? StartTimeUtc => VropsAlert.StartTimeUtc?.DateTime;


        [ActivityOutput(Strings.Status)]
        [ActivityFilter(Strings.Status, Relations = Relation.Equals | Relation.DoesntEqual,
            Options = AlertStatusOptions)]
        public string Status => VropsAlert.Status;

        [ActivityOutput(Strings.Subtype)]
        public string Subtype { get; set; }


        [ActivityOutput(Strings.SuspendUntilTimeUtc)]
        public DateTime? SuspendUntilTimeUtc => VropsAlert.SuspendUntilTimeUtc?.DateTime;


        [ActivityOutput(Strings.Type)]
        public string Type { get; set; }


        [ActivityOutput(Strings.UpdateTimeUtc)]
        public DateTime? UpdateTimeUtc => VropsAlert.UpdateTimeUtc?.DateTime;


        [ActivityFilter(Strings.ActiveOnly, Relations = Relation.Equals | Relation.DoesntEqual, Options = Strings.FilterOptions.Bool)]
        public bool ActiveOnly { get; set; }

        [ActivityFilter(Strings.AlertDefinition, Relations = Relation.Like)]
        public string AlertName { get; set; }
    }
}
