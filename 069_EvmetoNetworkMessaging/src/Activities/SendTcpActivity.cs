/*
 * Orchestrator activity that opens a TCP connection to the configured server and port and writes
 * the outgoing text in the chosen encoding. It can then read a reply into ResponseText. A socket
 * timeout is swallowed and recorded in ConnectionTimedOut unless Fail On Timeout is set, and every
 * other error is rethrown. The finally block closes the stream and client whatever happened.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Net.Sockets;
using System;
using System.Text;

namespace Evmeto.NetworkMessaging.Activities
{
    [ActivityAttribute("Send TCP", Description = "Send TCP", ShowInputs=true, ShowFilters=false)]
    public class SendTcpActivity : RequestBase, IActivity
    {
        [ActivityConfiguration]
        [ActivityOutput]
        public SendTcpOptions Configuration { get; set; }

        [ActivityInput("Outgoing Text")]
        public string OutgoingText { get; set; }

        [ActivityInput("Fail On Timeout", Optional=true, Default="False")]
        public bool FailOnTimeout { get; set; }

        [ActivityInput("Wait For Response", Optional=true, Default="False")]
        public bool WaitForResponse { get; set; }

        [ActivityOutput("Connection Timed Out")]
        public bool ConnectionTimedOut { get; set; }

        [ActivityOutput("Response Text")]
        public string ResponseText { get; set; }

        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Text Encoding").WithListBrowser(TextEncoding.Names).WithDefaultValue("UTF-8");
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            // Treated as false when the input is absent.
            var failOnTimeout = request.Inputs.Contains("Fail On Timeout") && request.Inputs["Fail On Timeout"].AsBoolean();
            var textEncoding = request.Inputs["Text Encoding"].AsString();    

            TcpClient tcpClient = null;
            NetworkStream stream = null;
            try
            {
                tcpClient = new TcpClient(Configuration.Server, Configuration.Port);

                // Multiplied by 1000 for milliseconds, so an option value of 5 becomes 5000 and
                // the options are read as seconds.
                tcpClient.SendTimeout = Configuration.SendTimeout * 1000;
                tcpClient.ReceiveTimeout = Configuration.ReceiveTimeout * 1000;

                var bytes = GetEncodeBytes(OutgoingText, textEncoding);
                stream = tcpClient.GetStream();
                stream.Write(bytes, 0, bytes.Length);

                ReceiveResponse(request, response, stream);

                stream.Close();
                tcpClient.Close();
            }

            catch (Exception ex)
            {
                // The socket error may arrive directly or wrapped, as when a NetworkStream read
                // throws an IOException around it.
                var socketException = (ex as SocketException) ?? (ex.InnerException as SocketException);
                // Only code 10060 counts here. With failOnTimeout false the activity ends
                // normally, with ConnectionTimedOut true and no response text.
                if (socketException != null && socketException.ErrorCode == 10060)
                {
                    // connection timed out.
                    ConnectionTimedOut = true;
                    if (failOnTimeout)
                    {
                        throw;
                    }
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Closes whatever was opened when an exception left the try block early.
                if (stream != null)
                    stream.Close();
                if (tcpClient != null)
                    tcpClient.Close();
            }
        }

        /// <summary>
        /// Encodes text into bytes using the specified text encoding
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="textEncoding">Name of the encoding.</param>
        /// <returns></returns>
        private byte[] GetEncodeBytes(string text, string textEncoding)
        {
            // Any name not listed, including null, falls back to UTF-8. UTF-16BE and UTF-16LE map
            // to big- and little-endian Unicode.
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

        /// <summary>
        /// Decodes bytes into text using the specified text encoding
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="index">Index of the first byte to decode.</param>
        /// <param name="count">Number of bytes to decode.</param>
        /// <param name="textEncoding">Name of the encoding.</param>
        /// <returns></returns>
        private string DecodeBytes(byte[] bytes, int index, int count, string textEncoding)
        {
            // Mirrors GetEncodeBytes, so a reply is decoded with the encoding used to send.
            switch (textEncoding)
            {
                case "ASCII":
                    return Encoding.ASCII.GetString(bytes, index, count);
                case "UTF-16BE":
                    return Encoding.BigEndianUnicode.GetString(bytes, index, count);
                case "UTF-32":
                    return Encoding.UTF32.GetString(bytes, index, count);
                case "UTF-7":
                    return Encoding.UTF7.GetString(bytes, index, count);
                case "UTF-8":
                    return Encoding.UTF8.GetString(bytes, index, count);
                case "UTF-16LE":
                    return Encoding.Unicode.GetString(bytes, index, count);
                default:
                    return Encoding.UTF8.GetString(bytes, index, count);
            }
        }

        /// <summary>
        /// Reads only when Wait For Response is true; otherwise ResponseText stays unset.
        /// </summary>
        private void ReceiveResponse(IActivityRequest request, IActivityResponse response, NetworkStream stream)
        {
            var textEncoding = request.Inputs["Text Encoding"].AsString();
            
            if (request.Inputs.Contains("Wait For Response") && request.Inputs["Wait For Response"].AsBoolean())
            {
                StringBuilder responseData = new StringBuilder();
                // Replies are read in 256-byte chunks, always at least once, and reading continues
                // while DataAvailable reports buffered bytes.
                var responseBytes = new byte[256];

                do {
                    // Waits up to ReceiveTimeout for data; if nothing arrives, the read throws and
                    // Execute's catch can treat it as a timeout.
                    int bytesRead = stream.Read(responseBytes, 0, responseBytes.Length);
                    responseData.Append(DecodeBytes(responseBytes, 0, bytesRead, textEncoding));
                } while (stream.DataAvailable);

                ResponseText = responseData.ToString();
            }
            
        }
    }
}
