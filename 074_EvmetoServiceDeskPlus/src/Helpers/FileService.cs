/*
 * Wraps directory checks, directory creation, file existence, whole-file text reads and writes,
 * and special-folder lookups from System.IO and Environment behind IFileService. Each method that
 * takes a path first rejects a null or empty path through EnsureThat, then hands the call straight
 * to the framework.
 */
using System;
using System.IO;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Interfaces;

namespace Evmeto.ServiceDeskPlus.Helpers
{
    public sealed class FileService : IFileService
    {
        public bool DirectoryExists(string path)
        {
            Ensure.String.IsNotNullOrEmpty(path, nameof(path));
            return Directory.Exists(path);
        }

        public void CreateDirectory(string path)
        {
            Ensure.String.IsNotNullOrEmpty(path, nameof(path));
            // Directory.CreateDirectory also creates any missing parent folders and returns
            // without error when the folder already exists.
            Directory.CreateDirectory(path);
        }

        public bool FileExists(string path)
        {
            Ensure.String.IsNotNullOrEmpty(path, nameof(path));
            return File.Exists(path);
        }

        public string GetCommonApplicationDataPath()
        {
            return GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        public string GetFolderPath(Environment.SpecialFolder folder)
        {
            return Environment.GetFolderPath(folder);
        }

        public string ReadAllText(string path)
        {
            Ensure.String.IsNotNullOrEmpty(path, nameof(path));
            return File.ReadAllText(path);
        }

        public void WriteAllText(string path, string content)
        {
            Ensure.String.IsNotNullOrEmpty(path, nameof(path));
            // Content may be empty but not null; File.WriteAllText replaces any existing file at
            // the path.
            Ensure.String.IsNotNull(content, nameof(content));
            File.WriteAllText(path, content);
        }
    }
}
