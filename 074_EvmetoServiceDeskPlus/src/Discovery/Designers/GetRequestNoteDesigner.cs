/*
 * Declares the activity that lists the notes of one request. Its inputs are a connection and a
 * mandatory request ID, followed by filters and batch parameters for the RequestNote resource; it
 * has immediate outputs. It overrides the batch parameters with its own set: sort direction,
 * limit, order-by field and offset.
 */
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class GetRequestNoteDesigner : CommandDesignerBase
    {
        public GetRequestNoteDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the request that contains the note.")
                .WithDataType(typeof(string));

            AddFiltersForResourceOfType(ResourceTypes.RequestNote);
            AddBatchParametersForResourceOfType(ResourceTypes.RequestNote);
            AddImmediateOutputsForResourceOfType(ResourceTypes.RequestNote);
        }

        /// <summary>
        /// Replaces the base batch parameters. The defaults are descending order (Ascending false),
        /// at most 100 items and nothing skipped; for example, Offset 200 with Limit 100 asks for
        /// items 201 to 300.
        /// </summary>
        protected override void AddBatchParametersForResourceOfType(ResourceType resourceType)
        {
            AddParameter("Ascending")
                .WithDescription("Indicates whether to return the results in ascending order.")
                .WithDefaultValue(false)
                .WithDataType(typeof(bool));

            AddParameter("Limit")
                .WithDescription("Specifies the maxium number or items to retrieve.")
                .WithDefaultValue(100)
                .WithDataType(typeof(int));

            // A reference is kept so that field options can be appended to OrderBy below.
            var orderBy = AddParameter("OrderBy")
                .WithDescription("Specifies the name of the field used to order the results.")
                .WithDataType(typeof(string));

            // Only simple fields are offered for ordering, so complex types and Unknown fields are
            // left out. Each option stores the field name and shows its display name.
            foreach (var fieldInfo in GetResourceFields(resourceType).Where(x => !x.FieldType.IsComplexType() && x.FieldType != ResourceFieldType.Unknown))
            {
                orderBy.WithOption(fieldInfo.Name)
                    .WithDisplayName(fieldInfo.DisplayName);
            }

            AddParameter("Offset")
                .WithDescription("Specifies the number or items to skip.")
                .WithDefaultValue(0)
                .WithDataType(typeof(int));
        }
    }
}
