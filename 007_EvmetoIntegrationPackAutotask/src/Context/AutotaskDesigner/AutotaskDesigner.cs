/*
 * Shared base for the activity designers, plus extension methods that turn Autotask field metadata
 * into Orchestrator input, output and filter definitions. A designer subclass receives the design
 * context and the entity, and Design calls its three hooks in a fixed order: inputs, then outputs,
 * then filters. The extension classes map a field's DataType text to a designer type, handle
 * picklists separately, and throw for any type they do not list. Input typing goes through the
 * AsSafe wrappers, which swallow the exception thrown when an input is typed a second time.
 */
using System.Collections.Generic;
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationPack.Autotask.Domain;

namespace Evmeto.IntegrationPack.Autotask.Context.AutotaskDesigner
{
    /// <summary>
    /// Subclasses differ in which entity fields become inputs, outputs and filters. IsReadOnly and
    /// NotRequired are hooks a subclass may override.
    /// </summary>
    abstract class AutotaskDesigner
    {
        protected IDesignContext Ctx { get; }
        protected Entity Entity { get; }

        protected AutotaskDesigner(IDesignContext ctx, Entity entity)
        {
            Ctx = ctx;
            Entity = entity;
        }

        /// <summary>
        /// Virtual, so a subclass can change the sequence; in the base order, inputs come first.
        /// </summary>
        public virtual void Design()
        {
            DesignInputs();
            DesignOutputs();
            DesignFilters();
        }

        protected abstract void DesignInputs();
        protected abstract void DesignOutputs();
        protected abstract void DesignFilters();


        /// <summary>
        /// Returns the metadata flag, except for companyID on ConfigurationItem. That field is
        /// forced writable so the create and update designers still offer it as an input.
        /// </summary>
        protected virtual bool IsReadOnly(IField field, Entity entity)
        {
            //Missing metadata for company id field.
            if (entity.Name == "ConfigurationItem" && field.Name == "companyID") // https://support.autotask.net/Knowledgebase/Article/KA9644
            {
                return false;
            }

            return field.IsReadOnly;
        }

        /// <summary>
        /// By default the input is marked optional. CreateResourceDesigner overrides this to give
        /// one field a default value instead.
        /// </summary>
        protected virtual void NotRequired(IInputDesigner input, IField field, Entity entity)
        {
            input.NotRequired();
        }
    }

    public static class InputDesignerExtensions
    {
        /// <summary>
        /// Maps an Autotask data type name to an input type. For example, "integer" becomes a
        /// 32-bit input, and both "date" and "datetime" become date-time inputs with a date
        /// browser. Any other name throws AutotaskDomainException, which the create and update
        /// designers collect per field.
        /// </summary>
        public static IInputDesigner WithType(this IInputDesigner input, string dataType)
        {
            switch (dataType)
            {
                case "string":
                    return AsSafeString(input);
                case "boolean":
                    // Boolean inputs get a true/false browser and default to true.
                    return input.AsSafeBool().WithBoolBrowser().WithDefaultValue(true);
                case "short":
                    return input.AsSafeInt16();
                case "integer":
                    return input.AsSafeInt32();
                case "long":
                    return input.AsSafeInt64();
                case "double":
                    return input.AsDouble();
                case "decimal":
                    return input.AsSafeDecimal();
                case "date":
                case "datetime":
                    return input.AsSafeDateTime().WithDateTimeBrowser();
                default:
                    throw new AutotaskDomainException("Input field data type " + dataType + " is not supported.");
            }
        }

        /// <summary>
        /// If typing throws, the input is returned unchanged, so the same input can pass through
        /// several design paths without failing. The other AsSafe methods follow the same pattern
        /// for their own types.
        /// </summary>
        public static IInputDesigner AsSafeString(this IInputDesigner input)
        {
            try
            {
                return input.AsString();
            }
            catch
            {
                return input; // Multiple contexts can request to design the same input. If an input has been designed twice throws.
            }
        }

        public static IInputDesigner AsSafeBool(this IInputDesigner input)
        {
            try
            {
                return input.AsBool();
            }
            catch
            {
                return input;
            }
        }

        public static IInputDesigner AsSafeInt16(this IInputDesigner input)
        {
            try
            {
                return input.AsInt16();
            }
            catch
            {
                return input;
            }
        }

        public static IInputDesigner AsSafeInt32(this IInputDesigner input)
        {
            try
            {
                return input.AsInt32();
            }
            catch
            {
                return input;
            }
        }

        public static IInputDesigner AsSafeInt64(this IInputDesigner input)
        {
            try
            {
                return input.AsInt64();
            }
            catch
            {
                return input;
            }
        }

        public static IInputDesigner AsSafeDecimal(this IInputDesigner input)
        {
            try
            {
                return input.AsDecimal();
            }
            catch
            {
                return input;
            }
        }

        public static IInputDesigner AsSafeDateTime(this IInputDesigner input)
        {
            try
            {
                return input.AsDateTime();
            }
            catch
            {
                return input;
            }
        }

        /// <summary>
        /// Picklist inputs are typed as strings and offer the field's labels in a list browser.
        /// </summary>
        public static IInputDesigner WithPicklist(this IInputDesigner input, IList<string> values)
        {
            return input.AsSafeString().WithListBrowser(values);
        }
    }

    public static class OutputDesignerExtensions
    {
        /// <summary>
        /// Output counterpart of the input mapping. All five numeric types collapse into one number
        /// output, and unknown types throw RunbookException rather than the domain exception.
        /// </summary>
        public static IOutputDesigner WithType(this IOutputDesigner output, string dataType)
        {
            switch (dataType)
            {
                case "string":
                    return output.AsString();
                case "boolean":
                    return output.AsBool();
                case "double":
                case "integer":
                case "decimal":
                case "short":
                case "long":
                    return output.AsNumber();
                case "date":
                case "datetime":
                    return output.AsDateTime();
                default:
                    throw new RunbookException("Invalid output data type " + dataType + ".");
            }
        }

        /// <summary>
        /// Picklist outputs carry the label text, so they are plain strings.
        /// </summary>
        public static IOutputDesigner AsPicklistValue(this IOutputDesigner output)
        {
            return output.AsString();
        }
    }

    public static class FilterDesignerExtensions
    {
        /// <summary>
        /// Takes the whole field rather than just its type name, because string fields flagged as
        /// ids become id filters instead of text filters.
        /// </summary>
        public static IFilterDesigner WithType(this IFilterDesigner filter, IField field)
        {
            switch (field.DataType)
            {
                case "string":
                    if (field.IsId)
                    {
                        return filter.AsId();
                    }
                    return filter.AsString();
                case "boolean":
                    return filter.AsBoolean();
                case "double":
                case "integer":
                case "decimal":
                case "short":
                case "long":
                    return filter.AsNumeric();
                case "date":
                case "datetime":
                    return filter.AsDateTime();
                default:
                    throw new RunbookException("Invalid filter data type " + field.DataType + ".");
            }
        }

        /// <summary>
        /// Picklist filters are id filters whose list browser offers the field's labels.
        /// </summary>
        public static IFilterDesigner WithPicklist(this IFilterDesigner filter, IList<string> values)
        {
            return filter.AsId().WithListBrowser(values);
        }
    }
}
