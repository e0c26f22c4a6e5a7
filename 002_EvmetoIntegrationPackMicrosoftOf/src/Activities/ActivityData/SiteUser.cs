/*
 * Wraps one SharePoint client User and publishes its fields as activity outputs and many-valued
 * filters. Each getter looks up its own Display label in the static InternalNames map to get the
 * CSOM member name. It then reads that name from the wrapped User through the string, int or bool
 * helper. The attribute label and the dictionary key are the same constant, so they cannot drift
 * apart.
 */
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Microsoft.SharePoint.Client;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Activities.ActivityData
{
    [ActivityData]
    public class SiteUser
    {
        /// <summary>
        /// The User is read on every property access, and nothing is copied out at construction.
        /// </summary>
        private readonly User _user;

        public SiteUser(User user)
        {
            _user = user;
        }

        /// <summary>
        /// Every filter in this class sets Relations to Relation.Many, whereas the filters in Site
        /// leave it unset.
        /// </summary>
        [ActivityOutput(Office365.Strings.SharePoint.Display.Email)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.Email, Relations = Relation.Many)]
        public string Email
        {
            // For example, Email looks up the key "Email" and gets "Email". If a label were
            // missing from InternalNames, the indexer would throw KeyNotFoundException before the
            // User is touched.
            get { return _user.GetStrProperty(InternalNames[Office365.Strings.SharePoint.Display.Email]); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.Title)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.Title, Relations = Relation.Many)]
        public string Title
        {
            get { return _user.GetStrProperty(InternalNames[Office365.Strings.SharePoint.Display.Title]); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.LoginName)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.LoginName, Relations = Relation.Many)]
        public string LoginName
        {
            get { return _user.GetStrProperty(InternalNames[Office365.Strings.SharePoint.Display.LoginName]); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.Id)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.Id, Relations = Relation.Many)]
        public int Id
        {
            // The Display.Id label is "ID" and maps to the member "Id", read here as int, whereas
            // Site.Id is returned as a string.
            get { return _user.GetIntProperty(InternalNames[Office365.Strings.SharePoint.Display.Id]); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.IsHiddenInUi)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.IsHiddenInUi, Relations = Relation.Many)]
        public bool IsHiddenInUi
        {
            // The key "Is Hidden In UI" maps to "IsHiddenInUI", so the map also absorbs
            // differences in case and spacing between a label and its member name.
            get { return _user.GetBoolProperty(InternalNames[Office365.Strings.SharePoint.Display.IsHiddenInUi]); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.IsSiteAdmin)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.IsSiteAdmin, Relations = Relation.Many)]
        public bool IsSiteAdmin
        {
            get { return _user.GetBoolProperty(InternalNames[Office365.Strings.SharePoint.Display.IsSiteAdmin]); }
        }

        [ActivityOutput(Office365.Strings.SharePoint.Display.PrincipalType)]
        [ActivityFilter(Office365.Strings.SharePoint.Display.PrincipalType, Relations = Relation.Many)]
        public string PrincipalType
        {
            // PrincipalType goes through the string helper, so the output is text rather than an
            // enum value.
            get { return _user.GetStrProperty(InternalNames[Office365.Strings.SharePoint.Display.PrincipalType]); }
        }

        /// <summary>
        /// Keys are Display labels and values are CSOM User member names. Keys must stay distinct,
        /// because a duplicate in this initializer throws ArgumentException and fails type
        /// initialization.
        /// </summary>
        public static readonly Dictionary<string, string> InternalNames = new Dictionary<string, string>
        {
            {Office365.Strings.SharePoint.Display.Email, "Email"},
            {Office365.Strings.SharePoint.Display.Title, "Title"},
            {Office365.Strings.SharePoint.Display.Id, "Id"},
            {Office365.Strings.SharePoint.Display.LoginName, "LoginName"},
            {Office365.Strings.SharePoint.Display.IsHiddenInUi, "IsHiddenInUI"},
            {Office365.Strings.SharePoint.Display.IsSiteAdmin, "IsSiteAdmin"},
            {Office365.Strings.SharePoint.Display.PrincipalType, "PrincipalType"},
        };
    }
}
