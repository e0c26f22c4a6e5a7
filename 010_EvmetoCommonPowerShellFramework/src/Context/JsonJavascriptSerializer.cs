/*
 * Serializes values to JSON with the framework's JavaScriptSerializer, returning an empty string
 * for null instead of calling it.
 */
using System.Web.Script.Serialization;

namespace Evmeto.Common.PowerShellFramework.Context
{
    public class JsonJavascriptSerializer : ISerializer
    {
        public string Serialize(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return _jsonSerializer.Serialize(value);
        }

        private readonly JavaScriptSerializer _jsonSerializer = new JavaScriptSerializer();
    }
}
