/*
 * Finalizes Get-AzureKaResource by mapping the stored Search By choice to one of four parameter
 * sets. Each set passes Connection and the mode's own parameters through under the same names that
 * the designer added. Filters mode uses the Default set and builds Filters as a PowerShell filter
 * expression. Unlike the resource group finalizer, this has no branch for a missing choice.
 */
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class GetAzureResourceFinalizer : AzureActivityFinalizer
    {
        public GetAzureResourceFinalizer(IFinalizeContext context, IAzureServiceProvider provider)
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // A null or empty choice falls to the default case and throws InvalidOptionEx.
            string searchBy = GetPropertyValue("Search By");
            switch (searchBy)
            {
                case Common.Strings.SearchByOptionsGetResource.ResourceId:
                    FinalizeGetById();
                    break;
                case Common.Strings.SearchByOptionsGetResource.TagName:
                    FinalizeGetByTagName();
                    break;
                case Common.Strings.SearchByOptionsGetResource.TagNameAndValue:
                    FinalizeGetByTagNameAndValue();
                    break;
                case Common.Strings.SearchByOptionsGetResource.Filters:
                    FinalizeGetByFilters();
                    break;
                default:
                    throw ExceptionFactory.InvalidOptionEx("Search By", searchBy);
            }
        }

        private void FinalizeGetById()
        {
            // The names passed to SetParameter and ToParameter must match those the designer gave
            // to AddParameter.
            Context.UseParameterSet("GetById")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ResourceId").ToParameter("ResourceId");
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

        private void FinalizeGetByFilters()
        {
            // Only Filters mode uses the Default set; every other mode selects a set named after
            // it.
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }
    }
}
