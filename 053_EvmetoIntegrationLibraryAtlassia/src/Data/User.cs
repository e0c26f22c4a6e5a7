/*
 * Holds one user; RequestPropertyFactory identifies Cloud users by AccountId and Server users by
 * Name.
 */
using System;
using System.Management.Automation;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class User
    {
        public string AccountId { get; set; }
        public string EmailAddress { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool Active { get; set; }
        public string Locale { get; set; }
        public string TimeZone { get; set; }
    }
}
