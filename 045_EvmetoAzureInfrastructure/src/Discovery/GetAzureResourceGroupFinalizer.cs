/*
 * Finalizes Get-AzureKaResourceGroup by mapping the stored Search By choice to a parameter set. An
 * empty choice selects Default with only Connection, which matches the designer's optional search.
 * Each named mode passes Connection plus its own parameters, under the names the designer added.
 * Any other text throws InvalidOptionEx.
 */
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class GetAzureResourceGroupFinalizer : AzureActivityFinalizer
    {
        public GetAzureResourceGroupFinalizer(IFinalizeContext context, IAzureServiceProvider provider)
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            string searchBy = GetPropertyValue("Search By");
            // This check must come before the switch, because a null string there would reach the
            // default case and throw.
            if (searchBy.IsNullOrEmpty())
            {
                FinalizeGetAll();
                return;
            }

            switch (searchBy)
            {
                case Common.Strings.SearchByOptionsGetResourceGroup.Name:
                    FinalizeGetByName();
                    break;
                case Common.Strings.SearchByOptionsGetResourceGroup.TagName:
                    FinalizeGetByTagName();
                    break;
                case Common.Strings.SearchByOptionsGetResourceGroup.TagNameAndValue:
                    FinalizeGetByTagNameAndValue();
                    break;
                default:
                    throw ExceptionFactory.InvalidOptionEx("Search By", searchBy);
            }
        }

        private void FinalizeGetAll()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection");
        }

        private void FinalizeGetByName()
        {
            // "Name" here must match the parameter name the designer added, not its "Group Name"
            // display name.
            Context.UseParameterSet("GetByName")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("Name").ToParameter("Name");
        }

        private void FinalizeGetByTagName()
        {
            Context.UseParameterSet("GetByTagName")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("TagName").ToParameter("TagName");
        }

        private void FinalizeGetByTagNameAndValue()
        {
            Context.UseParameterSet("GetByTagNameAndValue")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("TagName").ToParameter("TagName")
                .SetParameter("TagValue").ToParameter("TagValue");
        }
    }
}
