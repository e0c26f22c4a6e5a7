/*
 * Declares a REST transport contract: each verb method takes a relative URI and a body string and
 * returns a string, and file transfer works with paths or raw bytes.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Service
{
    public interface IRestClient
    {
        JiraConfiguration Configuration { get; }

        string Get(string relativeUri, string body);

        string Put(string relativeUri, string body);

        string Delete(string relativeUri, string body);

        string Post(string relativeUri, string body);

        string UploadFiles(string relativeUri, IEnumerable<string> filePaths, int uploadLimit);

        string UploadFiles(string relativeUri, byte[] data, string fileName, int uploadLimit);

        /// <summary>
        /// Saves to a local file name; the overload below returns the bytes instead.
        /// </summary>
        void DownloadFile(string remoteFileName, string localFileName);

        byte[] DownloadFile(string remoteFileName);

    }
}
