/*
 * Runs an HttpListener on the configured URI and turns each incoming request into a
 * MonitorResponse held in a queue. ProcessRequests runs on a listener thread: it re-arms the
 * asynchronous accept, enqueues the captured request and writes the fixed configured reply. On the
 * consumer side, ShouldTrigger blocks in GetNextMessage until a request is queued, then hands it
 * to MonitorContext to build, filter and publish. The listener object is the lock for start, stop,
 * callback and dispose, while the queue is a separate lock used with Monitor.Wait and Pulse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.NetworkMessaging.Monitor
{
    public class HttpRequestMonitor : IDisposable
    {
        private readonly MonitorContext _context;
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// A producer-consumer queue: the listener callback adds to it and GetNextMessage takes
        /// from it. All access is under a lock on the queue itself.
        /// </summary>
        private readonly Queue<MonitorResponse> _messages = new Queue<MonitorResponse>();

        public HttpRequestMonitor(MonitorContext context)
        {
            _context = context;
        }

        public void Start()
        {
            Logger.Instance.LogInfo("Starting Http Request Monitor ...");

            // Requested TLS protocols are added to the process-wide ServicePointManager setting
            // before listening begins.
            AddSecurityProtocols();

            lock (_listener)
            {
                // While the listener is already listening, a repeated Start changes nothing.
                if (!_listener.IsListening)
                {
                    // HttpListener requires each prefix to end in "/", so CleanHost appends one
                    // when it is missing.
                    _listener.Prefixes.Add(CleanHost(_context.ServerUri));
                    _listener.AuthenticationSchemes = _context.AuthenticationScheme;
                    _listener.Realm = _context.Realm;
                    // Failures while writing the reply to a client that has gone away do not
                    // throw.
                    _listener.IgnoreWriteExceptions = true;
                    _listener.Start();
                    _listener.BeginGetContext(ProcessRequests, _listener);
                }
            }
        }

        public void Stop()
        {
            Logger.Instance.LogInfo("Stopping Http Request Monitor ...");

            lock (_listener)
            {
                _listener.Stop();
            }
        }

        private void ProcessRequests(IAsyncResult result)
        {
            // Stop takes this same lock, so after it runs IsListening is false and a late callback
            // does nothing.
            lock (_listener)
            {
                // Process requests only if server is listening
                if (_listener.IsListening)
                {
                    // Call EndGetContext to complete the asynchronous operation
                    var context = _listener.EndGetContext(result);
                    // The next accept is armed before this request is handled. Its callback still
                    // blocks on the lock until this one finishes, so requests are handled one at a
                    // time.
                    _listener.BeginGetContext(ProcessRequests, null);
                    try
                    {
                        // The request, including its body, is captured before the reply is
                        // written. If either step throws, the connection is aborted and nothing is
                        // queued after the failure.
                        EnqueueRequest(context.Request);
                        SendResponse(context.Response);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogInfo("Request could not be processed: " + ex.Message);
                        context.Response.Abort();
                    }
                }
            }
        }

        //  Add a / to the end of the URI if necessary
        private static string CleanHost(string value)
        {
            return !value.EndsWith("/") ? value + "/" : value;
        }

        public IEnumerable<MonitorResponse> DequeueRequests()
        {
            lock (_messages)
            {
                // Returns a snapshot copy of the queued requests and leaves the queue unchanged.
                MonitorResponse[] requests = new MonitorResponse[_messages.Count];
                _messages.CopyTo(requests, 0);
                return requests;
            }
        }

        private void AddSecurityProtocols()
        {
            // Takes a comma-separated list such as "Tls12, Tls11", trims each name and ORs every
            // name that matches an enum member, ignoring case. Unmatched names are ignored, and a
            // null setting leaves the process setting alone.
            var securityProtocols = _context.SecurityProtocols?.Split(',').Select(x => x.Trim()).ToArray();

            if(securityProtocols == null || securityProtocols.Length == 0)
            {
                return;
            }

            foreach (var protocol in securityProtocols)
            {
                if(Enum.TryParse(protocol, true, out SecurityProtocolType securityProtocolType))
                {
                    ServicePointManager.SecurityProtocol |= securityProtocolType;
                }
            }
        }

        private void EnqueueRequest(HttpListenerRequest request)
        {
            lock (_messages)
            {
                _messages.Enqueue(new MonitorResponse(request));
                // Wakes one thread waiting in GetNextMessage.
                System.Threading.Monitor.Pulse(_messages);
            }
        }

        private void SendResponse(HttpListenerResponse response)
        {
            var encoding = new UTF8Encoding();

            // Every request gets the same configured body, encoded as UTF-8. ContentLength64 is
            // set to the byte count before writing, and disposing the output stream completes the
            // response.
            byte[] bufferEncoding = encoding.GetBytes(_context.Response.Content);
            response.ContentType = _context.Response.ContentType;
            response.ContentLength64 = bufferEncoding.Length;

            using (Stream stream = response.OutputStream)
            {
                // Respond to the request
                stream.Write(bufferEncoding, 0, bufferEncoding.Length);
            }
        }

        public MonitorResponse GetNextMessage()
        {
            Logger.Instance.LogInfo("GetNextMessage ...");

            MonitorResponse request = null;
            lock (_messages)
            {
                // Waits only when the queue is empty. Wait releases the lock and takes it back
                // after a Pulse from EnqueueRequest.
                if (_messages.Count == 0)
                {
                    Logger.Instance.LogInfo("Waiting for request ...");
                    System.Threading.Monitor.Wait(_messages);
                }

                Logger.Instance.LogInfo("Dequeuing message ...");
                request = _messages.Dequeue();
            }

            return request;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (_listener)
                {
                    if (_listener.IsListening)
                    {
                        // Closing happens only while listening, so after Stop has run, Dispose
                        // leaves the listener as it is.
                        _listener.Close();
                    }
                }
            }
        }

        /// <summary>
        /// This is the key method here
        /// This is what will actually do the filtering and publishing
        /// </summary>
        /// <param name="filters">Orchestrator filters</param>
        /// <param name="response">Orchestrator response</param>
        public bool ShouldTrigger(IFilterCollection filters, IActivityResponse response)
        {
            Logger.Instance.LogInfo("GetNextMessage ...");
            MonitorResponse monitorResponse = GetNextMessage();
            // Blocks until a request is available, then returns true only if MonitorContext built,
            // filtered and published it.
            return _context.PublishMonitorResponse(monitorResponse, filters, response);
        }
    }
}
