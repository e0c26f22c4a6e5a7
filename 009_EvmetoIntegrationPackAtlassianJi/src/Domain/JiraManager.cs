/*
 * Sends Jira REST requests with HttpWebRequest and returns each response body as a string. The
 * four verb methods share RunOperation, which joins BaseUrl with a relative path, adds a Basic
 * Authorization header, an optional proxy and, for https, a NetworkCredential, writes the JSON
 * body, and reads the reply through GetResponse. Get<TResource> deserializes that reply with
 * Json.NET, UploadFiles builds a multipart body in memory, and DownloadFile streams an absolute
 * URI to disk. HTTP errors become an ApplicationException that carries Jira's error text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain
{
    public class JiraManager
    {
        public JiraManager(string baseUrl, string user, string password)
        {
            BaseUrl = baseUrl;
            User = user;
            Password = password;
        }

        /// <summary>
        /// GetRestUrl changes this property itself, adding a trailing slash when a request is built
        /// and the value ends in neither / nor \.
        /// </summary>
        public string BaseUrl { get; set; }
        public string Password { get; set; }
        public string ProxyDomain { get; set; }
        public string ProxyPassword { get; set; }
        public string ProxyUrl { get; set; }
        public string ProxyUser { get; set; }
        public string User { get; set; }

        public string Delete(string relativeUri, string body)
        {
            return RunOperation("DELETE", relativeUri, body);
        }

        /// <summary>
        /// remoteFileName must be an absolute URI; it is not joined with BaseUrl, and a relative
        /// string makes the Uri constructor throw.
        /// </summary>
        public void DownloadFile(string remoteFileName, string localFileName)
        {
            var uri = new Uri(remoteFileName);
            if (uri.Scheme == Uri.UriSchemeHttps)
            {
                // OR-ing adds TLS 1.0, 1.1 and 1.2 to the process-wide ServicePointManager
                // setting; protocols that are already enabled stay on, and the change affects
                // every later connection in the process.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 |
                                                        SecurityProtocolType.Tls12;
            }

            var webRequest = (HttpWebRequest)WebRequest.Create(uri);
            ConfigureHeaders(webRequest);
            ConfigureCredentials(uri, webRequest);

            var bytesProcessed = 0;

            try
            {
                using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    using (var remoteStream = webResponse.GetResponseStream())
                    {
                        var localStream = File.Create(localFileName);
                        var buffer = new byte[1024];
                        int bytesRead;

                        // Read returns 0 at the end of the stream; the final zero-length Write
                        // does nothing and ends the loop. bytesProcessed only counts bytes and is
                        // not returned.
                        do
                        {
                            bytesRead = remoteStream.Read(buffer, 0, buffer.Length);
                            localStream.Write(buffer, 0, bytesRead);
                            bytesProcessed += bytesRead;
                        } while (bytesRead > 0);

                        localStream.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, from the request or from the local file, is rethrown with only the
                // original message and no inner exception.
                throw new ApplicationException(string.Format("Download failed with exception: {0} ", e.Message));
            }
        }

        /// <summary>
        /// A null body becomes empty, so nothing is written to the request; an empty or null reply
        /// returns null instead of a deserialized object.
        /// </summary>
        public TResource Get<TResource>(string relativeUri, string body = null) where TResource : class
        {
            var response = Get(relativeUri, body ?? string.Empty);
            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<TResource>(response);
            }

            return null;
        }

        public string Get(string relativeUri, string body)
        {
            return RunOperation("GET", relativeUri, body);
        }

        public string Post(string relativeUri, string body)
        {
            return RunOperation("POST", relativeUri, body);
        }

        public string Put(string relativeUri, string body)
        {
            return RunOperation("PUT", relativeUri, body);
        }

        /// <summary>
        /// uploadLimit is a byte limit for each file. Every file is checked, and the whole body is
        /// built, before the request is created.
        /// </summary>
        public string UploadFiles(string relativeUri, IEnumerable<string> filePaths, int uploadLimit)
        {
            var url = GetRestUrl(relativeUri);
            if (url.Scheme == Uri.UriSchemeHttps)
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 |
                                                        SecurityProtocolType.Tls12;
            }

            var fileInfoList = GetFileInfoList(filePaths, uploadLimit);
            // The N format gives 32 hex digits without hyphens, so the boundary is ten dashes plus
            // a new GUID, different for each upload.
            var boundary = string.Format("----------{0:N}", Guid.NewGuid());
            var content = GetUploadContent(fileInfoList, boundary);

            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = "POST";
            webRequest.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
            webRequest.Accept = "application/json";

            ConfigureHeaders(webRequest);
            ConfigureCredentials(url, webRequest);
            webRequest.Headers.Add("X-Atlassian-Token", "nocheck");

            // ContentLength must be set before GetRequestStream is called; here it is the full
            // length of the in-memory body.
            webRequest.ContentLength = content.Length;
            ConfigureBody(webRequest, content);

            return GetResponse(webRequest);
        }

        /// <summary>
        /// A null or empty body opens no request stream, so a GET goes out without content.
        /// StreamWriter encodes as UTF-8, and disposing it closes the request stream.
        /// </summary>
        private static void ConfigureBody(HttpWebRequest webRequest, string body)
        {
            if (!string.IsNullOrEmpty(body))
            {
                using (var writer = new StreamWriter(webRequest.GetRequestStream()))
                {
                    writer.Write(body);
                }
            }
        }

        private static void ConfigureBody(HttpWebRequest webRequest, MemoryStream content)
        {
            using (var stream = webRequest.GetRequestStream())
            {
                content.WriteTo(stream);
                stream.Close();
            }
        }

        private void ConfigureCredentials(Uri url, HttpWebRequest webRequest)
        {
            // The proxy credentials come from ProxyUser, ProxyPassword and ProxyDomain, any of
            // which may be null.
            if (!string.IsNullOrEmpty(ProxyUrl))
            {
                var networkCredentials = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                {
                    webRequest.Proxy = new WebProxy(ProxyUrl) { Credentials = networkCredentials };
                }
            }

            // A NetworkCredential is attached only for https URLs; plain http requests depend on
            // the Basic header from ConfigureHeaders alone.
            if (url.Scheme == Uri.UriSchemeHttps)
            {
                webRequest.Credentials = new NetworkCredential(User, Password);
            }
        }

        /// <summary>
        /// The header is added in advance on every request, so the server does not have to send a
        /// 401 challenge first.
        /// </summary>
        private void ConfigureHeaders(HttpWebRequest webRequest)
        {
            var encodedCredentials = GetEncodedCredentials();
            webRequest.Headers.Add("Authorization", "Basic " + encodedCredentials);
        }

        private string GetEncodedCredentials()
        {
            // Example: User "bob" and Password "pw" give "bob:pw", which encodes to "Ym9iOnB3".
            var token = string.Format("{0}:{1}", User, Password);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(token));
        }

        /// <summary>
        /// Throws on the first missing or oversized file, and after the loop if the sequence was
        /// empty. A file exactly uploadLimit bytes long is accepted: with a limit of 1000, a file
        /// of 1001 bytes fails.
        /// </summary>
        private static IEnumerable<FileInfo> GetFileInfoList(IEnumerable<string> filePaths, int uploadLimit)
        {
            var fileInfoList = new List<FileInfo>();
            foreach (var filePath in filePaths)
            {
                if (!File.Exists(filePath))
                {
                    throw new ApplicationException(string.Format("File: {0} does not exist", filePath));
                }

                var fileInfo = new FileInfo(filePath);
                if (fileInfo.Length > uploadLimit)
                {
                    throw new ApplicationException(string.Format("File: {0} exceeds upload limit of {1} bytes", filePath,
                                                                 uploadLimit));
                }

                fileInfoList.Add(fileInfo);
            }

            if (fileInfoList.Count <= 0)
            {
                throw new ApplicationException("No files specified for upload.");
            }

            return fileInfoList;
        }

        /// <summary>
        /// Returns the reply body, or null only when the response has no stream. A WebException
        /// becomes an ApplicationException whose text collects Jira's error details; other
        /// exceptions pass through unchanged.
        /// </summary>
        private string GetResponse(HttpWebRequest webRequest)
        {
            try
            {
                using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    if (webResponse.GetResponseStream() != null)
                    {
                        using (var reader = new StreamReader(webResponse.GetResponseStream()))
                        {
                            var response = reader.ReadToEnd();

                            return response;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                var errorMessage = new StringBuilder();

                // ContentLength is -1 when unknown, so such bodies are still read; only an
                // explicit 0 skips reading.
                if (e.Response != null && e.Response.ContentLength != 0)
                {
                    using (var stream = e.Response.GetResponseStream())
                    {
                        if (stream != null)
                        {
                            using (var reader = new StreamReader(stream))
                            {
                                var result = reader.ReadToEnd();
                                if (!string.IsNullOrEmpty(result))
                                {
                                    JObject jsonResponse = null;
                                    try
                                    {
                                        jsonResponse = JObject.Parse(result);
                                    }
                                    catch (JsonException)
                                    {
                                        errorMessage.AppendLine(result);
                                    }

                                    // A body that is not a JSON object is kept as plain text; a
                                    // missing "errorMessages" key is skipped.
                                    if (jsonResponse != null && jsonResponse["errorMessages"] != null)
                                    {
                                        var errorMessages = jsonResponse["errorMessages"].Children();
                                        foreach (var errorMessagesLine in errorMessages)
                                        {
                                            errorMessage.AppendLine(errorMessagesLine.Value<string>());
                                        }
                                    }

                                    if (jsonResponse != null && jsonResponse["errors"] != null)
                                    {
                                        foreach (var error in jsonResponse["errors"].Children())
                                        {
                                            // "errors" is an object that maps field names to
                                            // messages, and each child is a JProperty, so
                                            // {"errors":{"summary":"Field required"}} adds
                                            // "summary : Field required".
                                            errorMessage.AppendLine(string.Format("{0} : {1}", error.Value<JProperty>().Name, (string)error.Value<JProperty>().Value));
                                        }
                                    }
                                }
                                else
                                {
                                    errorMessage.AppendLine(result);
                                }
                            }
                        }
                    }
                }

                throw new ApplicationException(string.Format("{0} has occured. Jira errors: {1} Exception: {2}",
                                                                e.Status, errorMessage, e.Message));
            }

            return null;
        }

        private Uri GetRestUrl(string relativeUri)
        {
            // The check changes BaseUrl, so later calls see the slash. Example: "base/api" and
            // "serverInfo" give "base/api/serverInfo"; a relativeUri that starts with a slash
            // would produce two slashes.
            if (!BaseUrl.EndsWith("/") && !BaseUrl.EndsWith("\\"))
            {
                BaseUrl = BaseUrl + "/";
            }
            return new Uri(string.Format("{0}{1}", BaseUrl, relativeUri));
        }

        /// <summary>
        /// Each part is a boundary line, the part headers, a blank line, the raw file bytes and a
        /// line break; the body ends with the boundary followed by two dashes. Disposing the writer
        /// would also close outputStream, which is returned open.
        /// </summary>
        private static MemoryStream GetUploadContent(IEnumerable<FileInfo> fileInfoList, string boundary)
        {
            var outputStream = new MemoryStream();
            var writer = new StreamWriter(outputStream);
            foreach (FileInfo fileInfo in fileInfoList)
            {
                var file = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
                // Each file is read fully into memory with a single Read call.
                var buffer = new byte[file.Length];
                file.Read(buffer, 0, buffer.Length);
                file.Close();

                writer.WriteLine("--{0}", boundary);
                writer.WriteLine("Content-Disposition: form-data; name=\"file\"; filename=\"{0}\"", fileInfo.Name);
                writer.WriteLine("Content-Type: application/octet-stream");
                writer.WriteLine();
                // The flush moves the buffered header text into outputStream before the file bytes
                // are written to it directly; without it the headers would land after the data.
                writer.Flush();
                outputStream.Write(buffer, 0, buffer.Length);

                writer.WriteLine();
            }

            writer.WriteLine("--" + boundary + "--");
            writer.Flush();

            outputStream.Seek(0, SeekOrigin.Begin);

            return outputStream;
        }

        /// <summary>
        /// Shared path for GET, POST, PUT and DELETE; every request is marked application/json,
        /// even when the body is empty.
        /// </summary>
        private string RunOperation(string method, string relativeUri, string body)
        {
            var url = GetRestUrl(relativeUri);
            if (url.Scheme == Uri.UriSchemeHttps)
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 |
                                                        SecurityProtocolType.Tls12;
            }

            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = method;
            webRequest.ContentType = "application/json";
            // PreAuthenticate makes later requests to the same URI send the credential without
            // waiting for a 401 challenge.
            webRequest.PreAuthenticate = true;
            ConfigureHeaders(webRequest);
            ConfigureCredentials(url, webRequest);
            ConfigureBody(webRequest, body);

            return GetResponse(webRequest);
        }
    }
}
