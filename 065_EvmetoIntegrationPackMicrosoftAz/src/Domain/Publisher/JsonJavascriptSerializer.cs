/*
 * JSON serializer for published values, built on `JavaScriptSerializer`. A null value gives an
 * empty string rather than JSON text.
 */
using ISerializer = Evmeto.Common.PowerShellFramework.Context.ISerializer;
using System.Web.Script.Serialization;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher
{
    public class JsonJavascriptSerializer : ISerializer
    {
        /// <summary>
        /// One serializer instance is shared by all calls on this object.
        /// </summary>
        private readonly JavaScriptSerializer _jsonSerializer = new JavaScriptSerializer();

        public string Serialize(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return _jsonSerializer.Serialize(value);
        }
    }
}
