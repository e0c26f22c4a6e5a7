/*
 * Builds a GET query string of id=value pairs joined with "&" from the inputs present in the data
 * bus. Names and values are URL-encoded.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Send
{
    public class UriQueryBuilder
    {
        private readonly IEnumerable<CustomInput> _inputs;
        private readonly IDataBus _dataBus;

        public UriQueryBuilder(IEnumerable<CustomInput> inputs, IDataBus dataBus)
        {
            _inputs = inputs;
            _dataBus = dataBus;
        }

        public string BuildQuery()
        {
            var parameterList = new List<string>();
            foreach (var input in _inputs)
            {
                string value;
                // Inputs missing from the bus are skipped. For ids a and b with values "x y" and
                // "1", the query is "a=x+y&b=1". With no values, the query is an empty string.
                if (!_dataBus.TryGetInputValue(input.Id, out value)) continue;

                parameterList.Add(input.Id.UrlEncode() + "=" + value.UrlEncode());
            }

            return string.Join("&", parameterList);
        }
    }
}
