using System;
using System.Net;
using System.Security;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class SecureStringExtensions
	{
		/// <summary>
		/// Returns the secret as plain managed text, which stays in memory until collected.
		/// </summary>
		public static string ToUnsecureString(this SecureString source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return new NetworkCredential(string.Empty, source).Password;
		}
	}
}
