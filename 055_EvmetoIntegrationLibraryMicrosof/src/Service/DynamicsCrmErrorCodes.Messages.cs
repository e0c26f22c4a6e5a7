using System.Collections;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public static partial class DynamicsCrmErrorCodes
    {
        /// <summary>
        /// Organization service fault codes and what they mean to the user; GetErrorMessage falls
        /// back to a generic message for the others.
        /// </summary>
        private static readonly Hashtable ErrorMessages = new Hashtable
        {
            { -2147220969, "The requested record was not found or you do not have sufficient permissions to view it." },
            { -2147220970, "The entity does not exist." },
            { -2147217149, "The attribute does not exist on this entity." },
            { -2147220989, "One of the arguments is not valid." },
            { -2147220912, "The query could not be run." },
            { -2147204784, "The SQL query timed out." },
            { -2147204720, "The user is disabled." },
            { -2147220960, "The user does not have the privilege to perform this action." },
        };
    }
}
