/*
 * Holds the option labels that designers offer as choices; each List fixes the order in which they
 * are shown. Designers and finalizers switch on these same constants. Changing a label's text
 * therefore makes an activity designed with the old text hit the default case and throw
 * InvalidOptionEx.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Infrastructure.Common.Strings
{
    public static class TemplateSourceOptions
    {
        public const string AzureDeployment = "Azure Deployment";
        public const string LocalFile = "Local File";

        public static readonly IList<string> List = new List<string> { AzureDeployment, LocalFile };
    }

    public static class SearchByOptionsGetResourceGroup
    {
        public const string Name = "Name";
        public const string TagName = "Tag Name";
        public const string TagNameAndValue = "Tag Name And Value";

        public static readonly IList<string> List = new List<string> { Name, TagName, TagNameAndValue };
    }

    public static class SearchByOptionsGetResource
    {
        public const string ResourceId = "Resource ID";
        public const string TagName = "Tag Name";
        public const string TagNameAndValue = "Tag Name And Value";
        public const string Filters = "Filters";

        public static readonly IList<string> List = new List<string> { ResourceId, TagName, TagNameAndValue, Filters };
    }

}
