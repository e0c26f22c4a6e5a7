/*
 * Carries the model handle, event code and full activity inputs that CreateEventHandler turns into
 * a request.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Commands
{
    public class CreateEventCommand : ISpectrumCommand
    {
        public string ModelHandle { get; set; }

        public string EventCode { get; set; }

        public IInputCollection Inputs { get; set; }
    }
}
