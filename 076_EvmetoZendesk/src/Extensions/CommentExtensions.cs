/*
 * Converts a Comment into a PSObject holding only the properties that have output metadata,
 * through the shared ZendeskObjectExtensionsCommon routine.
 */
using System.Management.Automation;

using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Extensions
{
    public static class CommentExtensions
    {
        public static PSObject ToPsObject(this Comment comment)
        {
            return ZendeskObjectExtensionsCommon.ToPsObject(comment,
                ZendeskPropertyInfo.GetProperties<Comment>());
        }
    }
}
