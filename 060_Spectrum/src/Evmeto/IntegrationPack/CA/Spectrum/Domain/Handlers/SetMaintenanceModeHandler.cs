/*
 * Switches a Spectrum model into or out of maintenance mode by setting its managed flag, after
 * checking that the command names a model handle.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Utils;
using Evmeto.IntegrationPack.CA.Spectrum.Exceptions;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers
{
    public class SetMaintenanceModeHandler : SpectrumHandler<SetMaintenanceModeCommand>
    {
        public SetMaintenanceModeHandler(ISpectrumProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        public override void Validate(SetMaintenanceModeCommand command)
        {
            if (string.IsNullOrEmpty(command.ModelHandle))
                throw ExceptionFactory.MissingRequiredPropertyException("Model Handle");
        }

        public override IActivityPublisher Execute(SetMaintenanceModeCommand command)
        {
            // Maintenance mode is the inverse of managed: Enable gives false (unmanaged), and any
            // other state value gives true.
            bool state = command.MaintenanceModeState != MaintenanceModeState.Enable;
            string modelHandle = ParserUtils.GetModelHandle(command.ModelHandle);

            LogInfo("SetIsManaged on model {0} with value {1}.", modelHandle, state);
            Provider.SetIsManaged(modelHandle, state);

            // No result is published; the provider call is the only effect.
            return new NullPublisher();
        }
    }
}
