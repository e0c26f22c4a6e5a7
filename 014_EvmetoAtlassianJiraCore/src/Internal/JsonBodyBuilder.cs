/*
 * Builds the request bodies used for Jira worklog, transition, comment and issue-search calls,
 * choosing a version-specific builder once, when the object is constructed. A base URL whose last
 * path segment is exactly "2" selects the V2 builder, and every other URL selects V3. Each public
 * method only forwards to that builder. The base class builds the search and transition bodies for
 * both versions, while the subclasses differ in how a comment is shaped: a plain string in V2, and
 * a JiraDocument holding one paragraph in V3.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using Flurl;
using Evmeto.Atlassian.Jira.Core.Models;

namespace Evmeto.Atlassian.Jira.Core.Internal
{
    internal sealed class JsonBodyBuilder : IJsonBodyBuilder
    {
        /// <summary>
        /// Set only in the constructor, so one instance never mixes body formats between calls.
        /// </summary>
        private readonly IJsonBodyBuilder _impl;

        public JsonBodyBuilder(Url baseUrl)
        {
            // The match is exact, so a URL ending ".../api/2" picks V2, and one ending ".../api/3"
            // or with no path segments (LastOrDefault gives null) picks V3.
            if (baseUrl.PathSegments.LastOrDefault() == "2")
            {
                _impl = new JsonBodyBuilderV2();
            }
            else
            {
                _impl = new JsonBodyBuilderV3();
            }
        }

        public object BuildWorklogBody(AddOrUpdateWorklogRequest request)
        {
            return _impl.BuildWorklogBody(request);
        }

        public object BuildCreateTransitionIssue(TransitionIssueRequest request)
        {
            return _impl.BuildCreateTransitionIssue(request);
        }

        public object BuildAddComment(string comment, string visibleTo = null)
        {
            return _impl.BuildAddComment(comment, visibleTo);
        }

        public object BuildGetIssues(string jql, string nextPageToken = null, int? maxResults = null)
        {
            return _impl.BuildGetIssues(jql, nextPageToken, maxResults);
        }

        private abstract class JsonBodyBuilderBase : IJsonBodyBuilder
        {
            public virtual object BuildGetIssues(string jql, string nextPageToken = null, int? maxResults = null)
            {
                // An ExpandoObject holds only the members that get assigned, so optional keys
                // below are left out rather than carrying null values.
                dynamic body = new ExpandoObject();
                body.jql = jql;
                body.expand = "names,schema";
                body.fields = new[] {"*navigable"};
                
                // A null, empty or whitespace-only token counts as "first page" and adds no key.
                if (!string.IsNullOrWhiteSpace(nextPageToken))
                {
                    body.nextPageToken = nextPageToken;
                }

                // Only HasValue is checked, so a value of 0 is still sent.
                if (maxResults.HasValue)
                {
                    body.maxResults= maxResults.Value;
                }

                return body;
            }

            public object BuildCreateTransitionIssue(TransitionIssueRequest request)
            {
                dynamic body = new ExpandoObject();
                // Assigned as given, even when Values is null.
                body.fields = request.Values;
                body.transition = new { id = request.TransitionId };

                // Only null skips the update block, so an empty string comment still produces one.
                if (request.Comment == null)
                {
                    return body;
                }

                // A virtual call, so the comment takes the V2 string form or the V3 document form
                // to match the builder chosen in the constructor.
                var update = BuildAddComment(request.Comment, request.Visibility);

                // The resulting shape is update.comment, an array with a single element whose
                // "add" member holds the comment object.
                body.update = new
                {
                    comment = new[]
                    {
                        new {add = update}
                    }
                };

                return body;
            }

            public abstract object BuildAddComment(string comment, string visibleTo = null);
            public abstract object BuildWorklogBody(AddOrUpdateWorklogRequest request);
        }

        private class JsonBodyBuilderV2 : JsonBodyBuilderBase
        {
            public override object BuildAddComment(string comment, string visibleTo = null)
            {
                // A null or whitespace role means the comment carries no visibility restriction.
                if (string.IsNullOrWhiteSpace(visibleTo))
                {
                    return new {body = comment};
                }

                return new
                {
                    body = comment,
                    visibility = new Visibility {Identifier = visibleTo, Type = "role"}
                };
            }

            public override object BuildWorklogBody(AddOrUpdateWorklogRequest request)
            {
                dynamic updatedWorklog = new ExpandoObject();

                // Unlike V3, the comment is always set, so a null or empty comment is still
                // present as a member.
                updatedWorklog.comment = request.Comment;

                if (request.Started.HasValue)
                {
                    // Converts to UTC and then writes a fixed ".000+0000" suffix, so milliseconds
                    // are dropped. For example, 10:30:15.789 at UTC+2 becomes
                    // "...T08:30:15.000+0000".
                    updatedWorklog.started = request.Started.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.000+0000", CultureInfo.InvariantCulture);
                }

                if (!string.IsNullOrWhiteSpace(request.TimeSpent))
                {
                    updatedWorklog.timeSpent = request.TimeSpent;
                }

                // With no role there is nothing more to add, so the body is returned without a
                // visibility member.
                if (string.IsNullOrWhiteSpace(request.Visibility))
                {
                    return updatedWorklog;
                }

                updatedWorklog.visibility = new Visibility
                {
                    Identifier = request.Visibility,
                    Type = "role"
                };

                return updatedWorklog;
            }
        }

        private class JsonBodyBuilderV3 : JsonBodyBuilderBase
        {
            public override object BuildAddComment(string comment, string visibleTo = null)
            {
                // The text goes into a single paragraph as one text node, however many lines it
                // contains.
                var docComment = new JiraDocument();
                docComment
                    .AddParagraph()
                    .AddText(comment);

                dynamic jsonObject = new ExpandoObject();
                jsonObject.body = docComment;

                // Without a role the body member is the only one returned.
                if (string.IsNullOrWhiteSpace(visibleTo))
                {
                    return jsonObject;
                }

                jsonObject.visibility = new Visibility
                {
                    Identifier = visibleTo,
                    Type = "role"
                };

                return jsonObject;
            }

            public override object BuildWorklogBody(AddOrUpdateWorklogRequest request)
            {
                dynamic updatedWorklog = new ExpandoObject();

                // Same UTC conversion and fixed-suffix formatting as the V2 builder.
                if (request.Started.HasValue)
                {
                    updatedWorklog.started = request.Started.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.000+0000", CultureInfo.InvariantCulture);
                }

                if (!string.IsNullOrWhiteSpace(request.TimeSpent))
                {
                    updatedWorklog.timeSpent = request.TimeSpent;
                }

                // Visibility is added before the comment check, so it is kept even when no comment
                // is sent.
                if (!string.IsNullOrWhiteSpace(request.Visibility))
                {
                    updatedWorklog.visibility = new Visibility
                    {
                        Identifier = request.Visibility,
                        Type = "role"
                    };
                }

                // A blank comment leaves out the comment member entirely, where V2 would still
                // send it.
                if (string.IsNullOrWhiteSpace(request.Comment))
                {
                    return updatedWorklog;
                }

                var docComment = new JiraDocument();
                docComment
                    .AddParagraph()
                    .AddText(request.Comment);

                updatedWorklog.comment = docComment;

                return updatedWorklog;
            }
        }
    }
}
