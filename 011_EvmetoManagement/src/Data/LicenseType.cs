namespace Evmeto.Management.Data
{
    /// <summary>
    /// License type enumeration.
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// Non-Production
        /// </summary>
        Non_Production,

        /// <summary>
        /// Production
        /// </summary>
        Production,

        /// <summary>
        /// Evaluation
        /// </summary>
        Evaluation,

        /// <summary>
        /// Solution
        /// </summary>
        Solution,

        /// <summary>
        /// Secure
        /// </summary>
        Secure,

        /// <summary>
        /// Standard
        /// </summary>
        Standard
    }
}
