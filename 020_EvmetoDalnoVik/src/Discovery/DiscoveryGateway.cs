/*
 * Dispatches discovery requests by activity name to a matching designer or finalizer object.
 * DesignActivity and FinalizeActivity each build a provider from the context's properties: config
 * factory, then service, then provider. Each then picks the handler for context.ActivityName and
 * runs it. The class has no fields, so nothing is shared between calls, and the two phases can run
 * independently in any order. A name outside the known set raises a DiscoveryException before any
 * handler is created.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.IntegrationModule.Discovery;
using System;

namespace Evmeto.DalnoVik.Discovery
{
    /// <summary>
    /// The gateway is stateless, so one instance can serve any number of design and finalize calls
    /// without leaking state from one call into the next.
    /// </summary>
    public class DiscoveryGateway : IDiscoveryGateway
    {
        public void DesignActivity(IDesignContext context)
        {
            // A new provider and service are built on every call from this context's Properties,
            // so connection settings always match the activity being designed and nothing is
            // cached.
            DalnoVikProvider dalnoVikProvider = new DalnoVikProvider(new DalnoVikService(ServiceConfigFactory.CreateDalnoVikServiceConfig(context.Properties)));
            // The designer is chosen first; an unknown name throws there, so DesignActivity never
            // runs for an unrecognized activity.
            CreateActivityDesigner(context, dalnoVikProvider).DesignActivity();
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            // Built the same way as in DesignActivity, from the finalize context's own Properties
            // rather than any provider left from the design phase.
            DalnoVikProvider dalnoVikProvider = new DalnoVikProvider(new DalnoVikService(ServiceConfigFactory.CreateDalnoVikServiceConfig(context.Properties)));
            CreateActivityFinalizer(context, dalnoVikProvider).FinalizeActivity();
        }

        /// <summary>
        /// This returns rather than throws so that callers can write "throw" themselves, which lets
        /// the compiler treat each switch default as a branch that cannot fall through. If the name
        /// is null, concatenation yields "The command  is not a recognized activity."
        /// </summary>
        private static Exception ActivityNotFoundException(string name)
        {
            return new DiscoveryException("The command " + name + " is not a recognized activity.");
        }

        /// <summary>
        /// Names are matched by exact, case-sensitive string comparison, so "get-dalnovikaction"
        /// reaches the default branch and throws. A null ActivityName also goes to default.
        /// </summary>
        private static ActivityDesignerBase CreateActivityDesigner(IDesignContext context, IDalnoVikProvider provider)
        {
            switch (context.ActivityName)
            {
                // This activity name is served by the attachment-content designer; no separate
                // attachment designer is chosen for it.
                case "Add-DalnoVikAttachment":
                    return new AddAttachmentContentDesigner(context, provider);
                case "Close-DalnoVikRequest":
                    return new CloseRequestDesigner(context, provider);
                case "Complete-DalnoVikAction":
                    return new CompleteActionDesigner(context, provider);
                case "Get-DalnoVikAction":
                    return new GetActionDesigner(context, provider);
                case "Get-DalnoVikAttachment":
                    return new GetAttachmentDesigner(context, provider);
                case "Get-DalnoVikAttachmentContent":
                    return new GetAttachmentContentDesigner(context, provider);
                case "Get-DalnoVikComment":
                    return new GetCommentDesigner(context, provider);
                case "Get-DalnoVikDescription":
                    return new GetDescriptionDesigner(context, provider);
                case "Get-DalnoVikDepartment":
                    return new GetDepartmentDesigner(context, provider);
                case "Get-DalnoVikEmployee":
                    return new GetEmployeeDesigner(context, provider);
                case "Get-DalnoVikLocation":
                    return new GetLocationDesigner(context, provider);
                case "Get-DalnoVikRequest":
                    return new GetRequestDesigner(context, provider);
                case "Get-DalnoVikRequestCatalog":
                    return new GetRequestCatalogDesigner(context, provider);
                case "New-DalnoVikAction":
                    return new NewActionDesigner(context, provider);
                case "New-DalnoVikRequest":
                    return new NewRequestDesigner(context, provider);
                case "Resume-DalnoVikRequest":
                    return new ResumeRequestDesigner(context, provider);
                case "Set-DalnoVikAction":
                    return new SetActionDesigner(context, provider);
                case "Set-DalnoVikRequest":
                    return new SetRequestDesigner(context, provider);
                case "Suspend-DalnoVikRequest":
                    return new SuspendRequestDesigner(context, provider);
                default:
                    // Thrown for any name not listed above, including an empty string.
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        /// <summary>
        /// The name list must stay identical to the one in CreateActivityDesigner. If a name is
        /// added to only one switch, that activity designs but fails to finalize (or the reverse)
        /// with a DiscoveryException.
        /// </summary>
        private static ActivityFinalizerBase CreateActivityFinalizer(IFinalizeContext context, IDalnoVikProvider provider)
        {
            switch (context.ActivityName)
            {
                case "Add-DalnoVikAttachment":
                    // Paired with the content finalizer, matching the designer choice for the same
                    // name.
                    return new AddAttachmentContentFinalizer(context, provider);
                case "Close-DalnoVikRequest":
                    return new CloseRequestFinalizer(context, provider);
                case "Complete-DalnoVikAction":
                    return new CompleteActionFinalizer(context, provider);
                case "Get-DalnoVikAction":
                    return new GetActionFinalizer(context, provider);
                case "Get-DalnoVikAttachment":
                    return new GetAttachmentFinalizer(context, provider);
                case "Get-DalnoVikAttachmentContent":
                    return new GetAttachmentContentFinalizer(context, provider);
                case "Get-DalnoVikComment":
                    return new GetCommentFinalizer(context, provider);
                case "Get-DalnoVikDescription":
                    return new GetDescriptionFinalizer(context, provider);
                case "Get-DalnoVikDepartment":
                    return new GetDepartmentFinalizer(context, provider);
                case "Get-DalnoVikEmployee":
                    return new GetEmployeeFinalizer(context, provider);
                case "Get-DalnoVikLocation":
                    return new GetLocationFinalizer(context, provider);
                case "Get-DalnoVikRequest":
                    return new GetRequestFinalizer(context, provider);
                case "Get-DalnoVikRequestCatalog":
                    return new GetRequestCatalogFinalizer(context, provider);
                case "New-DalnoVikAction":
                    return new NewActionFinalizer(context, provider);
                case "New-DalnoVikRequest":
                    return new NewRequestFinalizer(context, provider);
                case "Resume-DalnoVikRequest":
                    return new ResumeRequestFinalizer(context, provider);
                case "Set-DalnoVikAction":
                    return new SetActionFinalizer(context, provider);
                case "Set-DalnoVikRequest":
                    return new SetRequestFinalizer(context, provider);
                case "Suspend-DalnoVikRequest":
                    return new SuspendRequestFinalizer(context, provider);
                default:
                    // The message has the same form as in the design phase, so a missing name
                    // reads the same whichever phase fails.
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }
    }
}
