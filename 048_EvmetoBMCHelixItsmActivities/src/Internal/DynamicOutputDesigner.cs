namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using Evmeto.BMC.Helix.Itsm.Core;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    /// <summary>
    /// Class DynamicOutputDesigner.
    /// </summary>
    public sealed class DynamicOutputDesigner : IFieldVisitor
    {
        private readonly IActivityDesigner _designer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicOutputDesigner"/> class.
        /// </summary>
        /// <param name="designer">The designer.</param>
        public DynamicOutputDesigner(IActivityDesigner designer)
        {
            // The designer isn't checked, so a null designer fails only when the first output is
            // added.
            _designer = designer;
        }

        /// <summary>
        /// Gets or sets a value indicating whether field labels will be used for the input names.
        /// </summary>
        public bool UseFieldLabels { get; set; }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(IntegerField field)
        {
            // Each output type decides how Orchestrator presents the published value. It must
            // match the runtime value from OutputMapper.
            AddOutput(field).AsNumber();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(RealField field)
        {
            AddOutput(field).AsNumber();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(CharacterField field)
        {
            AddOutput(field).AsString();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(DiaryField field)
        {
            AddOutput(field).AsString();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(EnumField field)
        {
            AddOutput(field).AsString();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(TimeField field)
        {
            AddOutput(field).AsDateTime();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(BitmaskField field)
        {
            AddOutput(field).AsNumber();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(BytesField field)
        {
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(DecimalField field)
        {
            AddOutput(field).AsNumber();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(CurrencyField field)
        {
            // Currency is published as a string here, although DynamicFilterDesigner filters it as
            // a number.
            AddOutput(field).AsString();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(DateField field)
        {
            AddOutput(field).AsDateTime();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(TimeOfDayField field)
        {
            // Time-of-day is a string output, not a date-time, since it carries no date part.
            AddOutput(field).AsString();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(AttachmentField field)
        {
            // Attachments are outputs, but PropertyDesigner offers them as no input, so they can
            // only be read.
            AddOutput(field).AsString();
        }

        private IActivityOutput AddOutput(HelixField field)
        {
            // Unlike DynamicFilterDesigner, a null field isn't guarded here.
            return _designer.AddOutput(UseFieldLabels ? field.Label : field.Name);
        }
    }
}
