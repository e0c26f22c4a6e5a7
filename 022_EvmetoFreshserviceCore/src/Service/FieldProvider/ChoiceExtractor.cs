/*
 * Builds choice trees on field descriptors from the option lists of the matching source fields.
 * Top-level fields are filled first: each option and its nested options are copied into Choice
 * objects that carry a slash-joined path name and a depth level. Child fields are filled
 * afterwards by collecting, from the parent's finished tree, the choices at the child's level.
 * That order matters, because the second pass reads Choices that the first pass set on the parent.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Extensions;
using Evmeto.Freshservice.Core.Service.RestData;

namespace Evmeto.Freshservice.Core.Service.FieldProvider
{
    internal class ChoiceExtractor
    {
        /// <summary>
        /// Mutates targetFields in place. The source sequence is materialized once so it can be
        /// searched repeatedly.
        /// </summary>
        public static void ExtractChoices(IEnumerable<FreshserviceField> sourceFields, IList<FieldInfo> targetFields)
        {
            var sourceList = sourceFields.ToList();

            // A top-level field with no matching source field, or one whose source has no choices,
            // keeps whatever Choices it already had, such as a static list.
            foreach (var field in targetFields.Where(f => !f.IsChildField))
                ExtractChoices(GetChoicesField(sourceList, field), field);

            foreach (var childField in targetFields.Where(f => f.IsChildField))
            {
                var sourceField = GetChoicesField(sourceList, childField);
                if (sourceField == null)
                    continue;
                // Finds the parent by the source field's name; First throws if no target field has
                // that name. A parent with null Choices gives its child an empty list.
                var parentChoices = targetFields.First(f => f.Name == sourceField.Name).Choices;
                childField.Choices = ExtractChildFieldChoices(parentChoices, childField);
            }
        }

        private static FreshserviceField GetChoicesField(IEnumerable<FreshserviceField> sourceFields, FieldInfo field)
        {
            // ChoicesField redirects the lookup; for example, the ticket type field reads options
            // from ticket_type, and sub_category reads from category.
            var fieldName = field.ChoicesField.IsNotNullOrEmpty() ? field.ChoicesField : field.Name;
            return sourceFields.FirstOrDefault(df => df.Name == fieldName);
        }

        private static void ExtractChoices(FreshserviceField sourceField, FieldInfo targetField)
        {
            if (sourceField == null)
                return;

            if (sourceField.Choices == null)
                return;

            // Existing Choices are replaced only when the source actually has an option list.
            targetField.Choices = new List<Choice>();
            foreach (var fieldChoice in sourceField.Choices)
                ExtractChoice(fieldChoice, targetField.Choices, targetField.MapToId, null, 0);
        }

        /// <summary>
        /// Recursively collects each choice whose Level equals the child's Level, and does not
        /// descend below a match. For Level 3 with the path A (1), then A/B (2), then A/B/C (3),
        /// the result is A/B/C.
        /// </summary>
        private static List<Choice> ExtractChildFieldChoices(IList<Choice> sourceChoices, FieldInfo targetField)
        {
            var choices = new List<Choice>();
            if (sourceChoices == null)
                return choices;

            if (!targetField.IsChildField)
                return choices;

            var level = targetField.Level;
            // A child field at Level 1, or one with no Level, gets an empty list.
            if (!level.HasValue || level.Value == 1)
                return choices;

            foreach (var choice in sourceChoices)
            {
                if (choice.Level == level)
                    choices.Add(choice);
                else if (choice.ChildChoices != null)
                    choices.AddRange(ExtractChildFieldChoices(choice.ChildChoices, targetField));
            }

            return choices;
        }

        /// <summary>
        /// Copies one source option and, recursively, its nested options. Each Choice is added
        /// before its children, and Level is one more than the parent's, starting at 1 for
        /// top-level options.
        /// </summary>
        private static void ExtractChoice(FieldChoice sourceFieldChoice, ICollection<Choice> targetChoices,
            bool mapToId, string parentName, int parentLevel)
        {
            // For an option Laptop nested under Hardware, the name becomes Hardware/Laptop.
            var name = sourceFieldChoice.Value;
            if (parentName != null)
                name = parentName + "/" + name;

            // With mapToId, Value holds the source option's Id, so requests send the id while Name
            // keeps the readable path.
            var choice = new Choice
            {
                Name = name,
                Value = mapToId ? (object)sourceFieldChoice.Id : sourceFieldChoice.Value,
                Level = parentLevel + 1
            };
            targetChoices.Add(choice);

            if (sourceFieldChoice.NestedOptions == null)
                return;

            // ChildChoices stays null on leaves, and ExtractChildFieldChoices stops recursing on
            // that null.
            choice.ChildChoices = new List<Choice>();
            foreach (var nestedOption in sourceFieldChoice.NestedOptions)
                ExtractChoice(nestedOption, choice.ChildChoices, mapToId, name, choice.Level);
        }
    }
}
