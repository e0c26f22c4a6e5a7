/*
 * Visitor that declares one dynamic design-time parameter per visited Helix field, typed by field
 * kind, so a form's fields become activity inputs. Every overload goes through AddParameter, which
 * sets display name, description, mandatory flag and a cleaned default. UseFieldLabels and
 * MakeMandatoryFieldsRequired are read there, so they must be set before visiting. Attachment
 * fields add nothing.
 */
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    public sealed class SmartParameterVisitor : IFieldVisitor
    {
        private readonly IDesignContext _designContext;
        public bool MakeMandatoryFieldsRequired { get; set; }
        public bool UseFieldLabels { get; set; }

        public SmartParameterVisitor(IDesignContext designContext)
        {
            _designContext = Ensure.Any.IsNotNull(designContext, nameof(designContext));
        }

        void IFieldVisitor.Visit(IntegerField field)
        {
            AddParameter(field)
            .WithDataType(typeof(int));
        }

        void IFieldVisitor.Visit(RealField field)
        {
            AddParameter(field)
            .WithDataType(typeof(double));
        }

        void IFieldVisitor.Visit(CharacterField field)
        {
            AddParameter(field)
            .WithDataType(typeof(string))
            .WithOptions(field.Values);
        }

        void IFieldVisitor.Visit(DiaryField field)
        {
            // Diary parameters take plain strings, though diary outputs are typed DiaryEntry.
            AddParameter(field)
            .WithDataType(typeof(string));
        }

        void IFieldVisitor.Visit(EnumField field)
        {
            var parameter =  AddParameter(field)
                .WithDataType(typeof(string))
                .WithOptions(field.Values.Values);

            // BMC fields may define a field as an enum but set its default value to the integer number rather than its text name.
            // We attempt to translate the integer/label to the corresponding option.

            var defaultValueString = field.DefaultValue?.ToString();

            // Example: with Values {0: "Low", 1: "High"} and default "1", the default becomes
            // "High"; a default of "High" or "7" fails one of the two tests and keeps the default
            // AddParameter set.
            if (int.TryParse(defaultValueString, out int key) && field.Values.TryGetValue(key, out var value))
            {
                parameter.WithDefaultValue(value);
            }            
        }

        /// <summary>
        /// Time and date fields are both taken as DateTime.
        /// </summary>
        void IFieldVisitor.Visit(TimeField field)
        {
            AddParameter(field)
            .WithDataType(typeof(DateTime));
        }

        void IFieldVisitor.Visit(BitmaskField field)
        {
            AddParameter(field)
            .WithDataType(typeof(uint));
        }

        void IFieldVisitor.Visit(BytesField field)
        {
            AddParameter(field)
            .WithDataType(typeof(byte[]));
        }

        void IFieldVisitor.Visit(DecimalField field)
        {
            AddParameter(field)
            .WithDataType(typeof(decimal));
        }

        void IFieldVisitor.Visit(CurrencyField field)
        {
            // Currency values are taken as strings here rather than the Money type used for
            // outputs.
            AddParameter(field)
            .WithDataType(typeof(string));
        }

        void IFieldVisitor.Visit(DateField field)
        {
            AddParameter(field)
            .WithDataType(typeof(DateTime));
        }

        void IFieldVisitor.Visit(TimeOfDayField field)
        {
            AddParameter(field)
            .WithDataType(typeof(TimeSpan));
        }

        public void Visit(AttachmentField field)
        {
            // Do nothing - attachment fields are not supported
        }

        /// <summary>
        /// Every parameter is marked dynamic and receives the field's help text as its description.
        /// </summary>
        private IActivityParameterBuilder AddParameter(HelixField field)
        {
            // A parameter is mandatory only when the switch is on, the field is Required, and it
            // has no default. Any default, even one cleaned to an empty string, leaves it
            // optional.
            return _designContext.AddParameter(field.Name)
              .WithDisplayName(UseFieldLabels ? field.Label : field.Name)
              .IsMandatory(MakeMandatoryFieldsRequired && field.FieldType == FieldType.Required && field.DefaultValue == null)
              .WithDescription(field.HelpText)
              .WithDefaultValue(CleanDefaultValue(field.DefaultValue))
              .IsDynamic(true);
        }

        /// <summary>
        /// Only strings recognised by IsRemedyKeyword are replaced with an empty string; every
        /// other value, null and non-strings included, passes through unchanged.
        /// </summary>
        private static object CleanDefaultValue(object value)
        {
            if (value is string s && s.IsNotNull() && s.IsRemedyKeyword())
            {
                return string.Empty;
            }

            return value;
        }
    }
}
