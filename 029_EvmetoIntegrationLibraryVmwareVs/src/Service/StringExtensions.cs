/*
 * String helper that is true for null or empty strings.
 */
using System.Diagnostics.CodeAnalysis;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
	[ExcludeFromCodeCoverage]
	internal static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string source)
		{
			return source == null || string.IsNullOrEmpty(source);
		}
	}
}
