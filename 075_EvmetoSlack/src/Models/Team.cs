namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents a team [workspace].
    /// </summary>
    internal sealed class Team
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Team"/> class.
        /// </summary>
        /// <param name="teamId">The ID of the team.</param>
        /// <param name="name">The name of the team.</param>
        public Team(string teamId, string name)
        {
            // No validation here, so either value may be null or empty.
            TeamId = teamId;
            Name = name;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Gets the unique ID of the team.
        /// </summary>
        public string TeamId { get; set; }

        /// <summary>
        ///     Gets the name of the team.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets the domain of the team.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        ///     Gets the source email domain of the team.
        /// </summary>
        public string EmailDomain { get; set; }

        /// <summary>
        ///     Gets the team icon with a 34-pixel resolution.
        /// </summary>
        public string Icon34 { get; set; }

        /// <summary>
        ///     Gets the team icon with a 44-pixel resolution.
        /// </summary>
        public string Icon44 { get; set; }

        /// <summary>
        ///     Gets the team icon with a 68-pixel resolution.
        /// </summary>
        public string Icon68 { get; set; }

        /// <summary>
        ///     Gets the team icon with an 88-pixel resolution.
        /// </summary>
        public string Icon88 { get; set; }

        /// <summary>
        ///     Gets the team icon with a 102-pixel resolution.
        /// </summary>
        public string Icon102 { get; set; }

        /// <summary>
        ///     Gets the team icon with a 132-pixel resolution.
        /// </summary>
        public string Icon132 { get; set; }

        /// <summary>
        ///     Gets the <see cref="EnterpriseId"/> the team belongs to.
        /// </summary>
        public string EnterpriseId { get; set; }

        /// <summary>
        ///     Gets the <see cref="EnterpriseName"/> the team belongs to.
        /// </summary>
        public string EnterpriseName { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        ///     Returns a string that represents the team.
        /// </summary>
        /// <returns>The team name followed by its ID.</returns>
        public override string ToString()
        {
            // With Name "Ops" and TeamId "T1" this gives "Ops (T1)". A null Name leaves an empty
            // string before the parentheses.
            return $"{Name} ({TeamId})";
        }

        #endregion Methods
    }
}
