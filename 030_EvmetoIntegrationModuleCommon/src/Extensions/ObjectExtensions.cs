namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class ObjectExtensions
	{
		/// <summary>
		/// This works on a null receiver, since extension calls are static; null gives false.
		/// </summary>
		public static bool IsNotNull(this object source)
		{
			return source != null;
		}
	}
}
