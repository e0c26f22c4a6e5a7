namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using System.Linq;
    using EnsureThat;
    using Evmeto.BMC.Helix.Itsm.Core;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Relation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;

    /// <summary>
    /// Class DynamicFilterDesigner.
    /// </summary>
    public class DynamicFilterDesigner : IFieldVisitor
    {
        private readonly IActivityDesigner _designer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicFilterDesigner" /> class.
        /// </summary>
        /// <param name="designer">
        /// The designer.
        /// </param>
        public DynamicFilterDesigner(IActivityDesigner designer)
        {
            // The designer is required here, while DynamicOutputDesigner accepts null.
            _designer = Ensure.Any.IsNotNull(designer, nameof(designer));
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
            // Integer, real, bitmask, decimal, currency and time-of-day fields all get numeric
            // relations only.
            AddFilter(field).WithNumericRelations();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(RealField field)
        {
            AddFilter(field).WithNumericRelations();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(CharacterField field)
        {
            // Character fields get string relations. A value picker is added only when the field
            // defines a value list, so free-text fields don't get an empty browser.
            var input = AddFilter(field)
                .WithStringRelations();

            if (field.Values.Any())
            {
                input.WithListBrowser(field.Values);
            }
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(DiaryField field)
        {
            // Diary fields get only containment and membership relations. Equality and ordering
            // don't suit appended log text.
            AddFilter(field)
                .WithRelations(Relation.CaseSensitiveComparison | Relation.Contains | Relation.DoesNotContain | Relation.IsIn | Relation.IsNotIn);
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(EnumField field)
        {
            // Enum fields allow only equality relations. The browser shows the display values from
            // the Values dictionary, not its keys.
            var input = AddFilter(field)
                .WithEqualityRelations();

            if (field.Values.Any())
            {
                input.WithListBrowser(field.Values.Values);
            }
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(TimeField field)
        {
            // Time and date fields compare as numbers but use a date-time picker for the filter
            // value.
            AddFilter(field).WithNumericRelations().WithDateTimeBrowser();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(BitmaskField field)
        {
            AddFilter(field).WithNumericRelations();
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
            AddFilter(field).WithNumericRelations();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(CurrencyField field)
        {
            AddFilter(field).WithNumericRelations();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(DateField field)
        {
            AddFilter(field).WithNumericRelations().WithDateTimeBrowser();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(TimeOfDayField field)
        {
            AddFilter(field).WithNumericRelations();
        }

        /// <summary>
        /// Visits the specified Orchestrator field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void Visit(AttachmentField field)
        {
            AddFilter(field).WithStringRelations();
        }

        /// <summary>
        /// Every filter takes its name from the same label-or-name choice as the inputs and
        /// outputs, so these must stay consistent with one another.
        /// </summary>
        private IActivityFilter AddFilter(HelixField field)
        {
            Ensure.Any.IsNotNull(field, nameof(field));

            // With UseFieldLabels the filter is named by the display label. Otherwise it uses the
            // field's database name.
            return _designer.AddFilter(UseFieldLabels ? field.Label : field.Name);
        }
    }
}
