/*
 * Defines the exception the Salesforce service classes throw for validation, query-building and
 * login failures, with the three usual ApplicationException constructors.
 */
using System;

namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    public class SalesforceServiceException: ApplicationException
    {
        public SalesforceServiceException()
        {
        }

        public SalesforceServiceException(string message) : base(message)
        {
        }

        public SalesforceServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
