/*
 * Maps one comment entry from a deserialized JSON response, held as a string-keyed dictionary,
 * onto a Comment, and maps a JsonArray of such entries onto a sequence of comments. Create copies
 * each known key only when its value has the expected runtime type, so a missing or mistyped key
 * leaves the property at its default of 0, false or null. The nested "user" entry goes through
 * User.Create, and Convert drops any array item that Create rejects.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.SolarWinds.ServiceDesk.Library.Extensions;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class Comment
    {
        public static Comment Create(object obj)
        {
            // Anything other than a Dictionary<string, object>, null included, gives null rather
            // than an exception, and Convert relies on that to filter items.
            if (!(obj is Dictionary<string, object> dictionary))
            {
                return null;
            }

            var comment = new Comment();

            if (dictionary.TryGetLongValue("id", out var id))
            {
                comment.CommentId = id;
            }

            if (dictionary.TryGetStringValue("body", out var body))
            {
                comment.CommentText = body;
            }

            if (dictionary.TryGetStringValue("created_at", out var createDate))
            {
                comment.CreateDate = createDate;
            }

            if (dictionary.TryGetStringValue("updated_at", out var updateDate))
            {
                comment.UpdateDate = updateDate;
            }

            if (dictionary.TryGetBoolValue("is_private", out var isPrivate))
            {
                comment.IsPrivate = isPrivate;
            }

            if (dictionary.TryGetBoolValue("isTask", out var isTask))
            {
                comment.IsTask = isTask;
            }

            if (dictionary.TryGetLongValue("commenter_id", out var parentRecordId))
            {
                comment.ParentRecordId = parentRecordId;
            }

            if (dictionary.TryGetStringValue("commenter_type", out var parentType))
            {
                comment.ParentType = parentType;
            }

            // User.Create returns null when the value is not a dictionary, so a "user" key holding
            // anything else leaves User null.
            if (dictionary.TryGetValue("user", out var user))
            {
                comment.User = Data.User.Create(user);
            }

            return comment;
        }

        public static IEnumerable<Comment> Convert(object obj)
        {
            if (obj is JsonArray array)
            {
                // ConvertAll is the List<object> method, so Create runs at once for every item,
                // while the Where filter is lazy and runs again on each enumeration.
                return array.ConvertAll(Create).Where(converted => converted != null);
            }

            // Any other input, null included, gives an empty list rather than null.
            return new List<Comment>();
        }


        public long CommentId { get; set; }
        public string CommentText { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public bool IsPrivate { get; set; }
        public bool IsTask { get; set; }
        public long ParentRecordId { get; set; }
        public string ParentType { get; set; }

        public User User { get; set; }
    }
}
