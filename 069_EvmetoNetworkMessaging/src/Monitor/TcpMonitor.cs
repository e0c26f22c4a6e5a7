/*
 * Listens for TCP connections on a configured local address and port and turns every chunk read
 * from a connection into a queued text record. Accepts and reads are asynchronous callbacks, and
 * each accepted client is tracked in a locked list. Its stream is read into a buffer sized to the
 * socket's receive buffer, and each chunk is decoded with the configured encoding. The text is
 * queued with the remote endpoint, optionally answered with fixed response text, and then the next
 * read starts. ShouldTrigger blocks in GetNextData until a record is queued and passes it to
 * TcpMonitorContent, while Stop closes the listener and disconnects every tracked client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Evmeto.NetworkMessaging.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.NetworkMessaging.Monitor
{
    public class TcpMonitor : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly List<Client> _clients;
        private readonly Queue<Data> _data = new Queue<Data>();
        private readonly TcpMonitorContent _tcpMonitorContent;

        public TcpMonitor(TcpMonitorContent context)
        {
            // IPAddress.Parse throws a FormatException when the configured local address is not
            // valid address text.
            _listener = new TcpListener(IPAddress.Parse(context.LocalAddress), context.Configuration.Port);
            _clients = new List<Client>();
            _tcpMonitorContent = context;
        }

        public void Start()
        {
            Logger.Instance.LogInfo("Starting TCP Monitor ...");
            _listener.Start();
            // Arms the first accept, and each accept callback arms the next one.
            _listener.BeginAcceptTcpClient(AcceptTcpClientCallback, null);
        }

        public void Stop()
        {
            Logger.Instance.LogInfo("Stopping TCP Request Monitor ...");
            _listener.Stop();

            lock (_clients)
            {
                foreach (var client in _clients)
                {
                    client.TcpClient.Client.Disconnect(false);
                }

                _clients.Clear();
            }
        }

        private void AcceptTcpClientCallback(IAsyncResult result)
        {
            TcpClient tcpClient;
            try
            {
                // When Stop closes the listener, the pending accept ends with
                // ObjectDisposedException, and returning here ends the accept chain.
                tcpClient = _listener.EndAcceptTcpClient(result);
            }
            catch (ObjectDisposedException)
            {
                // The listener was stopped while the accept was outstanding.
                return;
            }
            // Each client has one buffer sized to its receive buffer, and each read is decoded on
            // its own. A message split across two reads therefore arrives as two records.
            var bytes = new byte[tcpClient.ReceiveBufferSize];
            var client = new Client(tcpClient, bytes);

            lock (_clients)
            {
                _clients.Add(client);
            }

            client.NetworkStream.BeginRead(client.Buffer, 0, client.Buffer.Length, ReadCallback, client);
            // The next accept is armed only after this client's first read has started.
            _listener.BeginAcceptTcpClient(AcceptTcpClientCallback, null);
        }

        private void ReadCallback(IAsyncResult result)
        {
            // The state object is the Client that was passed to BeginRead.
            var client = result.AsyncState as Client;
            if (client == null)
                return;

            var networkStream = client.NetworkStream;
            int bytesRead;
            try
            {
                bytesRead = networkStream.EndRead(result);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // The connection was reset or closed locally; the client is dropped.
                DropClient(client);
                return;
            }

            // Zero bytes means the peer closed the connection in an orderly way.
            if (bytesRead == 0)
            {
                // The connection has been closed 
                DropClient(client);
                return;
            }

            // Only the bytes read in this call are decoded, and anything left in the buffer from
            // earlier reads is ignored.
            string readText = DecodeBytes(client.Buffer, 0, bytesRead, _tcpMonitorContent.TextEncoding);
            string endpoint = client.TcpClient.Client.RemoteEndPoint.ToString();
            EnqueueData(new Data(readText, endpoint));

            try
            {
                // The optional reply is written synchronously after every chunk, before the next
                // read is armed. A write failure drops the client, so no further read starts for
                // it.
                if (!string.IsNullOrEmpty(_tcpMonitorContent.ResponseData))
                {
                    var encodedBytes = GetEncodeBytes(_tcpMonitorContent.ResponseData, _tcpMonitorContent.TextEncoding);
                    networkStream.Write(encodedBytes, 0, encodedBytes.Length);
                }

                networkStream.BeginRead(client.Buffer, 0, client.Buffer.Length, ReadCallback, client);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // The connection was reset or closed locally while replying; the client is dropped.
                DropClient(client);
            }
        }

        private void DropClient(Client client)
        {
            lock (_clients)
            {
                _clients.Remove(client);
            }
        }

        public bool ShouldTrigger(IActivityResponse response)
        {
            Data data = GetNextData();
            return _tcpMonitorContent.PublishMonitorData(data, response);
        }

        private void EnqueueData(Data data)
        {
            lock (_data)
            {
                _data.Enqueue(data);
                // Wakes one thread waiting in GetNextData.
                System.Threading.Monitor.Pulse(_data);
            }
        }

        public Data GetNextData()
        {
            Data data = null;
            lock (_data)
            {
                if (_data.Count == 0)
                {
                    Logger.Instance.LogInfo("Waiting for data ...");
                    // Releases the lock until EnqueueData pulses, then takes the lock back and
                    // dequeues.
                    System.Threading.Monitor.Wait(_data);
                }

                Logger.Instance.LogInfo("Dequeuing data ...");

                data = _data.Dequeue();
            }

            return data;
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
                // Disposing stops the listener and disconnects the clients through Stop.
                Stop();
            }
        }

        private byte[] GetEncodeBytes(string text, string textEncoding)
        {
            // Names must match exactly, and any other value, including null, encodes as UTF-8.
            switch (textEncoding)
            {
                case "ASCII":
                    return Encoding.ASCII.GetBytes(text);
                case "UTF-16BE":
                    return Encoding.BigEndianUnicode.GetBytes(text);
                case "UTF-32":
                    return Encoding.UTF32.GetBytes(text);
                case "UTF-7":
                    return Encoding.UTF7.GetBytes(text);
                case "UTF-8":
                    return Encoding.UTF8.GetBytes(text);
                case "UTF-16LE":
                    return Encoding.Unicode.GetBytes(text);
                default:
                    return Encoding.UTF8.GetBytes(text);
            }
        }

        private string DecodeBytes(byte[] bytes, int index, int count, string textEncoding)
        {
            // When ReplaceControlCharacters is off, the replacement is empty, so invalid bytes and
            // control characters are removed instead of replaced. For example, "A\r\nB" becomes
            // "AB", or "A??B" with a replacement of "?".
            var characterReplacement = _tcpMonitorContent.ReplaceControlCharacters ? _tcpMonitorContent.CharacterReplacement : string.Empty;
            // Only the decoder fallback affects GetString here, and it substitutes
            // characterReplacement for undecodable bytes.
            var offset = new EncoderReplacementFallback();
            var replacement = new DecoderReplacementFallback(characterReplacement);

            switch (textEncoding)
            {
                case "ASCII":
                    // The pattern matches U+0000 to U+001F and U+FFFE to U+FFFF and replaces each
                    // with characterReplacement.
                    return Regex.Replace(Encoding.GetEncoding(Encoding.ASCII.CodePage, offset, replacement).GetString(bytes, index, count), @"[\x00-\x1F\uFFFE-\uFFFF]", characterReplacement);
                case "UTF-16BE":
                    return Regex.Replace(Encoding.GetEncoding(Encoding.BigEndianUnicode.CodePage, offset, replacement).GetString(bytes, index, count), @"[\x00-\x1F\uFFFE-\uFFFF]", characterReplacement);
                case "UTF-32":
                    return Regex.Replace(Encoding.GetEncoding(Encoding.UTF32.CodePage, offset, replacement).GetString(bytes, index, count), @"[\x00-\x1F\uFFFE-\uFFFF]", characterReplacement);
                case "UTF-7":
                    return Regex.Replace(Encoding.GetEncoding(Encoding.UTF7.CodePage, offset, replacement).GetString(bytes, index, count), @"[\x00-\x1F\uFFFE-\uFFFF]", characterReplacement);
                case "UTF-16LE":
                    return Regex.Replace(Encoding.GetEncoding(Encoding.Unicode.CodePage, offset, replacement).GetString(bytes, index, count), @"[\x00-\x1F\uFFFE-\uFFFF]", characterReplacement);
                // UTF-8 and any unrecognised name share this branch.
                case "UTF-8":
                default:
                    return Regex.Replace(Encoding.GetEncoding(Encoding.UTF8.CodePage, offset, replacement).GetString(bytes, index, count), @"[\x00-\x1F\uFFFE-\uFFFF]", characterReplacement);
            }
        }
    }
}
