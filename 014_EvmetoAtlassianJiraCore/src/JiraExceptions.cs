using System;

namespace Evmeto.Atlassian.Jira.Core
{
    /// <summary>
    /// A call to the service failed; StatusCode is the HTTP status when a response came back.
    /// </summary>
    [Serializable]
    public class JiraCoreException : Exception
    {
        public JiraCoreException(string message) : base(message)
        {
        }

        public int? StatusCode { get; set; }
    }

    /// <summary>
    /// The service refused the credentials (401).
    /// </summary>
    [Serializable]
    public class UnauthorizedException : JiraCoreException
    {
        public UnauthorizedException(string message) : base(message)
        {
            StatusCode = 401;
        }
    }

    /// <summary>
    /// The user may not reach the resource (403).
    /// </summary>
    [Serializable]
    public class ForbiddenException : JiraCoreException
    {
        public ForbiddenException(string message) : base(message)
        {
            StatusCode = 403;
        }
    }

    /// <summary>
    /// The resource does not exist (404).
    /// </summary>
    [Serializable]
    public class ResourceNotFoundException : JiraCoreException
    {
        public ResourceNotFoundException(string message) : base(message)
        {
            StatusCode = 404;
        }
    }
}
