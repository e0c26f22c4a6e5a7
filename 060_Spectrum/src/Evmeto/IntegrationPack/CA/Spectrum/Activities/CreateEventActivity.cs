/*
 * Orchestrator activity that raises an event against a model. At design time it offers model and
 * event code browsers. On redesign it adds one input per attribute of the chosen event code, plus
 * the create-event outputs. The context-based Execute packs the model handle, event code and all
 * inputs into a CreateEventCommand. The request-based Execute instead checks license,
 * configuration and severity, builds an event XML document from the inputs and the event type
 * list, runs a jar through java.exe with that XML and the configured connection details, and
 * publishes the id it prints.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Text;
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Data;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Utils;
using Evmeto.IntegrationPack.CA.Spectrum.Exceptions;
using Evmeto.IntegrationPack.CA.Spectrum.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    [Activity("Create Event", ShowFilters = false)]
    public class CreateEventActivity : SpectrumActivityBase
    {
        protected override void Design(DesignContext context)
        {
            context.AddModelBrowser();
            context.AddEventCodeBrowser();
        }

        protected override void Redesign(DesignContext context)
        {
            context.AddModelBrowser();
            context.AddEventCodeBrowser();

            // Attribute inputs depend on the event code, so they are added only after a code has
            // been chosen.
            if (context.HasInputValue("Event Code"))
            {
                context.AddEventAttributesForEventCode(context.GetStringValue("Event Code"));
            }

            context.AddOutputForCreateEvent();
        }

        /// <summary>
        /// Severity must parse as an integer in 0..100 inclusive. For example, "50" passes, while
        /// "abc" and "101" both throw InvalidActivityException with the same message.
        /// </summary>
        private void Validate(IActivityRequest request)
        {
            int severity;
            if (!int.TryParse(GetStringValue("Severity", request.Inputs), out severity))
                throw new InvalidActivityException("Servity must be a number 0 through 100.");

            if (severity < 0 || severity > 100)
                throw new InvalidActivityException("Servity must be a number 0 through 100.");
        }

        public override void Execute(IActivityRequest request, IActivityResponse response)
        {
            // These checks run before any event type lookup or process launch, so a rejected
            // request never starts java.exe.
            ValidateLicense();
            ValidateConfiguration();
            Validate(request);
            var eventTypeProvider = new EventTypeProvider();

            string args = BuildEventXml(request, eventTypeProvider);

            using (var process = new Process())
            {
                // Shell execute must be off for standard output and standard error to be
                // redirected.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.FileName = "java.exe";
                // Arguments in order: the jar path, the createevent verb, the server name taken
                // from the web service URL, user name, password, port, and the quoted event XML.
                process.StartInfo.Arguments = string.Format("-jar \"{0}\" createevent {1} {2} {3} {4} \"{5}\"", 
                    HostSystem.GetJarFilePath,
                    ParserUtils.GetServerNameFromUrl(Configuration.WebService),
                    Configuration.UserName,
                    Configuration.Password,
                    Configuration.Port,
                    args);

                var errorBuilder = new StringBuilder();
                // Standard error is collected asynchronously while standard output is read
                // synchronously below, so neither pipe can fill and stall the child while the
                // other is being drained.
                process.ErrorDataReceived += (sender, e) => { if (e.Data != null) errorBuilder.AppendLine(e.Data); };
                process.Start();
                process.BeginErrorReadLine();

                // ReadToEnd returns only when the child closes its output stream.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The parameterless WaitForExit also waits for the asynchronous error reads to
                // finish, so errorBuilder is complete here.
                var error = errorBuilder.ToString();

                // Any text on standard error, or no output at all, counts as failure. Otherwise
                // the output must be a GUID, which is then published as the Event Id.
                if (!string.IsNullOrEmpty(error) || string.IsNullOrEmpty(output))
                    throw new ApplicationException(string.Format("Create event failed with error: {0}", error));
                if (!ParserUtils.IsGuid(output))
                    throw new ApplicationException(string.Format("Create event failed with error: {0}", error));
                process.WaitForExit();

                response.Publish("Event Id", output);
            }
        }

        /// <summary>
        /// This path only gathers values. CreateEventHandler.Validate later rejects an empty Model
        /// Handle or Event Code.
        /// </summary>
        protected override void Execute(ExecuteContext context)
        {
            var command = new CreateEventCommand
            {
                ModelHandle = context.GetStringValue("Model Handle"),
                EventCode = context.GetStringValue("Event Code"),
                Inputs = context.Inputs
            };

            context.Execute(command);
        }

        /// <summary>
        /// Builds an event element holding eventCode and modelId as integers converted from hex
        /// strings. It then adds one variable per attribute listed for the event code, and finally
        /// the severity variable.
        /// </summary>
        private string BuildEventXml(IActivityRequest request, IListProvider<EventType> provider)
        {
            // Single throws InvalidOperationException if the chosen event code matches no entry,
            // or more than one entry, in the provider's list.
            EventType codeObject = provider.GetItems().Single(type => type.Code == GetStringValue("Event Code", request.Inputs));
            var code = GetStringValue("Event Code", request.Inputs);
            var modelHandle = ParserUtils.GetModelHandle(GetStringValue("Model Handle", request.Inputs));

            var builder = new StringBuilder();
            builder.Append("<event>");
            builder.Append("<eventCode>"); builder.Append(ParserUtils.HexStringToInt(code)); builder.Append("</eventCode>");
            builder.Append("<modelId>"); builder.Append(ParserUtils.HexStringToInt(modelHandle)); builder.Append("</modelId>");
            builder.Append("<variables>");
            foreach (var attributeName in codeObject.Attributes)
            {
                // Attribute values are XML-escaped with SecurityElement.Escape, so characters such
                // as < and & in user input become entities inside the value element.
                var attributeValue = SecurityElement.Escape(GetStringValue(attributeName, request.Inputs));
                builder.Append("<variable>"); 
                builder.Append("<value>");builder.Append(attributeValue);builder.Append("</value>"); 
                builder.Append("<var>");builder.Append(attributeName);builder.Append("</var>"); 
                builder.Append("</variable>");
            }
            // Severity is appended after the per-attribute variables. Validate has already checked
            // that it is an integer from 0 to 100.
            builder.Append("<variable><value>");
            builder.Append(GetStringValue("Severity", request.Inputs));
            builder.Append("</value><var>");
            builder.Append("73653"); // "Severity" must always be 73653
            builder.Append("</var></variable>");
            builder.Append("</variables>");
            builder.Append("</event>");
            
            return builder.ToString();
        }

        /// <summary>
        /// Returns an empty string when the request has no input collection.
        /// </summary>
        private static string GetStringValue(string name, IInputCollection inputs)
        {
            if (inputs != null)
                return inputs.GetValue(name);
            return string.Empty;
        }
    }
}
