namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Closure Info
    /// </summary>
    public sealed class ClosureInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClosureInfo"/> class.
        /// </summary>
        public ClosureInfo()
        {
            // RequesterComments is not initialized here and starts as null, unlike the other
            // string properties.
            ClosureCode = string.Empty;
            ClosureComments = string.Empty;
            ClosureCode = string.Empty;
        }

        /// <summary>
        /// Gets or sets the closure comments.
        /// </summary>
        /// <value>
        /// The closure comments.
        /// </value>
        public string ClosureComments { get; set; }

        /// <summary>
        /// Gets or sets the requester comments.
        /// </summary>
        /// <value>
        /// The requester comments.
        /// </value>
        public string RequesterComments { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is resolution acknowledged.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is resolution acknowledged; otherwise, <c>false</c>.
        /// </value>
        public bool IsResolutionAcknowledged { get; set; }

        /// <summary>
        /// Gets or sets the closure code.
        /// </summary>
        /// <value>
        /// The closure code.
        /// </value>
        public string ClosureCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is first call resolution.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is first call resolution; otherwise, <c>false</c>.
        /// </value>
        public bool IsFirstCallResolution { get; set; }
    }
}
