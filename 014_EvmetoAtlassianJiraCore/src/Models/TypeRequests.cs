using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Author associated with an attachment
    /// </summary>
#endif
    [System.Serializable]
    public sealed class AttachmentAuthor
    {
        /// <summary>
        /// User account ID on Cloud
        /// </summary>
        [JsonProperty("accountId")]
        public string AccountId { get; set; }

        /// <summary>
        /// Account type
        /// </summary>
        [JsonProperty("accountType")]
        public string AccountType { get; set; }

        /// <summary>
        /// Display name
        /// </summary>
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Key
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Active
        /// </summary>
        [JsonProperty("active")]
        public bool? IsActive { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return AccountId;
        }
    }

    /// <summary>
    /// Author associated with a comment
    /// </summary>
    [System.Serializable]
    public sealed class CommentAuthor
    {
        /// <summary>
        /// User account ID on Cloud
        /// </summary>
        [JsonProperty("accountId")]
        public string AccountId { get; set; }

        /// <summary>
        /// Display name
        /// </summary>
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// User is active
        /// </summary>
        [JsonProperty("active")]
        public bool IsActive { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return AccountId;
        }
    }

    /// <summary>
    /// Request to the API <see cref="JiraOnlineApi.AddCommentAsync(string, string, CommentRequest)"/>
    /// </summary>
    public sealed class CommentRequest
    {
        /// <summary>
        /// Construct a new <see cref="CommentRequest"/> with the specified text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="visibility"></param>
        public CommentRequest(string text, string visibility = default(string))
        {
            Text = text;
            VisibleToRole = visibility;
        }

        /// <summary>
        /// Constructor for JSON deserialization. Do not use.
        /// </summary>
        public CommentRequest()
        {

        }
        /// <summary>
        /// Comment text
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Name of the role visible to the comment
        /// </summary>
        public string VisibleToRole { get; set; }
    }

    /// <summary>
    /// Attribute to mark an object as an output object
    /// </summary>
    public sealed class OutputObjectAttribute : Attribute
    {

    }

    /// <summary>
    /// Request to get assignable users.
    /// </summary>
    public sealed class FindAssignableUsersRequest
    {
        private List<string> _projects;

        /// <summary>
        /// The account ID of the user.
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// A query string that is matched against user attributes, such as displayName and emailAddress.
        /// </summary>
        public string Query { get; set; }

        /// <summary>
        /// List of project keys.
        /// </summary>
        public List<string> Projects
        {
            get { return _projects ?? (_projects = new List<string>()); }
            set { _projects = value; }
        }
    }

    /// <summary>
    /// Request to create a user
    /// </summary>
    public sealed class CreateUserRequest
    {
        private List<string> _products;

        /// <summary>
        /// The email address of the user. The email address does not need to match an Atlassian account or be verified. If the email address is already registered, set the request type to silent and the email isn't sent.
        /// </summary>
        public string EmailAddress { get; set; }
        /// <summary>
        /// A list of product keys, such as 'jira-software' and 'jira-servicedesk'. If specified, this ensures the user has a license
        /// </summary>
        public List<string> Products
        {
            get { return _products ?? (_products = new List<string>()); }
            set { _products = value; }
        }
    }
}
