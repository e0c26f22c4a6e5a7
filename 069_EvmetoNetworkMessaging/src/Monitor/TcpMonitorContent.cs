/*
 * Holds the settings a TCP monitor runs with: local address, options, response data, text encoding
 * and control-character replacement. It also publishes received Data through an activity response.
 */
using Evmeto.NetworkMessaging.Activities;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.NetworkMessaging.Monitor
{
    public class TcpMonitorContent
    {
        public TcpMonitorContent(string localAddress, MonitorTcpOptions configuration, string responseData, string textEncoding, bool replaceControlCharacters, string characterReplacement)
        {
            Configuration = configuration;
            
            ResponseData = responseData;

            TextEncoding = textEncoding;

            LocalAddress = localAddress;

            ReplaceControlCharacters = replaceControlCharacters;

            CharacterReplacement = characterReplacement;
        }

        public MonitorTcpOptions Configuration { get; private set; }

        public string LocalAddress { get; set; }
        
        public string ResponseData { get; set; }

        public string TextEncoding { get; set; }

        public bool ReplaceControlCharacters { get; set; }

        public string CharacterReplacement { get; set; }

        /// <summary>
        /// Publishes only non-null data and returns true when it did; for null it returns false
        /// without touching the response.
        /// </summary>
        public bool PublishMonitorData(Data data, IActivityResponse response)
        {
            if (data != null)
            {
                response.Publish(data);
                return true;
            }
            return false;
        }
    }
}
