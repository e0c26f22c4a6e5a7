/*
 * Base for domain classes that wrap an IVsphereService. It keeps the service for subclasses and
 * supplies validation helpers that throw ExceptionFactory errors naming the bad input; unlike the
 * command helpers, these errors carry no activity name.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    public abstract class DomainBase
    {
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        protected Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.IVsphereService Service { get; private set; }

        protected DomainBase(IVsphereService service)
        {
            Service = service;
        }

        /// <summary>
        /// String arguments bind to this overload as the more specific one, so empty strings are
        /// rejected as well as null.
        /// </summary>
        protected void ValidateRequiredInput(string name, string value)
        {
            if (value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredInputException(name);
            }
        }

        /// <summary>
        /// Other references are checked only for null, so for example an empty filter collection
        /// passes.
        /// </summary>
        protected void ValidateRequiredInput(string name, object value)
        {
            if (value == null)
            {
                throw ExceptionFactory.MissingRequiredInputException(name);
            }
        }

        public static void ValidateMinValue(string inputName, int value, int minValue)
        {
            // Widens both values to long and reuses the long comparison.
            ValidateMinValue(inputName, (long)value, minValue);
        }
        public static void ValidateMinValue(string inputName, long value, long minValue)
        {
            if (value < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(inputName, minValue);
            }
        }
    }
}
