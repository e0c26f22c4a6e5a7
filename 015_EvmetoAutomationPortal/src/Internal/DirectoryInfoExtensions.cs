using System.IO;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Extensions to the DirectoryInfo type.
    /// </summary>
    internal static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Creates the directory if it does not exist.
        /// </summary>
        public static void CreateIfDoesNotExist(this DirectoryInfo source)
        {
            // Create is only called when the directory is missing.
            if (!source.Exists)
            {
                source.Create();
            }
        }
    }
}
