/*
 * Centralises the messages for errors raised by the Jira activities. The methods build and return
 * exceptions rather than throwing them, so callers write throw ExceptionFactory plus the method
 * call. Runtime command errors come back as ConnectionException or InvalidCommandException, while
 * design-time validation uses DiscoveryException.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using System;

namespace Evmeto.Atlassian.Jira.Exceptions
{
	public class ExceptionFactory
	{
		public static Exception InvalidConnectionException(string property)
		{
			return new ConnectionException(string.Concat("You must provide a value for the '", property, "' property."));
		}

		public static Exception SpecifyTransitionIdOrName()
		{
			return new InvalidCommandException("Specifiy a TransitionId or TransistionName");
		}

		public static Exception TransitionNotFound()
		{
			return new InvalidCommandException("The specified transition could not be found.");
		}

		public static Exception ProjectNotFound()
		{
			return new InvalidCommandException("Values does not contain the a value for 'project'.");
		}

		public static Exception IssueTypeNotFound()
		{
			return new InvalidCommandException("Values does not contain the a value for 'issuetype'.");
		}

		public static Exception InvalidField(string field)
		{
			return new InvalidCommandException("The field: " + field + " does not exist.");
		}

		public static Exception NoFilterException()
		{
			return new InvalidCommandException("You must specify at list one filter");
		}

		/// <summary>
		/// Design-time errors cover a missing configuration field or a missing required parameter;
		/// the project and issue type helpers reuse the parameter message with a fixed display
		/// name.
		/// </summary>
		public static DiscoveryException EmptyConnectionFieldException(string name) => new DiscoveryException("Design error. You must provide a value for the configuration field '" + name + "'");

		public static DiscoveryException EmptyParameterException(string name) => new DiscoveryException("You must provide a value for the required parameter '" + name + "'");

		public static DiscoveryException EmptyProjectException() => EmptyParameterException("Project");

		public static DiscoveryException EmptyIssueTypeException() => EmptyParameterException("Issue Type");
	}
}
