using System;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    /// <summary>
    /// Registers a workflow-designer filter for each visited form field, choosing the data type and
    /// allowed operators by field kind. Attachment fields get no filter.
    /// </summary>
    public sealed class SmartFilterVisitor : IFieldVisitor
    {
        private readonly IDesignContext _designContext;

        public SmartFilterVisitor(IDesignContext designContext)
        {
            _designContext = designContext;
        }

        public bool UseFieldLabels { get; set; }

        void IFieldVisitor.Visit(IntegerField field)
        {
            // Integer, real, decimal, currency, date, time and time-of-day fields all use
            // the Numeric operators, so they share one operator set.
            AddFilter(field)
            .WithDataType(typeof(int))
            .WithOperators(FilterOperator.Numeric);
        }

        void IFieldVisitor.Visit(RealField field)
        {
            AddFilter(field)
            .WithDataType(typeof(double))
            .WithOperators(FilterOperator.Numeric);
        }

        void IFieldVisitor.Visit(CharacterField field)
        {
            // Character fields are the only kind that also allow the text (LIKE) operators
            // beside the comparisons, and their Values become the option list.
            AddFilter(field)
            .WithDataType(typeof(string))
            .WithOptions(field.Values)
            .WithOperators(FilterOperator.Numeric | FilterOperator.Contains | FilterOperator.DoesNotContain
                | FilterOperator.StartsWith | FilterOperator.EndsWith | FilterOperator.Like | FilterOperator.NotLike);
        }

        void IFieldVisitor.Visit(DiaryField field)
        {
            // Diary fields allow only the text (LIKE) operators; no comparison or null test is
            // offered.
            AddFilter(field)
            .WithDataType(typeof(DiaryEntry))
            .WithOperators(FilterOperator.Contains | FilterOperator.DoesNotContain | FilterOperator.StartsWith
                | FilterOperator.EndsWith | FilterOperator.Like | FilterOperator.NotLike);
        }

        void IFieldVisitor.Visit(EnumField field)
        {
            // Enum filters offer the option labels (the dictionary values), not the integer keys,
            // and only the equality operators, which are all a $NULL$ test takes.
            AddFilter(field)
            .WithDataType(typeof(string))
            .WithOperators(FilterOperator.Default)
            .WithOptions(field.Values.Values);
        }

        void IFieldVisitor.Visit(TimeField field)
        {
            AddFilter(field)
            .WithDataType(typeof(DateTime))
            .WithOperators(FilterOperator.Numeric);
        }

        void IFieldVisitor.Visit(BitmaskField field)
        {
            AddFilter(field)
            .WithDataType(typeof(uint))
            .WithOperators(FilterOperator.Default);
        }

        void IFieldVisitor.Visit(BytesField field)
        {
            AddFilter(field)
            .WithDataType(typeof(byte[]))
            .WithOperators(FilterOperator.Default);
        }

        void IFieldVisitor.Visit(DecimalField field)
        {
            AddFilter(field)
            .WithDataType(typeof(decimal))
            .WithOperators(FilterOperator.Numeric);
        }

        void IFieldVisitor.Visit(CurrencyField field)
        {
            AddFilter(field)
            .WithDataType(typeof(Money))
            .WithOperators(FilterOperator.Numeric);
        }

        void IFieldVisitor.Visit(DateField field)
        {
            AddFilter(field)
            .WithDataType(typeof(DateTime))
            .WithOperators(FilterOperator.Numeric);
        }

        void IFieldVisitor.Visit(TimeOfDayField field)
        {
            AddFilter(field)
            .WithDataType(typeof(TimeSpan))
            .WithOperators(FilterOperator.Numeric);
        }

        public void Visit(AttachmentField field)
        {
            // Do nothing - attachment fields are not supported.
        }

        /// <summary>
        /// The filter is always keyed by field.Name. Only the display name switches to the label,
        /// so the filter key stays the same when UseFieldLabels changes.
        /// </summary>
        private IActivityFilterBuilder AddFilter(HelixField field)
        {
            return _designContext
                .AddFilter(field.Name)
                .WithDisplayName(UseFieldLabels ? field.Label : field.Name);                
        }
    }
}
