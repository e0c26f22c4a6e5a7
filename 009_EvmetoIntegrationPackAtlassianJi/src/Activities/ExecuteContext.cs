using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Logger;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.CA.Spectrum.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    /// <summary>
    /// A run of an activity: its inputs and filters, and the handler of each command, which validates the command,
    /// does the work and publishes what it returns.
    /// </summary>
    public class ExecuteContext
    {
        private readonly IJiraProvider _provider;
        private readonly IActivityRequest _request;
        private readonly IActivityResponse _response;

        private delegate object HandlerFactory(IJiraProvider provider, IActivityLogger logger);

        /// <summary>
        /// Keyed by command type. Each factory must build a JiraHandler of that same command type,
        /// or the cast in Execute throws InvalidCastException.
        /// </summary>
        private static readonly Dictionary<Type, HandlerFactory> CommandHandlers = new Dictionary<Type, HandlerFactory>
            {
                { typeof(AddCommentCommand), (x, y) => new AddCommentHandler(x, y) },
                { typeof(AddWatcherCommand), (x, y) => new AddWatcherHandler(x, y) },
                { typeof(AddWorkLogCommand), (x, y) => new AddWorkLogHandler(x, y) },
                { typeof(CreateIssueCommand), (x, y) => new CreateIssueHandler(x, y) },
                { typeof(DeleteAttachmentCommand), (x, y) => new DeleteAttachmentHandler(x, y) },
                { typeof(DeleteCommentCommand), (x, y) => new DeleteCommentHandler(x, y) },
                { typeof(DeleteIssueCommand), (x, y) => new DeleteIssueHandler(x, y) },
                { typeof(DeleteWatcherCommand), (x, y) => new DeleteWatcherHandler(x, y) },
                { typeof(DeleteWorkLogCommand), (x, y) => new DeleteWorkLogHandler(x, y) },
                { typeof(DownloadAttachmentCommand), (x, y) => new DownloadAttachmentHandler(x, y) },
                { typeof(GetAttachmentCommand), (x, y) => new GetAttachmentHandler(x, y) },
                { typeof(GetCommentCommand), (x, y) => new GetCommentHandler(x, y) },
                { typeof(GetIssueCommand), (x, y) => new GetIssueHandler(x, y) },
                { typeof(GetTransitionCommand), (x, y) => new GetTransitionHandler(x, y) },
                { typeof(GetUserCommand), (x, y) => new GetUserHandler(x, y) },
                { typeof(GetWatcherCommand), (x, y) => new GetWatcherHandler(x, y) },
                { typeof(GetWorkLogCommand), (x, y) => new GetWorkLogHandler(x, y) },
                { typeof(MonitorIssueCommand), (x, y) => new MonitorIssueHandler(x, y) },
                { typeof(TransitionIssueCommand), (x, y) => new TransitionIssueHandler(x, y) },
                { typeof(UpdateCommentCommand), (x, y) => new UpdateCommentHandler(x, y) },
                { typeof(UpdateIssueCommand), (x, y) => new UpdateIssueHandler(x, y) },
                { typeof(UpdateWorkLogCommand), (x, y) => new UpdateWorkLogHandler(x, y) },
                { typeof(UploadAttachmentCommand), (x, y) => new UploadAttachmentHandler(x, y) },
            };

        public ExecuteContext(IJiraProvider provider, IActivityRequest request, IActivityResponse response)
        {
            _provider = provider;
            _request = request;
            _response = response;
        }

        public IInputCollection Inputs => _request.Inputs;

        public IFilterCollection Filters => _request.Filters;

        /// <summary>
        /// An input that was not given reads as an empty string.
        /// </summary>
        public string GetStringValue(string name)
        {
            return Inputs != null ? Inputs.GetValue(name) : string.Empty;
        }

        public void Execute<TCommand>(TCommand command)
            where TCommand : IJiraCommand
        {
            // The lookup uses the static type argument, not command.GetType(). A command passed
            // through a variable typed as IJiraCommand finds no entry and is rejected.
            if (!CommandHandlers.TryGetValue(typeof(TCommand), out var factory))
            {
                throw new ArgumentException("Command type is not supported.");
            }

            // A new handler and logger are made for every command, so handlers keep no state
            // between runs.
            var handler = (JiraHandler<TCommand>)factory(_provider, new ActivityLogger("Jira", _response));
            // Validation runs before Execute, so a command that fails it never reaches the
            // provider and publishes nothing.
            handler.Validate(command);
            handler.Execute(command).Publish(_response);
        }
    }
}
