/*
 * Defines the service record that the activities publish and filter on, and a service group that
 * holds its member services as host/service pairs. Each NagiosService property carries
 * ActivityOutput, and some also carry ActivityFilter with the listed relations, so Orchestrator
 * exposes them as published data and filter conditions. NagiosServiceGroup starts with an empty
 * Members list and compares members by value through ServiceInfo.
 */
using System;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Relation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    [ActivityData]
    public class NagiosService : ActivityData
    {
        [ActivityFilter(Name = "Service ID", Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Service ID")]
        public int service_id { get; set; }

        [ActivityFilter(Name = "Instance ID", Relations = Relation.EqualTo | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo)]
        [ActivityOutput("Instance ID")]
        public int instance_id { get; set; }

        [ActivityFilter(Name = "Host Name", Relations = Relation.EqualTo | Relation.Contains | Relation.NotEqualTo)]
        [ActivityOutput("Host Name")]
        public string host_name { get; set; }

        [ActivityFilter(Name = "Service Description", Relations = Relation.EqualTo | Relation.Contains | Relation.NotEqualTo)]
        [ActivityOutput("Service Description")]
        public string service_description { get; set; }

        [ActivityOutput("Service Display Name")]
        public string display_name { get; set; }

        [ActivityOutput("Check Interval (min)")]
        public int check_interval { get; set; }

        [ActivityOutput("Retry Interval (min)")]
        public int retry_interval { get; set; }

        [ActivityOutput("Max Check Attempts")]
        public int max_check_attempts { get; set; }

        [ActivityOutput("First Notification Delay (min)")]
        public int first_notification_delay { get; set; }

        [ActivityOutput("Notification Interval")]
        public int notification_interval { get; set; }

        [ActivityOutput("Passive Checks Enabled")]
        public bool passive_checks_enabled { get; set; }

        [ActivityOutput("Active Checks Enabled")]
        public bool active_checks_enabled { get; set; }

        [ActivityOutput("Notifications Enabled")]
        public bool notifications_enabled { get; set; }

        [ActivityOutput("Notes")]
        public string notes { get; set; }
    }

    /// <summary>
    /// Unlike NagiosService, this class carries no ActivityData, ActivityOutput or ActivityFilter
    /// attributes, so none of its properties are published by attribute.
    /// </summary>
    public class NagiosServiceGroup : ActivityData
    {
        public NagiosServiceGroup()
        {
            // Members starts as an empty list rather than null, so callers can add to it or count
            // it right after construction.
            Members = new List<ServiceInfo>();
        }

        public string servicegroup_name { get; set; }
        public int servicegroup_id { get; set; }

        public IList<ServiceInfo> Members { get; set; }

        /// <summary>
        /// Identifies a member by host name and service description. Two instances with the same
        /// pair compare equal and hash alike, so duplicates can be found with Contains or a
        /// HashSet.
        /// </summary>
        public class ServiceInfo
        {
            public string host_name { get; set; }
            public string service_description { get; set; }

            protected bool Equals(ServiceInfo other)
            {
                return string.Equals(host_name, other.host_name) && string.Equals(service_description, other.service_description);
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                // Requires an exact type match, so a subclass instance never equals a plain
                // ServiceInfo, even when the values are the same.
                if (obj.GetType() != this.GetType()) return false;
                return Equals((ServiceInfo)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // A null string hashes as 0. Multiplying the first hash by 397 before the XOR
                    // makes swapped values, such as host "a" with service "b" versus host "b" with
                    // service "a", usually hash differently. The unchecked block lets the product
                    // wrap instead of throwing.
                    return ((host_name != null ? host_name.GetHashCode() : 0) * 397) ^ (service_description != null ? service_description.GetHashCode() : 0);
                }
            }
        }
    }
}
