using System;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class TypeExtensions
	{
		public static bool IsNullable(this Type source)
		{
			return Nullable.GetUnderlyingType(source) != null;
		}

		/// <summary>
		/// True for the integral and floating-point types and decimal, and so for enums, which have an
		/// integral type code; a Nullable type is not numeric itself, so callers unwrap it first.
		/// </summary>
		public static bool IsNumeric(this Type source)
		{
			switch (Type.GetTypeCode(source))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}
	}
}
