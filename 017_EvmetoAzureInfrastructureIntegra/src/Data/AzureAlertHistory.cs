/*
 * Holds one alert-history record as plain settable properties with no logic: alert identifiers and
 * name, comments and description, the modification event with its old and new values, and who made
 * it and when. ModifiedAt is nullable, so an absent time stays null.
 */
using System;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureAlertHistory : IAzureAlertHistory
    {
        public string AlertId { get; set; }

        public string AlertGuid { get; set; }

        public string AlertHistoryId { get; set; }

        public string AlertName { get; set; }

        public string Comments { get; set; }

        public string Description { get; set; }

        public string ModificationEvent { get; set; }

        public DateTime? ModifiedAt { get; set; }

        public string ModifiedBy { get; set; }

        public string NewValue { get; set; }

        public string OldValue { get; set; }

        public string ResourceType { get; set; }
    }
}
