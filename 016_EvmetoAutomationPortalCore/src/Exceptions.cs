using System;

namespace Evmeto.AutomationPortal.Core
{
    /// <summary>
    /// A portal call or sign-in failed; the message is the portal's or the identity service's.
    /// </summary>
    public class AutomationPortalCoreException : Exception
    {
        public AutomationPortalCoreException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for any 404 from a portal call; catching this type also catches the name-lookup
    /// subclasses below.
    /// </summary>
    public class AutomationResourceNotFoundException : AutomationPortalCoreException
    {
        public AutomationResourceNotFoundException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The name-lookup subclasses are raised when a filtered list returns no match, not from an
    /// HTTP status, and carry no inner exception.
    /// </summary>
    public class AutomationServiceNotFoundException : AutomationResourceNotFoundException
    {
        public AutomationServiceNotFoundException(string message) : base(message) { }
    }

    public class AutomationFolderNotFoundException : AutomationResourceNotFoundException
    {
        public AutomationFolderNotFoundException(string message) : base(message) { }
    }

    public class AutomationOfferingNotFoundException : AutomationResourceNotFoundException
    {
        public AutomationOfferingNotFoundException(string message) : base(message) { }
    }
}
