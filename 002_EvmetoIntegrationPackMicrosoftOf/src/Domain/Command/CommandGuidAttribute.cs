using System;

namespace Evmeto.Common.PowerShellFramework.Activities
{
    /// <summary>
    /// Marks an activity command with the fixed GUID that identifies it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CommandGuidAttribute : Attribute
    {
        public CommandGuidAttribute(string guid)
        {
            Guid = new Guid(guid);
        }

        public Guid Guid { get; }
    }
}
