using Evmeto.Atlassian.Jira.Core.Models;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Atlassian.Jira.Internal
{
    /// <summary>
    /// Provides extensions for converting between Core and PowerShell representations of Jira domain objects.
    /// </summary>
    public static class ModelExtensions
    {
        /// <summary>
        /// Convert a range of <see cref="IssueTransition"/> instances to PowerShell objects.
        /// </summary>
        /// <param name="items">The source objects.</param>
        /// <returns>The converted objects.</returns>
        public static PSObject[] MapRange(this IEnumerable<IssueTransition> items)
        {
            // ToArray materializes the results, so later changes to the source sequence do not
            // affect what was returned.
            return items.Select(Map).ToArray();
        }

        /// <summary>
        /// Converts an <see cref="IssueTransition"/> to a PowerShell objects.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The converted object.</returns>
        public static PSObject Map(this IssueTransition source)
        {
            var obj = new PSObject();
            // The type name controls which PowerShell formatting and type data apply. Changing it
            // changes how the object is shown to scripts.
            obj.SetTypeInformation("Evmeto.Atlassian.Jira.Models.IssueTransition");
            obj.AddNoteProperty("Id", source.Id);
            obj.AddNoteProperty("Name", source.Name);
            obj.AddNoteProperty("IsLooped", source.IsLooped);
            obj.AddNoteProperty("IsGlobal", source.IsGlobal);
            obj.AddNoteProperty("IsInitial", source.IsInitial);
            obj.AddNoteProperty("IsAvailable", source.IsAvailable);
            obj.AddNoteProperty("IsConditional", source.IsConditional);

            return obj;
        }

        /// <summary>
        /// Convert a range of <see cref="IssueWorklog"/> instances to PowerShell objects.
        /// </summary>
        /// <param name="items">The source objects.</param>
        /// <returns>The converted objects.</returns>
        public static PSObject[] MapRange(this IEnumerable<IssueWorklog> items)
        {
            return items.Select(Map).ToArray();
        }

        /// <summary>
        /// Converts an <see cref="IssueWorklog"/> to a PowerShell objects.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The converted object.</returns>
        public static PSObject Map(this IssueWorklog source)
        {
            var obj = new PSObject();
            obj.SetTypeInformation("Evmeto.Atlassian.Jira.Models.IssueWorklog");
            obj.AddNoteProperty("Id", source.Id);
            obj.AddNoteProperty("IssueId", source.IssueId);
            obj.AddNoteProperty("Started", source.Started);
            obj.AddNoteProperty("Updated", source.Updated);
            obj.AddNoteProperty("Comment", source.Comment);
            obj.AddNoteProperty("TimeSpent", source.TimeSpent);
            // A missing author, visibility or update author becomes a null property. The property
            // is still present on the object.
            obj.AddNoteProperty("Author", source.Author?.Map());
            obj.AddNoteProperty("Visibility", source.Visibility?.Map());
            obj.AddNoteProperty("UpdateAuthor", source.UpdateAuthor?.Map());
            obj.AddNoteProperty("TimeSpentSeconds", source.TimeSpentSeconds);

            return obj;
        }

        /// <summary>
        /// Convert a range of <see cref="IssueAttachment"/> instances to PowerShell objects.
        /// </summary>
        /// <param name="items">The source objects.</param>
        /// <returns>The converted objects.</returns>
        public static IEnumerable<PSObject> MapRange(this IEnumerable<IssueAttachment> items)
        {
            // Unlike the other MapRange overloads, this returns a lazy sequence. Each enumeration
            // maps the attachments again and creates new PSObjects.
            return items.Select(Map);
        }

        /// <summary>
        /// Converts an <see cref="IssueAttachment"/> to a PowerShell objects.
        /// </summary>
        /// <param name="attachment">The source object.</param>
        /// <returns>The converted object.</returns>
        public static PSObject Map(this IssueAttachment attachment)
        {
            var output = new PSObject();
            output.SetTypeInformation("Evmeto.Atlassian.Jira.Models.IssueAttachment");
            output.AddNoteProperty("Id", attachment.Id);
            output.AddNoteProperty("Size", attachment.Size);
            output.AddNoteProperty("Created", attachment.Created);
            output.AddNoteProperty("Filename", attachment.Filename);
            output.AddNoteProperty("MimeType", attachment.MimeType);
            output.AddNoteProperty("Author", attachment.Author?.Map());
            output.AddNoteProperty("ContentUrl", attachment.ContentUrl);

            return output;
        }

        /// <summary>
        /// Convert an <see cref="Author"/> instance to a PowerShell object.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The converted object.</returns>
        public static PSObject Map(this Author source)
        {
            var obj = new PSObject();
            // Author and AttachmentAuthor are given separate type names. AttachmentAuthor also
            // carries AccountType.
            obj.SetTypeInformation("Evmeto.Atlassian.Jira.Models.Author");
            obj.AddNoteProperty("IsActive", source.IsActive);
            obj.AddNoteProperty("AccountId", source.AccountId);
            obj.AddNoteProperty("DisplayName", source.DisplayName);
            return obj;
        }

        /// <summary>
        /// Convert an <see cref="AttachmentAuthor"/> instance to a PowerShell object.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The converted object.</returns>
        public static PSObject Map(this AttachmentAuthor source)
        {
            var obj = new PSObject();
            obj.SetTypeInformation("Evmeto.Atlassian.Jira.Models.AttachmentAuthor");
            obj.AddNoteProperty("IsActive", source.IsActive);
            obj.AddNoteProperty("AccountId", source.AccountId);
            obj.AddNoteProperty("AccountType", source.AccountType);
            obj.AddNoteProperty("DisplayName", source.DisplayName);
            return obj;
        }

        /// <summary>
        /// Convert a range of <see cref="IssueComment"/> instances to PowerShell objects.
        /// </summary>
        /// <param name="items">The source objects.</param>
        /// <returns>The converted objects.</returns>
        public static PSObject[] MapRange(this IEnumerable<IssueComment> items)
        {
            return items.Select(Map).ToArray();
        }

        /// <summary>
        /// Convert an <see cref="IssueComment"/> to a PowerShell object.
        /// </summary>
        /// <param name="issueComment">The source object.</param>
        /// <returns>The converted object.</returns>
        public static PSObject Map(this IssueComment issueComment)
        {
            var output = new PSObject();
            output.SetTypeInformation("Evmeto.Atlassian.Jira.Models.IssueComment");
            output.AddNoteProperty("Id", issueComment.Id);
            output.AddNoteProperty("Created", issueComment.Created);
            output.AddNoteProperty("Updated", issueComment.Updated);
            output.AddNoteProperty("Author", issueComment.Author?.Map());
            // Only the rendered body is exposed, not any raw body text.
            output.AddNoteProperty("RenderedBody", issueComment.RenderedBody);
            output.AddNoteProperty("Visibility", issueComment.Visibility?.Map());
            output.AddNoteProperty("UpdateAuthor", issueComment.UpdateAuthor?.Map());

            return output;
        }

        /// <summary>
        /// Convert a range of <see cref="IssueWatcher"/> instances to PowerShell objects.
        /// </summary>
        /// <param name="items">The source objects.</param>
        /// <returns>The converted objects.</returns>
        public static PSObject[] MapRange(this IEnumerable<IssueWatcher> items)
        {
            return items.Select(Map).ToArray();
        }

        /// <summary>
        /// Convert an <see cref="IssueWatcher"/> instance to a PowerShell object.
        /// </summary>
        /// <param name="watcher">The source object.</param>
        /// <returns>The converted object.</returns>
        public static PSObject Map(this IssueWatcher watcher)
        {
            var output = new PSObject();
            output.SetTypeInformation("Evmeto.Atlassian.Jira.Models.IssueWatcher");
            // A watcher is given the same property names as Author, but its own type name.
            output.AddNoteProperty("IsActive", watcher.IsActive);
            output.AddNoteProperty("AccountId", watcher.AccountId);
            output.AddNoteProperty("DisplayName", watcher.DisplayName);
            return output;
        }

        /// <summary>
        /// Convert a range of <see cref="AtlassianUser"/> instances to PowerShell objects.
        /// </summary>
        /// <param name="items">The source objects.</param>
        /// <returns>The converted objects.</returns>
        public static PSObject[] MapRange(this IEnumerable<AtlassianUser> items)
        {
            return items.Select(Map).ToArray();
        }

        /// <summary>
        /// Converts an <see cref="AtlassianUser"/> to a PowerShell object.
        /// </summary>
        /// <param name="user">The source object.</param>
        /// <returns>The converted object.</returns>
        public static PSObject Map(this AtlassianUser user)
        {
            var output = new PSObject();
            // Groups are also tagged with the User type name, so the same type data applies to
            // both users and groups.
            output.SetTypeInformation("Evmeto.Atlassian.Jira.Models.User");
            output.AddNoteProperty("Name", user.Name);
            output.AddNoteProperty("Locale", user.Locale);
            output.AddNoteProperty("IsActive", user.IsActive);
            output.AddNoteProperty("TimeZone", user.TimeZone);
            output.AddNoteProperty("AccountId", user.AccountId);
            output.AddNoteProperty("DisplayName", user.DisplayName);
            // EmailAddress is copied as given and may be null or empty when the service withholds
            // it.
            output.AddNoteProperty("EmailAddress", user.EmailAddress);
            return output;
        }

        /// <summary>
        /// Convert a range of <see cref="AtlassianGroup"/> instances to PowerShell objects.
        /// </summary>
        /// <param name="items">The source objects.</param>
        /// <returns>The converted objects.</returns>
        public static PSObject[] MapRange(this IEnumerable<AtlassianGroup> items)
        {
            return items.Select(Map).ToArray();
        }

        /// <summary>
        /// Converts an <see cref="AtlassianGroup"/> to a PowerShell object.
        /// </summary>
        /// <param name="group">The source object.</param>
        /// <returns>The converted object.</returns>
        public static PSObject Map(this AtlassianGroup group)
        {
            var output = new PSObject();
            // Groups share the User type name. Because a group has only Name and GroupId, any view
            // that reads user-only properties such as AccountId will show them as empty for
            // groups.
            output.SetTypeInformation("Evmeto.Atlassian.Jira.Models.User");
            output.AddNoteProperty("Name", group.Name);
            output.AddNoteProperty("GroupId", group.GroupId);
            return output;
        }

        /// <summary>
        /// Convert a <see cref="Visibility"/> instance to a PowerShell object.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The converted object.</returns>
        public static PSObject Map(this Visibility source)
        {
            var obj = new PSObject();
            obj.SetTypeInformation("Evmeto.Atlassian.Jira.Models.Visibility");
            obj.AddNoteProperty("Type", source.Type);
            obj.AddNoteProperty("Value", source.Value);
            // Type, Value and Identifier are copied as they are, with no checks or defaults.
            obj.AddNoteProperty("Identifier", source.Identifier);
            return obj;
        }
    }
}
