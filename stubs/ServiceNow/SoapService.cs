// The SOAP direct web services of the ServiceNow stand-in ({table}.do?WSDL and ?SOAP), for pack 036.
using System.Net;

namespace ServiceNow.Stub
{
    public partial class ServiceNowServer
    {
        private void Soap(HttpListenerRequest request, HttpListenerResponse response, string table, byte[] body, string user)
        {
            Error(response, 404, "No SOAP service", table);
        }
    }
}
