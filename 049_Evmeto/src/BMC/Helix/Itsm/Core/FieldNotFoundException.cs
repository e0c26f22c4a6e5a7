using System;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents an exception that occurs when accessing a field that does not exist
    /// on a form.
    /// </summary>
    public sealed class FieldNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldNotFoundException"/> class using the
        /// specified field name.
        /// </summary>
        /// <param name="fieldName">
        /// The name of the field that was not found.
        /// </param>
        public FieldNotFoundException(string fieldName)
            : base($"The form does not contain a field with the name '{fieldName}'.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldNotFoundException"/> class using the
        /// specified field identifier.
        /// </summary>
        /// <param name="fieldId">
        /// The identifier of the field that was not found.
        /// </param>
        public FieldNotFoundException(int fieldId)
            : base($"The form does not contain a field with the ID '{fieldId}'.")
        {
        }
    }
}
