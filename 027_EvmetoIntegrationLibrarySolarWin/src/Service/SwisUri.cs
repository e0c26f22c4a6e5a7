/*
 * Static helpers for SWIS URI strings: reading a trailing numeric id and testing whether a URI
 * names a node or a poller.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
	public class SwisUri
	{
		public static long? GetId(string uri)
		{
			if (uri.IsNullOrEmpty())
			{
				return null;
			}

			if (!uri.Contains("="))
			{
				return null;
			}

			// Takes the text after the last '=': ".../NodeID=42" gives 42, while an empty or
			// non-numeric tail gives null.
			string last = uri.Split('=').LastOrDefault();

			if (last.IsNullOrEmpty())
			{
				return null;
			}

			if (!long.TryParse(last, out long id))
			{
				return null;
			}

			return id;
		}

		public static bool IsNodeUri(string nodeUri)
		{
			// Matching ignores case, and any text may follow NodeID=, so the id is not checked to
			// be numeric.
			return Regex.IsMatch(nodeUri, @"^swis://(.*)/Orion/Orion.Nodes/NodeID=(.*)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		}

		public static bool IsPollerUri(string pollerUri)
		{
			return Regex.IsMatch(pollerUri, @"^swis://(.*)/Orion/Orion.Pollers/PollerID=(.*)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		}
	}
}
