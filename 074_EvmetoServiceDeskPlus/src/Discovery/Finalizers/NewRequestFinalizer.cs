/*
 * Finalizes the new-request activity: the Default set, the connection, field values rendered as a
 * PowerShell hashtable, and a template name when one can be found.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class NewRequestFinalizer : CommandFinalizerBase
    {
        public NewRequestFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            UseParameterSet("Default");
            PassThruParameter("Connection");
            SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());

            // An explicit "Request Template" property wins. Only when that property is absent is
            // the default template's name used, and the null-conditional gives null when there is
            // no default. A property present with an empty value therefore sets no template and
            // does not fall back.
            if (!TryGetDiscoveryProperty("Request Template", out string templateName))
            {
                templateName = GetDefaultRequestTemplate()?.Name;
            }

            if (templateName.IsNotNullOrEmpty())
            {
                SetParameter("Template").ToConstantValue(templateName);
            }
        }
    }
}
