/*
 * Sends HTTP requests to the service at the configured base URL and returns response bodies as
 * strings or bytes. Get, Put, Delete and Post go through RunOperation with a JSON body, the upload
 * methods build a multipart form in memory, and the download methods take an absolute URL. Each
 * request is built in the same order: URL, TLS setting, request object, Authorization header,
 * proxy and credentials. RunOperation and the uploads then write a body and read the reply through
 * GetResponse, which turns HTTP errors into ApplicationException carrying the server's messages.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Extensions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Service
{
    /// <summary>
    /// Holds no state besides Configuration, yet GetRestUrl may rewrite its WebServiceUrl and
    /// ConfigureServicePointManager changes a process-wide setting.
    /// </summary>
    public class RestClient : IRestClient
    {
        public RestClient(JiraConfiguration configuration)
        {
            Configuration = configuration;
        }

        public JiraConfiguration Configuration { get; }

        /// <summary>
        /// Get, Put, Delete and Post differ only in the HTTP verb; a null or empty body means no
        /// request body is written.
        /// </summary>
        public string Get(string relativeUri, string body)
        {
            return RunOperation("GET", relativeUri, body);
        }

        public string Put(string relativeUri, string body)
        {
            return RunOperation("PUT", relativeUri, body);
        }

        public string Delete(string relativeUri, string body)
        {
            return RunOperation("DELETE", relativeUri, body);
        }

        public string Post(string relativeUri, string body)
        {
            return RunOperation("POST", relativeUri, body);
        }

        /// <summary>
        /// Every path is checked before any content is built, so a missing or oversized file throws
        /// ApplicationException before anything is sent; all files go in one POST as separate parts
        /// of the form field file.
        /// </summary>
        public string UploadFiles(string relativeUri, IEnumerable<string> filePaths, int uploadLimit)
        {
            Uri restUrl = GetRestUrl(relativeUri);
            ConfigureServicePointManager(restUrl);

            IEnumerable<FileInfo> fileInfoList = GetFileInfoList(filePaths, uploadLimit);
            // The boundary is ten dashes plus the Guid's 32 hex digits without hyphens, and the
            // same value must appear in the Content-Type header and in the form.
            string boundary = $"----------{Guid.NewGuid():N}";
            MemoryStream encodedContent = GetUploadContent(fileInfoList, boundary);

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(restUrl);
            webRequest.Method = "POST";
            webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            webRequest.Accept = "application/json";

            ConfigureHeaders(webRequest);
            ConfigureCredentials(restUrl, webRequest);

            //See https://confluence.atlassian.com/display/JIRA/Form+Token+Handling
            webRequest.Headers.Add("X-Atlassian-Token", "nocheck");
            // ContentLength must be set before ConfigureBody opens the request stream, because
            // HttpWebRequest rejects header changes after that point; it equals the length of the
            // whole encoded form.
            webRequest.ContentLength = encodedContent.Length;

            ConfigureBody(webRequest, encodedContent);

            return GetResponse(webRequest);
        }

        /// <summary>
        /// Builds the same multipart form as the path-based overload, but from the given bytes,
        /// with fileName as the part's file name.
        /// </summary>
        public string UploadFiles(string relativeUri, byte[] data, string fileName, int uploadLimit)
        {
            Uri restUrl = GetRestUrl(relativeUri);
            ConfigureServicePointManager(restUrl);

            string boundary = $"----------{Guid.NewGuid():N}";
            MemoryStream encodedContent = GetUploadContent(data, fileName, boundary);

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(restUrl);
            webRequest.Method = "POST";
            webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            webRequest.Accept = "application/json";

            ConfigureHeaders(webRequest);
            ConfigureCredentials(restUrl, webRequest);

            //See https://confluence.atlassian.com/display/JIRA/Form+Token+Handling
            webRequest.Headers.Add("X-Atlassian-Token", "nocheck");
            webRequest.ContentLength = encodedContent.Length;

            ConfigureBody(webRequest, encodedContent);

            return GetResponse(webRequest);
        }

        /// <summary>
        /// remoteFileName is an absolute URL, not a path relative to WebServiceUrl; localFileName
        /// is created or overwritten and filled with the response body. Any failure, including an
        /// HTTP error status, is rethrown as ApplicationException carrying only the original
        /// message.
        /// </summary>
        public void DownloadFile(string remoteFileName, string localFileName)
        {
            var responseUrl = new Uri(remoteFileName);
            ConfigureServicePointManager(responseUrl);
            var webRequest = (HttpWebRequest)WebRequest.Create(responseUrl);
            ConfigureHeaders(webRequest);
            ConfigureCredentials(responseUrl, webRequest);

            var length = 0;

            try
            {
                using (var response = (HttpWebResponse)webRequest.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    Stream targetStream = File.Create(localFileName);

                    var buffer = new byte[1024];
                    int read;

                    // Copies 1024 bytes at a time until Read returns 0; the last pass writes zero
                    // bytes, which changes nothing.
                    do
                    {
                        read = stream.Read(buffer, 0, buffer.Length);
                        targetStream.Write(buffer, 0, read);

                        length += read;
                    } while (read > 0);

                    targetStream.Close();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Download failed with exception: " + ex.Message + " ");
            }
        }

        /// <summary>
        /// Same request as the file overload, but the body is gathered in a MemoryStream; ToArray
        /// still returns the bytes after the stream has been closed.
        /// </summary>
        public byte[] DownloadFile(string remoteFileName)
        {
            var responseUrl = new Uri(remoteFileName);
            ConfigureServicePointManager(responseUrl);
            var webRequest = (HttpWebRequest)WebRequest.Create(responseUrl);
            ConfigureHeaders(webRequest);
            ConfigureCredentials(responseUrl, webRequest);

            var length = 0;
            // 65536 is only the starting capacity; the stream grows for larger bodies.
            var memoryStream = new MemoryStream(65536);

            try
            {
                using (var response = (HttpWebResponse)webRequest.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    var buffer = new byte[1024];
                    int read;

                    do
                    {
                        read = stream.Read(buffer, 0, buffer.Length);
                        memoryStream.Write(buffer, 0, read);

                        length += read;
                    } while (read > 0);

                    memoryStream.Close();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Download failed with exception: " + ex.Message + " ");
            }

            return memoryStream.ToArray();
        }

        /// <summary>
        /// Content type is JSON even when no body is written. ConfigureBody must come last among
        /// the setup steps, because opening the request stream commits the headers and later
        /// changes to them throw.
        /// </summary>
        private string RunOperation(string method, string relativeUri, string body)
        {
            Uri restUrl = GetRestUrl(relativeUri);
            ConfigureServicePointManager(restUrl);

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(restUrl);
            webRequest.Method = method;
            webRequest.ContentType = "application/json";
            webRequest.PreAuthenticate = true;

            ConfigureHeaders(webRequest);
            ConfigureCredentials(restUrl, webRequest);
            ConfigureBody(webRequest, body);

            return GetResponse(webRequest);
        }

        private void ConfigureServicePointManager(Uri url)
        {
            // This makes sure that TLS 1.2 is enabled for https connections.
            // If not .NET 4.5.2 or .NET 4.0 KB3154520 is not installed TLS 1.2 will not be part of the enum
            if (url.Scheme == Uri.UriSchemeHttps)
            {
                // SecurityProtocol is process-wide, so this affects every later connection in the
                // process; OR-ing adds TLS 1.2 while keeping the protocols already enabled.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
        }

        /// <summary>
        /// Returns the response body as text, or null if the response has no stream. A
        /// WebException, from an HTTP error status or a network failure, has its body read; when it
        /// parses as JSON, errorMessages entries and errors pairs are gathered into a new
        /// ApplicationException along with the status. Other exceptions pass through unchanged.
        /// </summary>
        private string GetResponse(HttpWebRequest webRequest)
        {
            try
            {
                using (var httpResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    if (httpResponse.GetResponseStream() != null)
                    {
                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                var errorString = new StringBuilder();

                // ContentLength is -1 when the server sends no length, so only a body declared
                // empty is skipped here.
                if (webException.Response != null && webException.Response.ContentLength != 0)
                {
                    using (Stream responseStream = webException.Response.GetResponseStream())
                    {
                        if (responseStream != null)
                        {
                            using (var streamReader = new StreamReader(responseStream))
                            {
                                var errorResponse = streamReader.ReadToEnd();

                                if (!string.IsNullOrEmpty(errorResponse))
                                {
                                    try
                                    {
                                        // Example: {"errorMessages":["Issue does not
                                        // exist"],"errors":{"summary":"required"}} produces the
                                        // line "Issue does not exist" and the line "summary :
                                        // required".
                                        JObject resultJson = JObject.Parse(errorResponse);

                                        if (resultJson.ContainsKey("errorMessages"))
                                        {
                                            JEnumerable<JToken> errorMessages = resultJson["errorMessages"].Children();
                                            foreach (JToken errorMessage in errorMessages)
                                            {
                                                errorString.AppendLine(errorMessage.Value<string>());
                                            }
                                        }

                                        if (resultJson.ContainsKey("errors"))
                                        {
                                            foreach (JToken errorToken in resultJson["errors"].Children())
                                            {
                                                JProperty propertyError = errorToken.Value<JProperty>();
                                                errorString.AppendLine(propertyError.Name + " : " + (string)propertyError.Value);
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // A body that is not valid JSON, or JSON of another shape,
                                        // drops the server text and reports only the status and
                                        // the original message.
                                        throw new ApplicationException(string.Format("{0} has occured. Exception: {1}",
                                                                                     webException.Status, webException.Message));
                                    }
                                }
                                else
                                {
                                    // An empty body adds only a blank line to the collected
                                    // errors.
                                    errorString.AppendLine(errorResponse);
                                }
                            }
                        }
                    }
                }

                // Reached for every WebException not already converted above, including one with
                // no response at all; the WebException itself is not attached as an inner
                // exception.
                throw new ApplicationException(string.Format("{0} has occured. Jira errors: {1} Exception: {2}",
                                                             webException.Status, errorString, webException.Message));
            }
            return null;
        }

        private void ConfigureHeaders(HttpWebRequest webRequest)
        {
            var encodedCredentialsString = GetEncodedCredentials();
            // Every request carries the configured user name and password in this Basic header.
            webRequest.Headers.Add("Authorization", "Basic " + encodedCredentialsString);
        }

        /// <summary>
        /// Writes nothing for a null or empty body. Disposing the writer closes the request stream,
        /// which HttpWebRequest needs before GetResponse.
        /// </summary>
        private static void ConfigureBody(HttpWebRequest webRequest, string body)
        {
            if (!string.IsNullOrEmpty(body))
            {
                using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
                {
                    streamWriter.Write(body);
                }
            }
        }

        /// <summary>
        /// Copies the whole encoded form whatever the stream's position, since MemoryStream.WriteTo
        /// writes its full contents.
        /// </summary>
        private static void ConfigureBody(HttpWebRequest webRequest, MemoryStream content)
        {
            using (Stream stream = webRequest.GetRequestStream())
            {
                content.WriteTo(stream);
                stream.Close();
            }
        }

        /// <summary>
        /// A non-empty ProxyUrl routes the request through that proxy, authenticating with the
        /// proxy user name, password and domain; otherwise the default proxy setting stays.
        /// </summary>
        private void ConfigureCredentials(Uri url, HttpWebRequest webRequest)
        {
            if (!string.IsNullOrEmpty(Configuration.ProxyUrl))
            {
                var credentials = new NetworkCredential(Configuration.ProxyUserName, Configuration.ProxyPassword, Configuration.ProxyDomain);
                webRequest.Proxy = new WebProxy(Configuration.ProxyUrl)
                {
                    Credentials = credentials
                };
            }

            if (url.Scheme == Uri.UriSchemeHttps)
            {
                // Pass username/password only if https. Otherwise we are susceptible
                // to the password snooping attack
                webRequest.Credentials = new NetworkCredential(Configuration.UserName, Configuration.Password);
            }
        }

        /// <summary>
        /// Appends a slash to WebServiceUrl when it ends in neither slash nor backslash, writing
        /// the change back into Configuration so later calls skip it. Example: a base ending in
        /// rest becomes rest/, and relative api/2/search then joins as rest/api/2/search. A null
        /// WebServiceUrl throws NullReferenceException.
        /// </summary>
        private Uri GetRestUrl(string relativeUri)
        {
            if (!Configuration.WebServiceUrl.EndsWith("/") &&
                !Configuration.WebServiceUrl.EndsWith("\\"))
            {
                Configuration.WebServiceUrl = Configuration.WebServiceUrl + "/";
            }

            return new Uri(Configuration.WebServiceUrl + relativeUri);
        }

        /// <summary>
        /// Joins user name and password with a colon and Base64-encodes the UTF-8 bytes; example:
        /// user a with password b gives a:b, which encodes to YTpi.
        /// </summary>
        private string GetEncodedCredentials()
        {
            string mergedCredentials = Configuration.UserName + ":" + Configuration.Password;
            byte[] byteCredentials = Encoding.UTF8.GetBytes(mergedCredentials);
            return Convert.ToBase64String(byteCredentials);
        }

        /// <summary>
        /// Validates in list order and stops at the first problem; a file exactly uploadLimit bytes
        /// long passes, one byte more throws. An empty list throws after the loop, so an upload
        /// never sends a form without parts.
        /// </summary>
        private static IEnumerable<FileInfo> GetFileInfoList(IEnumerable<string> filePaths, int uploadLimit)
        {
            var returnFileInfoList = new List<FileInfo>();

            foreach (string filePath in filePaths)
            {
                if (!File.Exists(filePath))
                {
                    throw new ApplicationException("File: " + filePath + " does not exist");
                }

                var fileInfo = new FileInfo(filePath);
                if (fileInfo.Length > uploadLimit)
                {
                    throw new ApplicationException(string.Format("File: {0} exceeds upload limit of {1} bytes",
                                                                 filePath, uploadLimit));
                }

                returnFileInfoList.Add(fileInfo);
            }

            if (returnFileInfoList.Count <= 0)
            {
                throw new ApplicationException("No files specified for upload.");
            }

            return returnFileInfoList;
        }

        private static MemoryStream GetUploadContent(byte[] data, string fileName, string boundary)
        {

            var encodedRequest = new MemoryStream();
            var requestWriter = new StreamWriter(encodedRequest);

            //Write the starting boundary
            requestWriter.WriteLine("--{0}", boundary);
            // The part carries only the given file name and the fixed field name file.
            requestWriter.WriteLine("Content-Disposition: form-data; name=\"file\"; filename=\"{0}\"", fileName); ;
            requestWriter.WriteLine("Content-Type: application/octet-stream");
            requestWriter.WriteLine();
            // The StreamWriter buffers text, so it must be flushed before raw bytes go straight
            // into the MemoryStream; otherwise the part headers would land after the file data.
            requestWriter.Flush();

            encodedRequest.Write(data, 0, data.Length);
            // This line break ends the part before the closing boundary, which carries two
            // trailing dashes.
            requestWriter.WriteLine();

            //Write out the ending boundary
            requestWriter.WriteLine("--" + boundary + "--");
            requestWriter.Flush();

            // Rewinds so a reader starts at the first boundary; Length still covers the whole
            // form.
            encodedRequest.Seek(0, SeekOrigin.Begin);
            return encodedRequest;
        }

        private static MemoryStream GetUploadContent(IEnumerable<FileInfo> fileInfoList, string boundary)
        {
            var encodedRequest = new MemoryStream();
            var requestWriter = new StreamWriter(encodedRequest);

            //Write each file to the upload form field
            foreach (FileInfo fileInfo in fileInfoList)
            {
                // Each file is read whole into memory, so the form holds all files at once and its
                // size grows with the total upload.
                var inputStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
                var fileContent = new byte[inputStream.Length];

                inputStream.Read(fileContent, 0, fileContent.Length);
                inputStream.Close();

                //Write the starting boundary
                requestWriter.WriteLine("--{0}", boundary);
                // Only the file's name, not its full path, goes into the form, and every part
                // shares the field name file.
                requestWriter.WriteLine("Content-Disposition: form-data; name=\"file\"; filename=\"{0}\"", fileInfo.Name); ;
                requestWriter.WriteLine("Content-Type: application/octet-stream");
                requestWriter.WriteLine();
                requestWriter.Flush();

                encodedRequest.Write(fileContent, 0, fileContent.Length);
                requestWriter.WriteLine();
            }

            //Write out the ending boundary
            requestWriter.WriteLine("--" + boundary + "--");
            requestWriter.Flush();

            encodedRequest.Seek(0, SeekOrigin.Begin);
            return encodedRequest;
        }
    }
}
