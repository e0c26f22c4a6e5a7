/*
 * Turns a workflow activity name into the object that designs or finalizes that activity, then
 * runs it. Both public entry points follow the same path: check the context, build a
 * ServiceDeskInfo from the connection fields, switch on the activity name, and call the chosen
 * object's single design or finalize method. The configuration is built before the name is
 * checked. So for finalizing, a missing DomainUrl, a missing credential or malformed
 * AdditionalFields JSON is reported even when the name is unknown. An unmatched name ends in a
 * DiscoveryException. This class keeps no fields, so each call rebuilds the authenticator and
 * reloads the configuration.
 */
using System.IO;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Discovery.Core;
using Evmeto.ServiceDeskPlus.Discovery.Designers;
using Evmeto.ServiceDeskPlus.Discovery.Finalizers;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Discovery
{
    /// <summary>
    /// Entry point the workflow host calls for every Evmeto.ServiceDeskPlus activity; it picks a
    /// designer or finalizer by activity name and hands the whole job to it.
    /// </summary>
    public sealed class DiscoveryGateway : IDiscoveryGateway
    {
        #region Public Implementation

        /// <summary>
        /// Rejects a null context through EnsureThat before any configuration work starts. The
        /// designer is created, run once and then dropped; nothing holds on to it after the call.
        /// </summary>
        public void DesignActivity(IDesignContext context)
        {
            Ensure.Any.IsNotNull(context, nameof(context));
            CreateDesigner(context).DesignActivity();
        }

        /// <summary>
        /// Mirrors DesignActivity for the finalize phase: validate, build the finalizer for this
        /// activity name, run it once.
        /// </summary>
        public void FinalizeActivity(IFinalizeContext context)
        {
            Ensure.Any.IsNotNull(context, nameof(context));
            CreateFinalizer(context).FinalizeActivity();
        }

        #endregion

        #region Private Implementation

        /// <summary>
        /// Maps each known activity name to its finalizer. The match is an exact, case-sensitive
        /// string comparison, so "close-servicedeskplusrequest" falls to the default case and
        /// throws. This switch and the one in CreateDesigner list the same 24 names. An activity
        /// added to only one of them would then either design and fail to finalize, or the reverse.
        /// </summary>
        private static CommandFinalizerBase CreateFinalizer(IFinalizeContext context)
        {
            // Built before the switch, so the configuration is loaded and the connection fields
            // are checked even for a name that will then be rejected.
            var serviceDeskInfo = GetServiceDeskConfiguration(context);

            switch (context.ActivityName)
            {
                case "Close-ServiceDeskPlusRequest":
                    {
                        return new CloseRequestFinalizer(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusRequest":
                    {
                        return new GetRequestFinalizer(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusRequestNote":
                    {
                        return new GetRequestNoteFinalizer(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusRequestTask":
                    {
                        return new GetRequestTaskFinalizer(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusRequestWorklog":
                    {
                        return new GetRequestWorklogFinalizer(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusRequestTaskWorklog":
                    {
                        return new GetRequestTaskWorklogFinalizer(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusTechnician":
                    {
                        return new GetTechnicianFinalizer(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusUser":
                    {
                        return new GetUserFinalizer(serviceDeskInfo, context);
                    }
                case "New-ServiceDeskPlusRequest":
                    {
                        return new NewRequestFinalizer(serviceDeskInfo, context);
                    }
                case "New-ServiceDeskPlusRequestNote":
                    {
                        return new NewRequestNoteFinalizer(serviceDeskInfo, context);
                    }
                case "New-ServiceDeskPlusRequestTask":
                    {
                        return new NewRequestTaskFinalizer(serviceDeskInfo, context);
                    }
                case "New-ServiceDeskPlusRequestWorklog":
                    {
                        return new NewRequestWorklogFinalizer(serviceDeskInfo, context);
                    }
                case "New-ServiceDeskPlusRequestTaskWorklog":
                    {
                        return new NewRequestTaskWorklogFinalizer(serviceDeskInfo, context);
                    }
                case "Remove-ServiceDeskPlusRequest":
                    {
                        return new RemoveRequestFinalizer(serviceDeskInfo, context);
                    }
                case "Remove-ServiceDeskPlusRequestNote":
                    {
                        return new RemoveRequestNoteFinalizer(serviceDeskInfo, context);
                    }
                case "Remove-ServiceDeskPlusRequestTask":
                    {
                        return new RemoveRequestTaskFinalizer(serviceDeskInfo, context);
                    }
                case "Remove-ServiceDeskPlusRequestWorklog":
                    {
                        return new RemoveRequestWorklogFinalizer(serviceDeskInfo, context);
                    }
                case "Remove-ServiceDeskPlusRequestTaskWorklog":
                    {
                        return new RemoveRequestTaskWorklogFinalizer(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequest":
                    {
                        return new SetRequestFinalizer(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequestOnHold":
                    {
                        return new SetRequestOnHoldFinalizer(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequestNote":
                    {
                        return new SetRequestNoteFinalizer(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequestTask":
                    {
                        return new SetRequestTaskFinalizer(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequestWorklog":
                    {
                        return new SetRequestWorklogFinalizer(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequestTaskWorklog":
                    {
                        return new SetRequestTaskWorklogFinalizer(serviceDeskInfo, context);
                    }
                default:
                    {
                        // The helper only builds the exception; it is thrown here and its message
                        // carries the unmatched activity name.
                        throw InvalidCommandException(context.ActivityName);
                    }
            }
        }

        /// <summary>
        /// Holds the same names as CreateFinalizer in a different order. In a string switch the
        /// order of cases has no effect on which one matches.
        /// </summary>
        private CommandDesignerBase CreateDesigner(IDesignContext context)
        {
            // As with finalizing, configuration is resolved before the activity name is looked at.
            var serviceDeskInfo = GetServiceDeskConfiguration(context);

            switch (context.ActivityName)
            {
                case "Get-ServiceDeskPlusUser":
                    {
                        return new GetUserDesigner(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusTechnician":
                    {
                        return new GetTechnicianDesigner(serviceDeskInfo, context);
                    }
                case "Close-ServiceDeskPlusRequest":
                    {
                        return new CloseRequestDesigner(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusRequest":
                    {
                        return new GetRequestDesigner(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusRequestNote":
                    {
                        return new GetRequestNoteDesigner(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusRequestTask":
                    {
                        return new GetRequestTaskDesigner(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusRequestWorklog":
                    {
                        return new GetRequestWorklogDesigner(serviceDeskInfo, context);
                    }
                case "Get-ServiceDeskPlusRequestTaskWorklog":
                    {
                        return new GetRequestTaskWorklogDesigner(serviceDeskInfo, context);
                    }
                case "New-ServiceDeskPlusRequest":
                    {
                        return new NewRequestDesigner(serviceDeskInfo, context);
                    }
                case "New-ServiceDeskPlusRequestNote":
                    {
                        return new NewRequestNoteDesigner(serviceDeskInfo, context);
                    }
                case "New-ServiceDeskPlusRequestTask":
                    {
                        return new NewRequestTaskDesigner(serviceDeskInfo, context);
                    }
                case "New-ServiceDeskPlusRequestWorklog":
                    {
                        return new NewRequestWorklogDesigner(serviceDeskInfo, context);
                    }
                case "New-ServiceDeskPlusRequestTaskWorklog":
                    {
                        return new NewRequestTaskWorklogDesigner(serviceDeskInfo, context);
                    }
                case "Remove-ServiceDeskPlusRequest":
                    {
                        return new RemoveRequestDesigner(serviceDeskInfo, context);
                    }
                case "Remove-ServiceDeskPlusRequestNote":
                    {
                        return new RemoveRequestNoteDesigner(serviceDeskInfo, context);
                    }
                case "Remove-ServiceDeskPlusRequestTask":
                    {
                        return new RemoveRequestTaskDesigner(serviceDeskInfo, context);
                    }
                case "Remove-ServiceDeskPlusRequestWorklog":
                    {
                        return new RemoveRequestWorklogDesigner(serviceDeskInfo, context);
                    }
                case "Remove-ServiceDeskPlusRequestTaskWorklog":
                    {
                        return new RemoveRequestTaskWorklogDesigner(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequest":
                    {
                        return new SetRequestDesigner(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequestOnHold":
                    {
                        return new SetRequestOnHoldDesigner(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequestNote":
                    {
                        return new SetRequestNoteDesigner(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequestTask":
                    {
                        return new SetRequestTaskDesigner(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequestWorklog":
                    {
                        return new SetRequestWorklogDesigner(serviceDeskInfo, context);
                    }
                case "Set-ServiceDeskPlusRequestTaskWorklog":
                    {
                        return new SetRequestTaskWorklogDesigner(serviceDeskInfo, context);
                    }
                default:
                    {
                        // Designing and finalizing use the same helper, so both phases report an
                        // unknown name with the same message.
                        throw InvalidCommandException(context.ActivityName);
                    }
            }
        }

        /// <summary>
        /// Resolves, in this order, the DomainUrl, the authenticator, the parsed additional fields
        /// and then the loaded configuration. An earlier failure stops the later steps, for example
        /// malformed AdditionalFields JSON stops the configuration file from being read. Here
        /// AdditionalFields is read through GetConnectionField.
        /// </summary>
        private static ServiceDeskInfo GetServiceDeskConfiguration(IDesignContext context)
        {
            var url = context.GetMandatoryConnectionValue("DomainUrl");
            var authenticator = context.GetAuthenticator();
            var additionalFields = GetAdditionalFields(context.GetConnectionField("AdditionalFields"));
            var serviceDesk = GetServiceDeskInfo(url, authenticator);

            // The additional fields are added to whatever object the loader returned, after
            // loading has finished.
            serviceDesk.AddAdditionalFields(additionalFields);

            return serviceDesk;
        }

        /// <summary>
        /// The finalize twin of the method above. It reads AdditionalFields with
        /// GetConnectionValue, which gives an empty string for an absent key, and
        /// GetAdditionalFields turns that into a default AdditionalFieldInfo.
        /// </summary>
        private static ServiceDeskInfo GetServiceDeskConfiguration(IFinalizeContext context)
        {
            var url = context.GetMandatoryConnectionValue("DomainUrl");
            var authenticator = context.GetAuthenticator();
            var additionalFields = GetAdditionalFields(context.GetConnectionValue("AdditionalFields"));
            var serviceDesk = GetServiceDeskInfo(url, authenticator);

            serviceDesk.AddAdditionalFields(additionalFields);

            return serviceDesk;
        }

        /// <summary>
        /// Creates a new FileService, builder and loader on every call. The loader gets the file
        /// path, the file service and a builder holding the given URL and authenticator, and its
        /// Load result is returned as is.
        /// </summary>
        private static ServiceDeskInfo GetServiceDeskInfo(string url, IAuthenticator authenticator)
        {
            var fileService = new FileService();
            // The fixed relative part uses backslash separators; Path.Combine appends it unchanged
            // under the common application data folder that FileService reports.
            var path = Path.Combine(fileService.GetCommonApplicationDataPath(),
                "Evmeto\\ServiceDeskPlus\\Configuration.json");
            var builder = new ConfigurationBuilder(url, authenticator)
            {
                IncludeReferences = true
            };
            var discovery = new ConfigurationLoader(path, fileService, builder);

            // The returned object is the one the caller goes on to change with
            // AddAdditionalFields.
            return discovery.Load();
        }

        /// <summary>
        /// Null or empty text gives a default AdditionalFieldInfo without parsing; any other text
        /// goes to Json.NET. The JSON literal null deserializes to null rather than to a default
        /// instance.
        /// </summary>
        private static AdditionalFieldInfo GetAdditionalFields(string additionalFields)
        {
            try
            {
                return additionalFields.IsNullOrEmpty() ? new AdditionalFieldInfo() : JsonConvert.DeserializeObject<AdditionalFieldInfo>(additionalFields);
            }
            catch (JsonException ex)
            {
                // Only JsonException is converted through ExceptionFactory; any other exception
                // from the parse passes through unchanged.
                throw ExceptionFactory.DeserializeAdditionalFieldsException(ex);
            }
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so each caller's throw statement ends its
        /// switch arm. For a name "Foo" the message reads "The command 'Foo' is not a valid
        /// Evmeto.ServiceDeskPlus command."
        /// </summary>
        private static DiscoveryException InvalidCommandException(string commandName)
        {
            return new DiscoveryException($"The command '{commandName}' is not a valid Evmeto.ServiceDeskPlus command.");
        }

        #endregion
    }
}
