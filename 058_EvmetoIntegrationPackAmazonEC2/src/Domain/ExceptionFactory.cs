/*
 * Builds the RunbookException instances that the commands throw, each with a fixed message
 * template filled in by FormatWith. The methods return the exception rather than throw it, so
 * callers write throw ExceptionFactory.X(...), as the network interface lookup does. Most methods
 * are typed to return Exception; the general method and the validation methods return
 * RunbookException.
 */
using System;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Exception;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// The caller's message is used as a template whose {0}, {1} placeholders take the
        /// arguments in order.
        /// </summary>
        public static RunbookException RunbookException(string message, params object[] arguments)
        {
            return new RunbookException(message.FormatWith(arguments));
        }

        public static Exception MethodNotFoundException(Type type, string name)
        {
            // Only the type's short Name goes into the message, without its namespace.
            return new RunbookException("The '{0}' type does not have a '{1}' method.".FormatWith(type.Name, name));
        }

        public static Exception RegionEndpointNotFound(string name)
        {
            return new RunbookException("The Amazon region '{0}' was not recognized.".FormatWith(name));
        }

        public static Exception AmazonActionNotFoundException(string name)
        {
            return new RunbookException("Amazon EC2 does not have an action called '{0}'.".FormatWith(name));
        }
        
        public static Exception AmazonDataTypeNotFoundException(string name)
        {
            return new RunbookException("Amazon EC2 does not have a type called '{0}'.".FormatWith(name));
        }

        public static Exception NetworkInterfaceNotFoundException(string networkInterfaceId)
        {
            return new RunbookException("Failed to retrieve network interface with ID '{0}'.".FormatWith(networkInterfaceId));
        }

        public static Exception InstanceNotFoundException(string instanceId)
        {
            return new RunbookException("Failed to retrieve instance with ID '{0}'.".FormatWith(instanceId));
        }

        /// <summary>
        /// The instance ID is the first parameter, but the template prints the interface first. For
        /// example, ("i-1", "eni-1") gives "The network interface eni-1 is not attached to instance
        /// i-1".
        /// </summary>
        public static Exception NetworkInterfaceNotFoundException(string instanceId, string networkInterfaceId)
        {
            return new RunbookException("The network interface {0} is not attached to instance {1}".FormatWith(networkInterfaceId, instanceId));
        }

        public static RunbookException InvalidInstanceTypeException(string value)
        {
            return new RunbookException("The instance type '{0}' is not valid.".FormatWith(value));
        }

        public static RunbookException InvalidVolumeTypeException(string value)
        {
            return new RunbookException("The volume type '{0}' is not valid.".FormatWith(value));
        }

        /// <summary>
        /// Takes no arguments, so its fixed message is used unformatted.
        /// </summary>
        public static RunbookException InvalidIpProtocolException()
        {
            return new RunbookException("You must provide a valid IP Protocol (i.e. tcp, udp or icmp).");
        }

    }
}
