/*
 * Reads one property of a WMI class and returns the text of the first instance that yields it, or
 * an empty string when none does.
 */
using System.Management;

namespace Evmeto.Management.Common.Helper
{
    public class Wmi
    {
        public static string GetIdentifier(string wmiClass, string wmiProperty)
        {
            var result = "";
            var mc = new ManagementClass(wmiClass);
            var moc = mc.GetInstances();
            foreach (var mo in moc)
            {
                if (result != "") continue;
                try
                {
                    // A null property value throws here and is swallowed, so the loop tries the
                    // next instance.
                    result = mo[wmiProperty].ToString();
                    break;
                }
                catch
                {
                }
            }
            return result;
        }
    }
}
