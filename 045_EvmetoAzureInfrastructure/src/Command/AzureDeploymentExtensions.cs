/*
 * Turns a deployment into a PSObject that always has a DeploymentId note and, when both the
 * deployment and a template are present, one note per deployment output that the template
 * declares. Outputs the template marks as secure strings or secure objects are left out, so their
 * values never reach the pipeline.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Extensions;

namespace Evmeto.Azure.Infrastructure.Command
{
    public static class AzureDeploymentExtensions
    {
        public static PSObject ToPsObject(this IAzureDeployment deployment, IAzureTemplate template = null)
        {
            // A template passed in explicitly wins over the deployment's own; if deployment is
            // null, the template falls back to null without throwing.
            return BuildOutputPsObject(deployment, template ?? deployment?.Template);
        }

        private static PSObject BuildOutputPsObject(IAzureDeployment deployment, IAzureTemplate template)
        {
            var psObject = new PSObject();
            // Added before the null checks, so even a null deployment gives an object with a
            // DeploymentId note set to null.
            AddProperty(psObject, "DeploymentId", deployment?.DeploymentId);

            if (deployment == null)
            {
                return psObject;
            }

            if (template == null)
            {
                return psObject;
            }

            AddDeploymentOutputs(psObject, deployment, template);

            return psObject;
        }

        private static void AddDeploymentOutputs(PSObject psObject, IAzureDeployment deployment, IAzureTemplate template)
        {
            if (deployment.DeploymentOutputs == null)
            {
                return;
            }

            foreach (var deploymentOutput in deployment.DeploymentOutputs)
            {
                // Names match without regard to case, and the note takes the template's spelling:
                // a deployment output "vmname" matched to template output "VmName" becomes a note
                // named "VmName".
                var output = template.Outputs.FirstOrDefault(o => o.Name.EqualsIgnoreCase(deploymentOutput.Name));
                // Outputs that the template does not declare are skipped along with secure ones,
                // so only declared, non-secure outputs are shown.
                if (output == null ||
                    output.Type == AzureTemplateDataType.SecureString || 
                    output.Type == AzureTemplateDataType.SecureObject)
                {
                    continue;
                }

                AddProperty(psObject, output.Name, deploymentOutput.Value);
            }
        }

        private static void AddProperty(PSObject psObject, string name, object value)
        {
            var note = new PSNoteProperty(name, value);
            psObject.Properties.Add(note);
        }
    }
}
