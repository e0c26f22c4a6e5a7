using System;

namespace Evmeto.IntegrationPack.RunbookManagement.Data
{
    /// <summary>
    /// Derives a runbook's folder path from its full path and its name. Every failed check returns
    /// null rather than throwing, so callers get null for data that doesn't fit.
    /// </summary>
    public class PathUtils
    {
        /// <summary>
        /// Gets the path portion for a runbook path.
        /// </summary>
        /// <returns>The folder path. If the runbook name is null or empty, the runbook path is null or empty, or the runbook path is not valid, returns null.</returns>
        /// <param name="runbookPath">Runbook path.</param>
        /// <param name="runbookName">runbook name.</param>
        public static string GetFolderPath(string runbookPath, string runbookName)
        {
            // Validate input parameters
            if (String.IsNullOrEmpty(runbookName))
            {
                return null;
            }

            // Checked after the name so that either missing value gives the same null result.
            if (String.IsNullOrEmpty(runbookPath))
            {
                return null;
            }

            // Ensure the path ends with the runbook name
            if (!runbookPath.EndsWith(runbookName))
            {
                // A path that doesn't end with the name can't be split, for example "\A\B" with
                // name "C".
                return null;
            }
            
            // albeit improbable there could be conflicting cases, find the last occurance of the title in string to be exact in a small posibility of case sensitivity
            int titlePos = runbookPath.LastIndexOf(runbookName, StringComparison.InvariantCulture);
            // With LastIndexOf, a name that also appears earlier in the path still matches at its
            // final occurrence. For "\Rb\Rb" and name "Rb" the match is at 4, giving "\Rb".
            if (titlePos <= 0)  // We expect a runbook to be in a folder, which is not the root folder. So this position can never equal 0
            {
                return null;
            }

            // The first character t the left of the runbook name should be a backslash
            var folderPathEndPos = (titlePos - 1);
            // Rejects partial name matches. For "\A\XRb" and name "Rb" the preceding character is
            // 'X', so the result is null.
            if (runbookPath[folderPathEndPos] != '\\')
            {
                return null;
            }

            // If the character to the left of the runbook name is the first character in the string, the runbook is at the root node
            if (folderPathEndPos == 0)
            {
                // Return backslash only
                return '\\'.ToString();
            }

            // Return the path portion of the string
            return runbookPath.Substring(0, folderPathEndPos);
        }
    }
}
