using System.Linq;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Builds the body of a new request for an offering from the activity inputs named after its
    /// fields, each value in the form its field type takes.
    /// </summary>
    public sealed class CreateRequestDataBuilder
    {
        private readonly AutomationOffering _offering;

        public CreateRequestDataBuilder(AutomationOffering offering)
        {
            _offering = Ensure.Any.IsNotNull(offering, nameof(offering));
        }

        /// <summary>
        /// Only the fields a requester can fill in are sent; a required one without a value fails.
        /// </summary>
        public CreateRequestData BuildData(IInputCollection inputs, string externalId)
        {
            var result = new CreateRequestData { OfferingId = _offering.Id, ExternalId = externalId };
            foreach (var field in _offering.Fields.Where(x => x.IsMutable()))
            {
                if (!inputs.Contains(field.Name) || string.IsNullOrEmpty(inputs[field.Name].AsString()))
                {
                    if (field.IsRequired)
                        throw new MissingRequiredFieldException($"The field '{field.Name}' is required.");
                    continue;
                }

                result.Data.Add(new RequestDataInput { FieldId = field.Id, Value = GetValue(field.FieldType, inputs[field.Name]) });
            }

            return result;
        }

        private static object GetValue(FieldType fieldType, IRuntimeValue value)
        {
            switch (fieldType)
            {
                case FieldType.CheckBox: return value.AsBoolean();
                case FieldType.DateTime:
                case FieldType.Date: return value.AsDateTimeOffset();
                case FieldType.Time: return value.AsTimeString();
                case FieldType.ListMultipleSelection: return value.AsStringArray();
                case FieldType.TableSingleSelection: return value.AsSingleTableRow();
                case FieldType.TableMultipleSelection: return value.AsMultipleTableRows();
                case FieldType.FileAttachment: return value.AsFileAttachment();
                default: return value.AsString();
            }
        }
    }
}
