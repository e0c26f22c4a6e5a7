/*
 * Builds request headers by replacing $id placeholders in each configured header value with that
 * input's value from the data bus.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Send
{
    public class CustomHeaderFormatter
    {
        private readonly IDataBus _inputs;

        public CustomHeaderFormatter(IDataBus inputs)
        {
            _inputs = inputs;
        }

        public NameValueCollection GetHeaders(CustomSendRequest config)
        {
            var headers = new NameValueCollection();

            foreach (var header in config.Headers)
            {
                headers.Add(header.Name, Format(header, config.Inputs));
            }

            return headers;
        }

        public string Format(CustomHeader header, IEnumerable<CustomInput> inputs)
        {
            var builder = new StringBuilder(header.Value);
            foreach (var input in inputs)
            {
                // Replacement is plain text, in input order, so $Id is also replaced inside $Id2
                // when Id comes first. With Id=a, "$Id2" becomes "a2". With DataBus, an id that
                // was never read makes the indexer throw KeyNotFoundException.
                builder.Replace("$" + input.Id, _inputs[input.Id]);
            }

            return builder.ToString();
        }
    }
}
