/*
 * Describes one user as activity data, with each property both an output and a filter under the
 * same display name.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
    [ActivityData]
    public class User
    {
        /// <summary>
        /// Both AccountId and Name are kept, mirroring the Cloud and Server author outputs chosen
        /// in AddCommentActivity.
        /// </summary>
        [ActivityOutput("Account Id"), ActivityFilter("Account Id")]
        public string AccountId { get; set; }
        [ActivityOutput("Email Address"), ActivityFilter("Email Address")]
        public string EmailAddress { get; set; }
        [ActivityOutput("Name"), ActivityFilter("Name")]
        public string Name { get; set; }
        [ActivityOutput("Display Name"), ActivityFilter("Display Name")]
        public string DisplayName { get; set; }
        /// <summary>
        /// Active defaults to false when not set.
        /// </summary>
        [ActivityOutput("Active"), ActivityFilter("Active")]
        public Boolean Active { get; set; }
        [ActivityOutput("Locale"), ActivityFilter("Locale")]
        public string Locale { get; set; }
        /// <summary>
        /// Locale and TimeZone stay strings.
        /// </summary>
        [ActivityOutput("Time Zone"), ActivityFilter("Time Zone")]
        public string TimeZone { get; set; }
    }
}
