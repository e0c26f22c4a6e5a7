/*
 * Test double of CiscoPiService: SendRequest is overridden to return the text of the file at
 * TestFilePath, so each batch parses that saved response instead of calling the server.
 */
using Evmeto.Common.Integration.Activity.Log;
using System.Net;

namespace Evmeto.IntegrationPack.Cisco.Pi.Service
{
    public class CiscoPiService_AccessPointDetailsTest : CiscoPiService
    {
        public CiscoPiService_AccessPointDetailsTest(CiscoPiServiceConfig config, IActivityLogger logger) : base(config, logger)
        {
        }

        public string TestFilePath { get; set; }

        protected override string SendRequest(WebRequest request)
        {
            return System.IO.File.ReadAllText(TestFilePath);
        }
    }
}
