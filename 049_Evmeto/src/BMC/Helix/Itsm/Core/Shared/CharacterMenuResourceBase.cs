using System;
using System.Collections.Generic;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Represents a base implementation for a character menu resource.
    /// </summary>
    /// <remarks>
    /// This class is thread safe so long as any derived implementations
    /// override the <see cref="GetValuesCore" /> method.
    /// </remarks>
    public abstract class CharacterMenuResourceBase : ICharacterMenuResource
    {
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterMenuResourceBase"/> class.
        /// </summary>
        /// <param name="menuName">
        /// The name of the character menu field.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="menuName"/> is <c>null</c> or empty.
        /// </exception>
        protected CharacterMenuResourceBase(string menuName)
        {
            // The menu name must be non-empty and cannot change after construction.
            Name = Ensure.String.IsNotNullOrEmpty(menuName, nameof(menuName));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the name of the menu this instance supplies values for.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the values in the menu.
        /// </summary>
        /// <returns>
        /// A collection of all key/value pairs in the menu.
        /// </returns>
        public IEnumerable<string> GetValues()
        {
            try
            {
                // Only exceptions thrown inside GetValuesCore itself are caught here. If it
                // returns a deferred sequence, errors raised while that sequence is enumerated
                // later are not caught.
                return GetValuesCore();
            }
            catch (Exception)
            {
                // Any failure is swallowed and turned into an empty menu, so callers cannot tell a
                // failed load from a menu with no values.
                return Array.Empty<string>();
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// In a derived class, gets the values in the character menu.
        /// </summary>
        /// <returns>
        /// A collection of all key/value pairs in the character menu.
        /// </returns>
        protected abstract IEnumerable<string> GetValuesCore();

        #endregion
    }
}
