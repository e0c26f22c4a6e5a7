/*
 * Runs a command for an activity by finding the handler registered for the command's type,
 * building it with the shared provider and a new logger, and then validating, executing and
 * publishing. Each activity run creates one context from the provider, request and response, so
 * every command it executes shares the same provider. The activity reads its inputs through
 * Inputs, Filters and GetStringValue before it builds the command. Results reach the activity
 * response only through Publish. A command type missing from the table fails before any handler
 * code runs.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers;
using Evmeto.IntegrationPack.CA.Spectrum.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    public class ExecuteContext
    {
        private readonly ISpectrumProvider _provider;
        private readonly IActivityRequest _request;
        private readonly IActivityResponse _response;

        /// <summary>
        /// Command handler factory
        /// </summary>
        private delegate object HandlerFactory(ISpectrumProvider provider, IActivityLogger logger);

        /// <summary>
        /// The table is keyed by the exact command type and rebuilt for every context. A new
        /// command class needs an entry here, and its handler must derive from SpectrumHandler of
        /// that command type, or the cast in CreateHandler fails.
        /// </summary>
        private readonly Dictionary<Type, HandlerFactory> CommandHandlers =
            new Dictionary<Type, HandlerFactory>
            {
                { typeof(SetMaintenanceModeCommand), (x, y) => new SetMaintenanceModeHandler(x, y) },
                { typeof(CreateEventCommand), (x, y) => new CreateEventHandler(x, y) },
                { typeof(AcknowledgeAlarmCommand), (x, y) => new AcknowledgeAlarmHandler(x, y) },
                { typeof(UpdateAlarmCommand), (x, y) => new UpdateAlarmHandler(x, y) },
                { typeof(ClearAlarmCommand), (x, y) => new ClearAlarmHandler(x, y) },
                { typeof(GetAlarmCommand), (x, y) => new GetAlarmHandler(x, y) },
                { typeof(MonitorAlarmCommand), (x, y) => new MonitorAlarmHandler(x, y) },
                { typeof(GetModelCommand), (x, y) => new GetModelHandler(x, y) },
                { typeof(GetAlarmByIdCommand), (x, y) => new GetAlarmByIdHandler(x, y) },
            };

        public ExecuteContext(ISpectrumProvider provider, IActivityRequest request, IActivityResponse response)
        {
            _provider = provider;
            _request = request;
            _response = response;
        }

        public IInputCollection Inputs => _request.Inputs;

        public IFilterCollection Filters => _request.Filters;

        public string GetStringValue(string name)
        {
            // With no input collection the result is an empty string rather than null, so callers
            // get a value even when the request carries no inputs.
            return Inputs != null ? Inputs.GetValue(name) : string.Empty;
        }

        /// <summary>
        /// Run a command
        /// </summary>
        public void Execute<TCommand>(TCommand command)
            where TCommand : ISpectrumCommand
        {
            var handler = CreateHandler<TCommand>();

            // Validation runs before Execute, so an invalid command throws before the handler does
            // any work against the provider.
            handler.Validate(command);

            // The handler's result is published to the response of this run, which turns it into
            // the activity's outputs.
            handler.Execute(command)
                   .Publish(_response);
        }

        private IActivityLogger CreateLogger()
        {
            return new ActivityLogger("CASpectrum", _response);
        }

        /// <summary>
        /// Creates the handler registered for the command type
        /// </summary>
        private SpectrumHandler<TCommand> CreateHandler<TCommand>()
            where TCommand : ISpectrumCommand
        {
            // The lookup uses the compile-time TCommand, not the runtime type of the command.
            // Execute(new UpdateAlarmCommand()) finds UpdateAlarmHandler, but the same object held
            // in a variable typed as ISpectrumCommand finds no entry.
            if (CommandHandlers.TryGetValue(typeof(TCommand), out var factory))
            {
                var logger = CreateLogger();
                // Each handler gets its own logger, built over this run's response.
                return (SpectrumHandler<TCommand>)factory(_provider, logger);
            }
            else
            {
                // An unregistered command type fails here, before Validate or Execute is reached.
                throw new ArgumentException("Command type is not supported.");
            }
        }
    }
}
