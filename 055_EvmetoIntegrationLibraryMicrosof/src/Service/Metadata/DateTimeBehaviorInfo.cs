/*
 * Exposes the SDK date-time behavior names as strings, which AttributeInputValue compares against
 * an attribute's DateTimeBehavior to choose a conversion.
 */
using Microsoft.Xrm.Sdk.Metadata;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
	public class DateTimeBehaviorInfo
	{
		public static string DateOnly = DateTimeBehavior.DateOnly.Value;
		public static string TimeZoneIndependent = DateTimeBehavior.TimeZoneIndependent.Value;
		public static string UserLocal = DateTimeBehavior.UserLocal.Value;
	}
}
