/*
 * Lays out the user assignment activities. The layout has a User Name input, a target-choice input
 * marked for redesign, one input that depends on the chosen target, and a fixed set of outputs.
 * Design shows the private desktop field. Redesign reads the chosen target from the request and
 * swaps in the field that matches it. The assign and remove subclasses differ only in the name
 * given to the target-choice input.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Strings;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public class AssignUserDesignContext : UserAssignmentDesignContext
    {
        public AssignUserDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway) :
            base(designer, adminAddress, psGateway)
        {
            // The target input is designed under this name, and Redesign reads the chosen target
            // back under the same name.
            TargetPropertyName = "Assign User To";
        }
    }

    public class RemoveUserDesignContext : UserAssignmentDesignContext
    {
        public RemoveUserDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway) :
            base(designer, adminAddress, psGateway)
        {
            TargetPropertyName = "Remove User From";
        }
    }

    public class UserAssignmentDesignContext : DesignContext
    {
        public UserAssignmentDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway) :
            base(designer, adminAddress, psGateway)
        {
        }

        /// <summary>
        /// Subclasses set this in their constructors; the base constructor leaves it unset.
        /// </summary>
        protected string TargetPropertyName { get; set; }

        public override void Design()
        {
            DesignUserName(null);
            DesignUserAssignmentTarget(null);
            // The initial layout matches the target input's default of "Private (Static) Desktop".
            DesignStringInput("Private (Static) Desktop Name", null);
            DesignOutputs();

        }

        public override void Redesign(IRedesignRequest request)
        {
            DesignUserName(request);
            DesignUserAssignmentTarget(request);

            // For example, "Machine" gives a Machine Name input. An empty or unrecognised value
            // falls to the default branch, which matches the default target used when the request
            // has no value.
            var target = GetInputValueAsString(TargetPropertyName, request);

            switch (target)
            {
                case "Shared (Random) Group":
                    DesignStringInput("Shared (Random) Group UID", request);
                    break;
                case "Machine":
                    DesignStringInput("Machine Name", request);
                    break;
                default:
                    DesignStringInput("Private (Static) Desktop Name", request);
                    break;

            }

            DesignOutputs();
        }

        private void DesignUserName(IRedesignRequest request)
        {
            DesignStringInput("User Name", request);
        }

        private void DesignUserAssignmentTarget(IRedesignRequest request)
        {
            // The target falls back to "Private (Static) Desktop" when the request has no value.
            // WithRedesign marks it so that changing the choice leads to a Redesign call.
            DesignStringInput(TargetPropertyName, "Private (Static) Desktop", request)
                .WithListBrowser(Options.UserAssignmentTarget.List)
                .WithRedesign();
        }

        /// <summary>
        /// The outputs are the same whichever target is chosen.
        /// </summary>
        private void DesignOutputs()
        {
            Designer.AddOutput("User Name");
            Designer.AddOutput("Machine Name");
            Designer.AddOutput("Machine UID");
            Designer.AddOutput("Private (Static) Desktop Name");
            Designer.AddOutput("Private (Static) Desktop UID");
            Designer.AddOutput("Shared (Random) Group Name");
            Designer.AddOutput("Shared (Random) Group UID");
        }
    }
}
