/*
 * Visitor that declares one design-time output per visited Helix field, choosing the output's .NET
 * data type from the field kind. Each Visit overload goes through AddOutput, which names the
 * output by label or by field name depending on UseFieldLabels, so that flag must be set before
 * visiting. Unlike the filter and parameter visitors, this one gives attachment fields an output,
 * typed AttachmentInfo.
 */
using System;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    public sealed class SmartOutputVisitor : IFieldVisitor
    {
        private readonly IDesignContext _designContext;
        public bool UseFieldLabels { get; set; }

        public SmartOutputVisitor(IDesignContext designContext)
        {
            // The assignment happens inside the check, so the field is set and then verified
            // non-null in one step.
            Ensure.Any.IsNotNull(_designContext = designContext);
        }

        private IActivityOutputBuilder AddOutput(HelixField helixField)
        {
            // Here the output name itself switches to the label, whereas the parameter and filter
            // visitors keep field.Name as the key and use the label only as display name.
            var outputName = UseFieldLabels ? helixField.Label : helixField.Name;
            return _designContext.AddOutput(outputName);
        }

        void IFieldVisitor.Visit(IntegerField field)
        {
            AddOutput(field)
            .WithDataType(typeof(int));
        }

        void IFieldVisitor.Visit(RealField field)
        {
            AddOutput(field)
            .WithDataType(typeof(double));
        }

        void IFieldVisitor.Visit(CharacterField field)
        {
            AddOutput(field)
            .WithDataType(typeof(string));
        }

        void IFieldVisitor.Visit(DiaryField field)
        {
            AddOutput(field)
             .WithDataType(typeof(DiaryEntry));
        }

        void IFieldVisitor.Visit(EnumField field)
        {
            AddOutput(field)
             .WithDataType(typeof(string));
        }

        void IFieldVisitor.Visit(TimeField field)
        {
            // Time and date fields both surface as DateTimeOffset outputs, while the parameter
            // visitor takes them as DateTime.
            AddOutput(field)
            .WithDataType(typeof(DateTimeOffset));
        }

        void IFieldVisitor.Visit(BitmaskField field)
        {
            AddOutput(field)
             .WithDataType(typeof(uint));
        }

        void IFieldVisitor.Visit(BytesField field)
        {
            AddOutput(field)
            .WithDataType(typeof(byte[]));
        }

        void IFieldVisitor.Visit(DecimalField field)
        {
            AddOutput(field)
            .WithDataType(typeof(decimal));
        }

        void IFieldVisitor.Visit(CurrencyField field)
        {
            // Currency outputs use Money, while currency parameters are typed as string.
            AddOutput(field)
            .WithDataType(typeof(Money));
        }

        void IFieldVisitor.Visit(DateField field)
        {
            AddOutput(field)
            .WithDataType(typeof(DateTimeOffset));
        }

        void IFieldVisitor.Visit(TimeOfDayField field)
        {
            AddOutput(field)
            .WithDataType(typeof(TimeSpan));
        }

        public void Visit(AttachmentField field)
        {
            AddOutput(field)
            .WithDataType(typeof(AttachmentInfo));
        }
    }
}
