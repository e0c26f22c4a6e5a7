/*
 * Exception type for vSphere service errors, such as malformed object references. The constructors
 * follow the standard exception pattern, and the protected one restores an instance from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    [Serializable]
    public class VsphereServiceException : Exception
    {
        public VsphereServiceException()
        {
        }

        public VsphereServiceException(string message)
            : base(message)
        {
        }

        public VsphereServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected VsphereServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
