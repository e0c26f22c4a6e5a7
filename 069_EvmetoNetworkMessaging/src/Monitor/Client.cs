/*
 * Pairs a TcpClient with the byte buffer used for its reads; the constructor rejects null for
 * either, so both properties are set from then on.
 */
using System;
using System.Net.Sockets;

namespace Evmeto.NetworkMessaging.Monitor
{
    public class Client
    {
        public Client(TcpClient tcpClient, byte[] buffer)
        {
            if (tcpClient == null)
            {
                throw new ArgumentNullException("tcpClient");
            }

            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            TcpClient = tcpClient;
            Buffer = buffer;
        }

        public TcpClient TcpClient { get; private set; }

        public byte[] Buffer { get; private set; }

        /// <summary>
        /// Calls GetStream on each access instead of caching the stream, so reading this throws
        /// once the client is closed or not connected.
        /// </summary>
        public NetworkStream NetworkStream
        {
            get
            {
                return TcpClient.GetStream();
            }
        }
    }
}
