/*
 * Thin wrapper that exposes a PowerShell PSObject through the IPsObject interface, forwarding
 * property lookups and ToString to the wrapped object.
 */
using System;
using System.Management.Automation;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    public class PsObject : IPsObject
    {
        public PsObject(PSObject source)
        {
            InternalPsObject = source;
        }

        /// <summary>
        /// Raw powershell object.
        /// </summary>
        public PSObject InternalPsObject { get; private set; }
        
        /// <summary>
        /// The lookups are virtual, so a derived class can replace how values are read from the
        /// wrapped object.
        /// </summary>
        public virtual object GetValue(string name)
        {
            return InternalPsObject.GetValue(name);
        }

        public virtual object GetValue(string name, Type typeHint)
        {
            return InternalPsObject.GetValue(name, typeHint);
        }

        public virtual T GetValue<T>(string name)
        {
            return InternalPsObject.GetValue<T>(name);
        }

        public override string ToString()
        {
            return InternalPsObject.ToString();
        }        
    }
}
