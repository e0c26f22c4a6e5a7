/*
 * Generic base for command handlers, holding the provider that subclasses call and an optional
 * logger. Validate does nothing unless overridden, and Execute must return a publisher for
 * results. The logging helpers do nothing when no logger was given.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers
{
    public abstract class SpectrumHandler<TCommand> where TCommand:ISpectrumCommand
    {
        private readonly IActivityLogger _logger;

        protected SpectrumHandler(ISpectrumProvider provider, IActivityLogger logger)
        {
            Provider = provider;
            _logger = logger;
        }

        protected ISpectrumProvider Provider { get; private set; }

        public virtual void Validate(TCommand command)
        {
        }

        /// <summary>
        /// Subclasses return a publisher even when there is nothing to publish; UpdateAlarmHandler
        /// returns a NullPublisher in that case.
        /// </summary>
        public abstract IActivityPublisher Execute(TCommand command);

        public void LogInfo(string format, params object[] arguments)
        {
            if (_logger != null)
            {
                _logger.LogInfo(format, arguments);
            }
        }

        public void ReportWarning(string summary, string format, params object[] arguments)
        {
            if (_logger != null)
            {
                _logger.ReportWarning(summary, format,arguments);
            }
        }
    }
}
