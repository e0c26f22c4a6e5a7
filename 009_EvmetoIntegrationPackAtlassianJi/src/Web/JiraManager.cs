/*
 * Sends HTTP requests to a Jira REST API rooted at BaseUrl and returns the response body as a
 * string. The verb methods and UploadFiles build an HttpWebRequest from a relative URI and apply
 * the same steps: widen the process TLS settings for https, add the Basic Authorization header,
 * set the proxy and credentials, write the body, then read the reply through GetResponse.
 * GetResponse turns web errors into an ApplicationException carrying Jira's messages. DownloadFile
 * takes an absolute URL and streams the reply to a local file. Credentials and proxy settings are
 * read from the properties on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Web
{
    public class JiraManager
    {
        /// <summary>
        /// GetRestUrl appends a trailing slash to this property in place, so after the first
        /// request it reads back with the slash added.
        /// </summary>
        public string BaseUrl { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// When this is null or empty, no proxy is set on requests and the other proxy properties
        /// are ignored.
        /// </summary>
        public string ProxyUrl { get; set; }
        public string ProxyDomain { get; set; }
        public string ProxyUser { get; set; }
        public string ProxyPassword { get; set; }

        public JiraManager(string baseUrl, string user, string password)
        {
            BaseUrl = baseUrl;
            User = user;
            Password = password;
        }

        /// <summary>
        /// All four verbs delegate to RunOperation. An empty body writes no request content.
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
        /// Every path is validated before the multipart body is built entirely in memory. Its
        /// length is then sent as ContentLength.
        /// </summary>
        public string UploadFiles(string relativeUri, IEnumerable<string> filePaths, int uploadLimit)
        {
            //TLS 1.0 will likely always be suppported as default. There's no way atm to set the HttpWebRequestProtocolVersion to default, so 
            //this code will have to do. 
            //When the default changes, or pack runs in a future environment, we can revisit. Settings other than a specific version
            //cause a runtime error. 
            var url = GetRestUrl(relativeUri);
            // The flags are OR-ed into the process-wide setting, so protocols already enabled stay
            // enabled, and later requests anywhere in the process are affected too.
            if (url.Scheme == Uri.UriSchemeHttps)
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12; //all before SSL3 plus highest .net framework supports

            var fileInfoList = GetFileInfoList(filePaths, uploadLimit);

            // The N format gives 32 hex digits without dashes, so the boundary is ten dashes
            // followed by a fresh value on each upload.
            var boundary = string.Format("----------{0:N}", Guid.NewGuid());
            var content = GetUploadContent(fileInfoList, boundary);

            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = "POST";
            webRequest.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
            webRequest.Accept = "application/json";
            ConfigureHeaders(webRequest);
            ConfigureCredentials(url, webRequest);
            // Jira's attachment endpoint expects this header on multipart posts and otherwise
            // rejects them.
            webRequest.Headers.Add("X-Atlassian-Token", "nocheck");
            // ContentLength has to be set before the request stream is opened in ConfigureBody.
            webRequest.ContentLength = content.Length;

            ConfigureBody(webRequest, content);

            return GetResponse(webRequest);
        }

        /// <summary>
        /// The remote name is a full URL, not combined with BaseUrl. No Method is set, so the
        /// request uses the HttpWebRequest default of GET.
        /// </summary>
        public void DownloadFile(string remoteFileName, string localFileName)
        {
            //TLS 1.0 will likely always be suppported as default. There's no way atm to set the HttpWebRequestProtocolVersion to default, so 
            //this code will have to do. 
            //When the default changes, or pack runs in a future environment, we can revisit. Settings other than a specific version
            //cause a runtime error. 
            var url = new Uri(remoteFileName);
            if (url.Scheme == Uri.UriSchemeHttps)
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12; //all before SSL3 plus highest .net framework supports

            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            ConfigureHeaders(webRequest);
            ConfigureCredentials(url, webRequest);

            var fileBytesRead = 0;

            try
            {
                using (var response = (HttpWebResponse)webRequest.GetResponse())
                using (var responseStream = response.GetResponseStream())
                {
                    var fileStream = File.Create(localFileName);
                    var readBuffer = new byte[1024];
                    int readByteCount;
                    // Reads 1024-byte chunks until Read returns 0. The last pass writes zero
                    // bytes, which leaves the file unchanged.
                    do
                    {
                        readByteCount = responseStream.Read(readBuffer, 0, readBuffer.Length);
                        fileStream.Write(readBuffer, 0, readByteCount);
                        fileBytesRead += readByteCount;
                    } while (readByteCount > 0);
                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures from the request or from creating the local file surface as an
                // ApplicationException carrying only the original message.
                throw new ApplicationException(String.Format("Download failed with exception: {0} ", ex.Message));
            }
        }

        /// <summary>
        /// The body is written last because opening the request stream commits the method, headers
        /// and credentials set before it.
        /// </summary>
        private string RunOperation(string method, string relativeUri, string body)
        {
            //TLS 1.0 will likely always be suppported as default. There's no way atm to set the HttpWebRequestProtocolVersion to default, so 
            //this code will have to do. 
            //When the default changes, or pack runs in a future environment, we can revisit. Settings other than a specific version
            //cause a runtime error. 
            var url = GetRestUrl(relativeUri);
            if (url.Scheme == Uri.UriSchemeHttps)
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12; //all before SSL3 plus highest .net framework supports
            
            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = method;
            webRequest.ContentType = "application/json";
            // PreAuthenticate asks for credentials to accompany later requests to the same URI
            // without waiting for a challenge.
            webRequest.PreAuthenticate = true;
            ConfigureHeaders(webRequest);
            ConfigureCredentials(url, webRequest);
            ConfigureBody(webRequest, body);

            return GetResponse(webRequest);
        }

        /// <summary>
        /// Returns the body text of a successful reply. A WebException is turned into an
        /// ApplicationException whose text gathers Jira's errorMessages lines and errors entries,
        /// or the raw body when it is not JSON.
        /// </summary>
        private string GetResponse(HttpWebRequest webRequest)
        {
            try
            {
                using (var response = (HttpWebResponse)webRequest.GetResponse())
                    if (response.GetResponseStream() != null)
                        using (var stream = new StreamReader(response.GetResponseStream()))
                            return stream.ReadToEnd();
            }
            catch (WebException webException)
            {
                var failureMessage = new StringBuilder();
                // A ContentLength of -1, meaning unknown length, still passes this check, so
                // bodies sent without a length are read too.
                if (webException.Response != null && webException.Response.ContentLength != 0)
                    using (var respStream = webException.Response.GetResponseStream())
                    {
                        if (respStream != null)
                        {
                            using (var reader = new StreamReader(respStream))
                            {
                                var data = reader.ReadToEnd();
                                if (!string.IsNullOrEmpty(data))
                                {
                                    // A body that is not JSON is reported as plain text, and one
                                    // that lacks "errorMessages" adds no messages from that field.
                                    JObject err;
                                    try { err = JObject.Parse(data); }
                                    catch (JsonReaderException) { err = null; failureMessage.AppendLine(data); }
                                    // Each element of the errorMessages array becomes one line of
                                    // the failure text.
                                    var errorMessages = err != null && err["errorMessages"] != null ? err["errorMessages"].Children() : Enumerable.Empty<JToken>();
                                    foreach (var message in errorMessages)
                                        failureMessage.AppendLine(message.Value<string>());
                                    // JIRA error responses seem to return null errors, causing JSON to throw an exception. 
                                    // Test it and ignore the error if this happens.
                                    if (err != null && err["errors"] != null)
                                    {
                                        // Each property of the errors object becomes a "name :
                                        // value" line; for example
                                        // {"errors":{"summary":"required"}} adds "summary :
                                        // required".
                                        foreach (var error in err["errors"].Children())
                                            failureMessage.AppendLine(string.Format("{0} : {1}",
                                                error.Value<JProperty>().Name,
                                                (string)error.Value<JProperty>().Value));
                                    }
                                }
                                else failureMessage.AppendLine(data);
                            }
                        }
                    }

                // The message combines the WebException status, the gathered Jira text and the
                // exception's own message.
                throw new ApplicationException(string.Format(
                    "{0} has occured. Jira errors: {1} Exception: {2}",
                    webException.Status, failureMessage, webException.Message));
            }
            // Reached only when a successful response gives no stream, in which case callers get
            // null.
            return null;
        }

        /// <summary>
        /// The Basic header is added explicitly on every request, so authentication does not depend
        /// on a server challenge.
        /// </summary>
        private void ConfigureHeaders(HttpWebRequest webRequest)
        {
            var encodedCredentials = GetEncodedCredentials();
            webRequest.Headers.Add("Authorization", "Basic " + encodedCredentials);
        }

        /// <summary>
        /// A null or empty body writes nothing. Disposing the writer flushes the text and closes
        /// the request stream.
        /// </summary>
        private static void ConfigureBody(HttpWebRequest webRequest, string body)
        {
            if (!string.IsNullOrEmpty(body))
            {
                using (var requestWriter = new StreamWriter(webRequest.GetRequestStream()))
                {
                    requestWriter.Write(body);
                }
            }
        }

        /// <summary>
        /// WriteTo copies the whole MemoryStream buffer whatever its position, so the bytes sent
        /// match the length given as ContentLength.
        /// </summary>
        private static void ConfigureBody(HttpWebRequest webRequest, MemoryStream content)
        {
            using (var requestStream = webRequest.GetRequestStream())
            {
                content.WriteTo(requestStream);
                requestStream.Close();
            }
        }

        /// <summary>
        /// NetworkCredential is attached only for https. Plain http requests rely on the
        /// Authorization header alone.
        /// </summary>
        private void ConfigureCredentials(Uri url, HttpWebRequest webRequest)
        {
            if (!string.IsNullOrEmpty(ProxyUrl))
            {
                var proxyCredentials = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                webRequest.Proxy = new WebProxy(ProxyUrl) { Credentials = proxyCredentials };
            }

            if (url.Scheme == Uri.UriSchemeHttps)
                webRequest.Credentials = new NetworkCredential(User, Password);
        }

        /// <summary>
        /// A base ending in a slash or backslash is used as is, otherwise a slash is added. For
        /// example, a base ending jira with rest/api/2/issue gives jira/rest/api/2/issue.
        /// </summary>
        private Uri GetRestUrl(string relativeUri)
        {
            if (!BaseUrl.EndsWith("/") && !BaseUrl.EndsWith(@"\")) BaseUrl += @"/";
            return new Uri(string.Format(@"{0}{1}", BaseUrl, relativeUri));
        }

        /// <summary>
        /// The credentials are User and Password joined by a colon, UTF-8 encoded, then Base64; for
        /// example a:b becomes YTpi.
        /// </summary>
        private string GetEncodedCredentials()
        {
            var credentials = string.Format("{0}:{1}", User, Password);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
        }

        /// <summary>
        /// Stops at the first path that is missing or too large, so no request is sent for a partly
        /// valid list. An empty list also throws.
        /// </summary>
        private static IEnumerable<FileInfo> GetFileInfoList(IEnumerable<string> filePaths, int uploadLimit)
        {
            var fileInfoList = new List<FileInfo>();
            foreach (var filePath in filePaths)
            {
                if (!File.Exists(filePath))
                    throw new ApplicationException(string.Format("File: {0} does not exist", filePath));

                var info = new FileInfo(filePath);
                // The comparison is strictly greater: with a limit of 1024, a 1024-byte file
                // passes and a 1025-byte file is refused.
                if (info.Length > uploadLimit)
                    throw new ApplicationException(string.Format("File: {0} exceeds upload limit of {1} bytes", filePath, uploadLimit));

                fileInfoList.Add(info);
            }

            if (fileInfoList.Count <= 0)
                throw new ApplicationException("No files specified for upload.");
          
            return fileInfoList;
        }

        /// <summary>
        /// Each part is the boundary line, a Content-Disposition naming the file, an octet-stream
        /// Content-Type, a blank line, the raw file bytes and a line break. A closing boundary
        /// ending in two dashes follows the last part. Every file is read fully into memory first.
        /// </summary>
        private static MemoryStream GetUploadContent(IEnumerable<FileInfo> fileInfoList, string boundary)
        {
            var stream = new MemoryStream();
            var memoryStream = new StreamWriter(stream);
            foreach (var fileInfo in fileInfoList)
            {
                var fileStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
                var readBuffer = new byte[fileStream.Length];
                fileStream.Read(readBuffer, 0, readBuffer.Length);
                fileStream.Close();

                memoryStream.WriteLine("--{0}", boundary);
                memoryStream.WriteLine("Content-Disposition: form-data; name=\"file\"; filename=\"{0}\"", fileInfo.Name);
                memoryStream.WriteLine("Content-Type: application/octet-stream");
                memoryStream.WriteLine();
                // The writer buffers its text, so it is flushed before raw bytes go straight to
                // the underlying stream. Without this, the part headers would land after the file
                // data.
                memoryStream.Flush();
                stream.Write(readBuffer, 0, readBuffer.Length);
                memoryStream.WriteLine();
            }
            memoryStream.WriteLine("--" + boundary + "--");
            memoryStream.Flush();
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
    }
}
