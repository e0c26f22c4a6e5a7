/*
 * Picks the name under which a file will be saved in a folder. It uses a GUID when no name is
 * given and applies the save option when the name is already taken.
 */
using System.IO;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    public static class UniqueFileName
    {
        public static string Generate(string folderPath, string fileName, string saveOption)
        {
            var uniqueFileName = fileName.IsNullOrEmpty() ? System.Guid.NewGuid().ToString() : fileName;

            if (!File.Exists(Path.Combine(folderPath, uniqueFileName)))
            {
                return uniqueFileName;
            }

            switch (saveOption)
            {
                case "Overwrite":
                    return uniqueFileName;
                case "Ignore":
                    // Callers get null for Ignore and must handle it.
                    return null;
                default:
                    // Any other option, including null, numbers the name.
                    return MakeUniqueFileName(folderPath, uniqueFileName);
            }
        }

        private static string MakeUniqueFileName(string folderPath, string fileName)
        {
            string uniqueFileName = fileName;
            var baseName = Path.GetFileNameWithoutExtension(fileName);
            var ext = Path.GetExtension(fileName);

            int i = 1;
            // The first check always succeeds, since the caller found the name taken; with
            // "log.txt" and "log (1).txt" present, this returns "log (2).txt".
            while (File.Exists(Path.Combine(folderPath, uniqueFileName)))
            {
                uniqueFileName = string.Format("{0} ({1}){2}", baseName, i, ext);
                i++;
            }

            return uniqueFileName;
        }
    }
}
