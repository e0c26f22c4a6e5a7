/*
 * Base class for the command handlers. It holds the provider and an optional logger, and pairs a
 * Validate hook that is empty unless overridden with an abstract Execute that returns the
 * activity's publisher. It also wraps logging and resolves a project display name to the key used
 * for create-field metadata.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;
using IJiraProvider = Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider.IJiraProvider;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
    public abstract class JiraHandler<TCommand> where TCommand : IJiraCommand
    {
        private readonly IActivityLogger _logger;

        protected JiraHandler(IJiraProvider provider, IActivityLogger logger)
        {
            Provider = provider;
            _logger = logger;
        }

        protected IJiraProvider Provider { get; private set; }

        public virtual void Validate(TCommand command)
        {
        }

        public abstract IActivityPublisher Execute(TCommand command);

        public void LogInfo(string format, params object[] arguments)
        {
            // Each logging helper does nothing when no logger was supplied, so handlers can log
            // without null checks.
            if (_logger != null)
            {
                _logger.LogInfo(format, arguments);
            }
        }

        public void ReportWarning(string summary, string format, params object[] arguments)
        {
            if (_logger != null)
            {
                _logger.ReportWarning(summary, format, arguments);
            }
        }

        public void ReportInfo(string summary, string format, params object[] arguments)
        {
            if (_logger != null)
            {
                _logger.ReportInfo(summary, format, arguments);
            }
        }

        public void ReportError(string summary, string format, params object[] arguments)
        {
            if (_logger != null)
            {
                _logger.ReportError(summary, format, arguments);
            }
        }

        public IEnumerable<FieldInfo> GetFieldInfo(string projectName, string issueType)
        {
            return Provider.GetCreateFieldInfo(GetProjectKey(projectName), issueType);
        }

        public string GetProjectKey(string projectName)
        {
            // Uses the last " - " so the key is the text after the final separator. "My Project -
            // MP" gives start 10 and returns "MP", while a name without the separator is returned
            // unchanged. projectName must not be null.
            int start = projectName.LastIndexOf(" - ");
            if (start != -1)
            {
                return projectName.Substring(start + 3, projectName.Length - (start + 3));
            }

            return projectName;
        }
    }
}
