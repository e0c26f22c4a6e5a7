/*
 * Raised for failed REST calls and invalid object types, and carries a message built in advance.
 */
using System;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    public class SolarWindsServiceException : ApplicationException
    {
        public SolarWindsServiceException(string msg)
            : base(msg)
        {
        }
    }
}
