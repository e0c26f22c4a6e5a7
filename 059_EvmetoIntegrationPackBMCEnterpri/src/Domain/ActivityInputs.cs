namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// An implementation of the activity inputs using a dictionary.
    /// </summary>
    public class ActivityInputs : IActivityInputs
    {
        /// <summary>
        /// Gets the count.
        /// </summary>
        public int Count
        {
            // This counts every input that has been set, whether or not it is a configuration
            // input.
            get
            {
                return _inputs.Count;
            }
        }

        /// <summary>
        /// Gets the input names.
        /// </summary>
        public Dictionary<string, string>.KeyCollection InputNames
        {
            get
            {
                return _inputs.Keys;
            }
        }

        /// <summary>
        /// Sets the input.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public void SetInput(string name, string value)
        {
            // Setting a name a second time replaces the earlier value and does not add a second
            // entry.
            _inputs[name] = value;
        }

        /// <summary>
        /// Gets the input.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The input with the given name.</returns>
        /// <exception cref="DomainException">Thrown if an error occurs.</exception>
        public string GetInput(string name)
        {
            try
            {
                // A missing name is reported as a DomainException that names the input, instead of
                // the bare dictionary error.
                return _inputs[name];
            }
            catch (KeyNotFoundException ex)
            {
                throw new DomainException(
                    string.Format(CultureInfo.InvariantCulture, "Error retrieving expected activity input with name {0}.  Exception: {1}", name, ex.Message), ex);
            }
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public virtual void Validate()
        {
        }

        /// <summary>
        /// Validates the required or configuration input.
        /// </summary>
        /// <param name="inputName">Name of the input.</param>
        protected void ValidateRequiredOrConfigInput(string inputName)
        {
            // An absent input raises DomainException from GetInput. A present input that is null
            // or empty raises ValidationException.
            if (string.IsNullOrEmpty(GetInput(inputName)))
            {
                throw new ValidationException(
                    string.Format(CultureInfo.InvariantCulture, "{0} must be provided.", inputName));
            }
        }

        #region Private Variables
        private readonly Dictionary<string, string> _inputs = new Dictionary<string, string>();
        #endregion
    }
}
