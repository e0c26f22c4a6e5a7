/*
 * Type names held in FieldInfo.Type; Filter and Query compare against them to choose value quoting
 * and column formatting.
 */
namespace Evmeto.IntegrationLibrary.SolarWinds.Data
{
	public static class FieldType
	{
		public const string String = "string";
		public const string Long = "long";
		public const string Int = "int";
		public const string Bool = "bool";
		public const string DateTime = "DateTime";
		public const string Guid = "GUID";
		public const string Double = "double";
	}
}
