/*
 * Static helpers the wrappers share for turning vSphere references and lists into strings, and
 * comma strings back into lists.
 */
using System.Collections.Generic;
using System.Linq;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    ///     Base abstract class for another VsphereObjects like.
    /// </summary>
    public abstract class VsphereObject
    {
        public static string ToString(ManagedObjectReference @ref)
        {
            return @ref == null ? null : @ref.ToString();
        }

        public static string ToCsv<T>(IEnumerable<T> list)
        {
            // Null stays null, an empty sequence gives an empty string, and elements are joined
            // with commas using their ToString.
            return list == null ? null : string.Join(",", list);
        }
        
        public static IList<string> Split(string csvStr)
        {
            // The reverse direction: null or empty input gives an empty list, and "a,,b" gives
            // three entries with an empty middle one.
            return string.IsNullOrEmpty(csvStr)
                ? new List<string>()
                : csvStr.Split(',').ToList();
        }
    }
}
