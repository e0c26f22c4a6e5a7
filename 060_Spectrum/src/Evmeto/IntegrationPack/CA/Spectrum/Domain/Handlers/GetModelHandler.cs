/*
 * Queries models. The attribute list comes from the model type file named in the command; it is
 * used to build the model request and is passed, with the single response, to the model publisher.
 * Validate accepts every command.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers
{
    public class GetModelHandler : SpectrumHandler<GetModelCommand>
    {
        public GetModelHandler(ISpectrumProvider provider, IActivityLogger logger)
            : base(provider, logger)
        { }

        public override void Validate(GetModelCommand command)
        {

        }

        public override IActivityPublisher Execute(GetModelCommand command)
        {
            // No file is read here; the provider reads it only when GetItems is called, so a
            // missing file shows up at that first call.
            var modelAttributeProvider = new ModelTypeAttributeProvider(command.ModelTypeFileName);

            LogInfo("Creating Model Request");
            var request = RequestFactory.CreateModelRequest(command, modelAttributeProvider);

            LogInfo("Submiting Model Request");
            var results = Provider.GetModels(request);

            LogInfo("Preparing Model Request published data.");
            return new ModelResponseListPublisher(results, modelAttributeProvider);
        }
    }
}
