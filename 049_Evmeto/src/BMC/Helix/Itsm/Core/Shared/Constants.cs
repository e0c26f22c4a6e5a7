/*
 * Numeric bounds for real, integer and decimal field values; the integer minimum is -int.MaxValue,
 * one above int.MinValue, so the integer range is symmetric.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public static class Constants
    {
        public const double RealFieldMax = 1.845E+19;

        public const double RealFieldMin = -1.845E+19;

        public const int IntegerFieldMax = int.MaxValue;

        public const int IntegerFieldMin = -int.MaxValue;

        public const decimal DecimalFieldMax = 99999999999999999999.999999m;

        public const decimal DecimalFieldMin = -99999999999999999999.999999m;
    }
}
