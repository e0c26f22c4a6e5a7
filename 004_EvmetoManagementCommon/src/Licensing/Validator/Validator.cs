using System;

namespace Evmeto.Management.Common.Licensing.Validator
{
    /// <summary>
    /// Base of the licence validators; each throws a LicensingException when no valid licence is
    /// found.
    /// </summary>
    public abstract class Validator
    {
        /// <summary>
        /// The date and time expiry dates are compared with.
        /// </summary>
        protected static DateTime GetDateTime()
        {
            return DateTime.Now;
        }
    }
}
