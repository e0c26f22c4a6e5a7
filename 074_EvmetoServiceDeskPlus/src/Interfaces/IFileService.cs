/*
 * Wraps file and folder access behind an interface that callers depend on instead of the static
 * file APIs: existence checks, text reads and writes, directory creation and special folder paths.
 */
using System;

namespace Evmeto.ServiceDeskPlus.Interfaces
{
    public interface IFileService
    {
        bool FileExists(string path);

        string ReadAllText(string path);
        string GetFolderPath(Environment.SpecialFolder folder);
        void WriteAllText(string path, string content);
        string GetCommonApplicationDataPath();

        bool DirectoryExists(string path);
        void CreateDirectory(string path);
    }
}
