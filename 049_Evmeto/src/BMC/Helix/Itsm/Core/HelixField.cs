using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents the base class for Remedy form fields. Concrete instances include
    /// <see cref="AttachmentField" />, <see cref="BitmaskField" />, <see cref="BytesField" />,
    /// <see cref="CharacterField" />, <see cref="CurrencyField" />, <see cref="DateField" />,
    /// <see cref="DecimalField" />, <see cref="DiaryField" />, <see cref="EnumField" />,
    /// <see cref="IntegerField" />, <see cref="RealField" />, <see cref="TimeField" />
    /// and <see cref="TimeOfDayField" />.
    /// </summary>
    public abstract class HelixField
    {
        #region Data

        private string _label = string.Empty;

        #endregion
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="HelixField" /> class using the
        /// specified field id and name.
        /// </summary>
        /// <param name="id">
        /// The field ID.
        /// </param>
        /// <param name="name">
        /// The field name.
        /// </param>
        protected HelixField(int id, string name)
        {
            // An id of 0 is rejected as the default value, and the name must be non-empty. Both
            // are fixed after construction.
            Id = Ensure.Any.IsNotDefault(id, nameof(id));
            Name = Ensure.String.IsNotNullOrEmpty(name, nameof(name));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/sets the default value of this field.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Gets/sets the field type, indicating whether this field is required,
        /// optional, display only or system control.
        /// </summary>
        /// <value>
        /// The type of the field.
        /// </value>
        public FieldType FieldType { get; set; }

        /// <summary>
        /// Gets/sets the field's help text.
        /// </summary>
        /// <value>
        /// The help.
        /// </value>
        public string HelpText { get; set; }

        /// <summary>
        /// The field's numeric ID on the form.
        /// </summary>
        /// <value>
        /// The field's numeric ID on the form.
        /// </value>
        public int Id { get; }

        /// <summary>
        /// Gets/sets a value indicating whether the field is only shown when
        /// creating a new record.
        /// </summary>
        public bool IsProtectedAtCreate { get; set; }

        /// <summary>
        /// Gets/sets the field label.
        /// </summary>
        /// <value>
        /// The field label.
        /// </value>
        public string Label
        {
            // A null or empty label falls back to Name, so Label never returns empty when a name
            // exists; setting "" restores that fallback.
            get => string.IsNullOrEmpty(_label) ? Name : _label;
            set => _label = value;
        }

        /// <summary>
        /// Gets the field name.
        /// </summary>
        /// <value>
        /// The name of the field.
        /// </value>
        public string Name { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a default display value for the field. For enumerated fields, this will return
        /// the value as it is displayed on the menu and not the menu's integer value.
        /// </summary>
        /// <returns>
        /// A display value.
        /// </returns>
        public virtual string GetDefaultDisplayValue()
        {
            // A null default becomes an empty string, and any other object is shown through its
            // own ToString.
            var value = DefaultValue?.ToString() ?? string.Empty;

            // Values that IsRemedyKeyword flags are shown as empty rather than as their literal
            // text.
            return string.IsNullOrEmpty(value) || value.IsRemedyKeyword() ? string.Empty : value;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Name always holds a non-empty value, so ToString never returns null or empty.
            return Name;
        }

        /// <summary>
        /// Executes the operation using the provided <see cref="IFieldVisitor" />.
        /// </summary>
        /// <param name="visitor">
        /// The visitor, must not be <c>null</c>.
        /// </param>
        public abstract void Accept(IFieldVisitor visitor);
       
        /// <summary>
        /// Executes the operation using the provided <see cref="IFieldVisitor" />.
        /// </summary>
        /// <param name="visitor">
        /// The visitor, must not be <c>null</c>.
        /// </param>
        /// <returns>
        /// A value.
        /// </returns>
        public abstract TResult Accept<TResult>(IFieldVisitor<TResult> visitor);

        #endregion
    }
}
