/*
 * Unwraps a PowerShell PSObject to its BaseObject; any other value, null included, is returned
 * unchanged.
 */
using System.Management.Automation;

namespace Evmeto.Salesforce.Extensions
{
    public static class RuntimeValueConverter
    {
        public static object ToRuntimeInputValue(object value)
        {
            PSObject psObject = value as PSObject;
            return psObject != null ? psObject.BaseObject : value;
        }
    }
}
