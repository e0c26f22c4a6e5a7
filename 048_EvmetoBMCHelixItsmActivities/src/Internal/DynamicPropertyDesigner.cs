namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using System.Linq;
    using EnsureThat;
    using Evmeto.BMC.Helix.Itsm.Core;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    /// <summary>
    /// Provides helper methods for adding input properties to an Orchestrator task.
    /// </summary>
    public class DynamicPropertyDesigner : IFieldVisitor
    {
        private readonly IActivityDesigner _designer;
        /// <summary>
        /// These are the values currently set on the activity. They let a redraw keep what the user
        /// entered.
        /// </summary>
        private readonly IInputCollection _inputs;

        /// <summary>
        /// Gets or sets a value indicating whether [assert required].
        /// </summary>
        public bool AssertRequired { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether field labels will be used for the input names.
        /// </summary>
        public bool UseFieldLabels { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicPropertyDesigner" /> class.
        /// </summary>
        public DynamicPropertyDesigner(IActivityDesigner designer, IInputCollection inputs)
        {
            _designer = Ensure.Any.IsNotNull(designer, nameof(designer));
            _inputs = Ensure.Any.IsNotNull(inputs, nameof(inputs));
        }

        /// <summary>
        /// Visits the specified integer field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(IntegerField field)
        {
            AddInput(field);
        }

        /// <summary>
        /// Visits the specified real field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(RealField field)
        {
            AddInput(field);
        }

        /// <summary>
        /// Visits the specified character field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(CharacterField field)
        {
            var input = AddInput(field);

            if (field.Values.Any())
            {
                input.WithListBrowser(field.Values);
            }
        }

        /// <summary>
        /// Visits the specified diary field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(DiaryField field)
        {
            AddInput(field);
        }

        /// <summary>
        /// Visits the specified enum field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(EnumField field)
        {
            // Enum inputs always get a list browser, even with no values, unlike CharacterField.
            AddInput(field)
                .WithListBrowser(field.Values.Values);
        }

        /// <summary>
        /// Visits the specified time field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(TimeField field)
        {
            AddInput(field).WithDateTimeBrowser();
        }

        /// <summary>
        /// Visits the specified bitmask field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(BitmaskField field)
        {
            AddInput(field);
        }

        /// <summary>
        /// Visits the specified binary field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(BytesField field)
        {
        }

        /// <summary>
        /// Visits the specified decimal field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(DecimalField field)
        {
            AddInput(field);
        }

        /// <summary>
        /// Visits the specified currency field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(CurrencyField field)
        {
            AddInput(field);
        }

        /// <summary>
        /// Visits the specified date field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(DateField field)
        {
            AddInput(field).WithDateTimeBrowser();
        }

        /// <summary>
        /// Visits the specified time of day field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(TimeOfDayField field)
        {
            AddInput(field);
        }

        /// <summary>
        /// Visits the specified attachment field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(AttachmentField field)
        {
            // Don't add attachments as a module input
        }

        private IActivityInput AddInput(HelixField field)
        {
            Ensure.Any.IsNotNull(field, nameof(field));
            // A field is marked required only when AssertRequired is on, it is a required field, and
            // the server gives it no default value.
            var isRequired = AssertRequired && field.FieldType == FieldType.Required && field.DefaultValue == null;

            // The inputs are named by label or name. The current value below is looked up
            // by the same name as the input.
            var input = _designer.AddInput(UseFieldLabels ? field.Label : field.Name).Required(isRequired);

            // The value the user already entered wins over the form's default display value. When
            // both are null, a null default is passed on.
            var defaultValue = field.GetDefaultDisplayValue();
            var currentValue = _inputs.GetValueOrDefault<string>(UseFieldLabels ? field.Label : field.Name);
            input.WithDefaultValue(currentValue ?? defaultValue);

            return input;
        }
    }
}
