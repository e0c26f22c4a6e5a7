using System.IO;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public static class AttachmentFileName
    {
        /// <summary>
        /// Returns the name to save the attachment under, or null when the file exists and the
        /// option is "Ignore", so the caller must check for null.
        /// </summary>
        public static string Generate(string folderPath, string origFileName, string saveOption)
        {
            // If the file doesn't actually exist, we don't need to do anything...
            if (!File.Exists(Path.Combine(folderPath, origFileName)))
            {
                return origFileName;
            }

            // Option matching is case-sensitive; any value other than the two shown makes a unique
            // name.
            switch (saveOption)
            {
                case "Overwrite":
                    return origFileName;

                case "Ignore":
                    // Return null and then explicitly check for null filenames in the attachment save loop
                    return null;

                default:
                    return MakeUniqueFileName(folderPath, origFileName);
            }
        }

        private static string MakeUniqueFileName(string path, string fileName)
        {
            var newFileName = fileName;

            var filenameOnly = Path.GetFileNameWithoutExtension(fileName);
            var extensionOnly = Path.GetExtension(fileName);

            var i = 1; // Ignore the original name
            // For "a.txt" this tries "a (1).txt", "a (2).txt" and so on, keeping the first free
            // name; the loop runs at least once because the caller already found the original
            // taken.
            while (File.Exists(Path.Combine(path, newFileName)))
            {
                newFileName = $"{filenameOnly} ({i}){extensionOnly}";
                i++;
            }

            return newFileName;
        }
    }
}
