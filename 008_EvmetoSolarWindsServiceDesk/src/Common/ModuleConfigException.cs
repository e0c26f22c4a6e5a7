/*
 * Raised when configuration lacks an expected object, field, list or operator.
 */
using System;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    public class ModuleConfigException : ApplicationException
    {
        public ModuleConfigException(string msg) : base(msg)
        {
        }
    }
}
