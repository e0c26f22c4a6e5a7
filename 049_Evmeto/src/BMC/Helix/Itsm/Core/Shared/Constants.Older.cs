namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Bounds used for field minimums and maximums.
    /// </summary>
    public static class Constants
    {
        // This is big enough to make sure mins or maxes on fields
        // fall comfortably within the upper boundary values, without
        // being silly or potentially determined by the RDBMS.
        //
        // Yay for constants!
        public const double RealFieldMax = 18450000000000000000d;
        public const double RealFieldMin = -18450000000000000000d;
        public const int IntegerFieldMax = 2147483647;
        /// <summary>
        /// One above int.MinValue, so the range is symmetric around zero.
        /// </summary>
        public const int IntegerFieldMin = -2147483647;
        /// <summary>
        /// Twenty-one integer digits and six fractional digits on each side.
        /// </summary>
        public const decimal DecimalFieldMin = -999999999999999999999.999999m;
        public const decimal DecimalFieldMax = 999999999999999999999.999999m;
    }
}
