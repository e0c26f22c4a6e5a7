/*
 * Handler for CreateEventCommand. Validate requires a model handle and an event code. Execute then
 * builds a request from the command and an event type provider, submits it through the provider,
 * and wraps the response in a publisher.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers;
using Evmeto.IntegrationPack.CA.Spectrum.Exceptions;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers
{
    public class CreateEventHandler: SpectrumHandler<CreateEventCommand>
    {
        public CreateEventHandler(ISpectrumProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        /// <summary>
        /// Null and empty are treated alike. The model handle is checked first, so a command
        /// missing both fields reports Model Handle.
        /// </summary>
        public override void Validate(CreateEventCommand command)
        {
            if (string.IsNullOrEmpty(command.ModelHandle))
                throw ExceptionFactory.MissingRequiredPropertyException("Model Handle");

            if (string.IsNullOrEmpty(command.EventCode))
                throw ExceptionFactory.MissingRequiredPropertyException("Event Code");
        }

        public override IActivityPublisher Execute(CreateEventCommand command)
        {
            var eventTypeProvider = new EventTypeProvider();

            LogInfo("Creating Event Request");
            var request = RequestFactory.CreateEventRequest(command, eventTypeProvider);

            LogInfo("Submiting Event Request");
            var response = Provider.CreateEvent(request);

            LogInfo("Preparing Event Request published data.");
            // The returned publisher carries the provider's response out as the activity's
            // published data.
            return new EventResponseListPublisher(response);
        }
    }
}
