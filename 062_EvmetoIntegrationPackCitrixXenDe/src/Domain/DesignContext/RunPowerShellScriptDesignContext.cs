/*
 * Lays out the Run PowerShell Script activity: a single Script Text input and four outputs.
 * Redesign is empty, so the layout from Design stays unchanged.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public class RunPowerShellScriptDesignContext : DesignContext
    {
        public RunPowerShellScriptDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway) :
            base(designer, adminAddress, psGateway)
        {
        }

        public override void Design()
        {
            // Script Text has no browser or default, so the script is typed or bound as free text.
            Designer.AddInput("Script Text");

            Designer.AddOutput("Result Object")
                .AsString();

            // The count is the only numeric output; the other three are strings without filters.
            Designer.AddOutput("Result Object Count")
                .AsNumber();
            
            Designer.AddOutput("Result Text")
                .AsString();

            Designer.AddOutput("Warnings")
                .AsString();
        }

        public override void Redesign(IRedesignRequest request)
        {
        }
    }
}
