using System;

namespace Evmeto.IntegrationLibrary.SolarWinds.Exceptions;

/// <summary>
///     Exception raised for SolarWinds API service Failures
/// </summary>
public class SolarWindsServiceException : ApplicationException
{
    /// <summary>
    ///     Initializes with the default error message.
    /// </summary>
    public SolarWindsServiceException()
    {
    }

    /// <summary>
    ///     Initializes the exception with the specified message.
    /// </summary>
    public SolarWindsServiceException(string message)
        : base(message)
    {
    }

    /// <summary>
    ///     Initializes the exception with a specified message and inner exception.
    /// </summary>
    public SolarWindsServiceException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
