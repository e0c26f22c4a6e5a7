/*
 * Holds one template output's name, data type and value; AzureDeploymentOutput adds no members of
 * its own.
 */
namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureTemplateOutput
    {
        public string Name { get; set; }
        public AzureTemplateDataType Type { get; set; }

        public object Value { get; set; }
    }

    public class AzureDeploymentOutput : AzureTemplateOutput
    {

    }
}
