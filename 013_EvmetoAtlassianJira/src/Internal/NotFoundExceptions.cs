using System;
using System.Runtime.Serialization;

namespace Evmeto.Atlassian.Jira.Internal
{
	/// <summary>
	/// An issue has no transition with the name given.
	/// </summary>
	[Serializable]
	public sealed class IssueTransitionNotFoundException : Exception
	{
		public IssueTransitionNotFoundException(string message) : base(message)
		{
		}

		public IssueTransitionNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	/// <summary>
	/// A value was given for a field that the issue's metadata does not hold.
	/// </summary>
	[Serializable]
	public sealed class IssueFieldNotFoundException : Exception
	{
		public IssueFieldNotFoundException(string fieldId) : base($"The field '{fieldId}' was not found.")
		{
		}

		public IssueFieldNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
