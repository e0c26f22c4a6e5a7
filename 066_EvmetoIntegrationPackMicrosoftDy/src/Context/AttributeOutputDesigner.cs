/*
 * Turns an entity's attribute metadata into the outputs and filters an activity offers at design
 * time, and lists attribute names for publishing and ordering. The static entry point builds a
 * designer over the design context. That designer first adds a "Number of Records" number output,
 * then walks the attributes once. It adds an output when an attribute is supported for output and
 * either all fields are published or it is a summary attribute. It adds a filter when the
 * attribute is supported for filtering and is not an excluded timestamp. Outputs and filters are
 * typed from the attribute's type string, and entity references and date-times expand into more
 * than one named output.
 */
namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
	using System.Collections.Generic;
	using System.Linq;
	using IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
	using IntegrationLibrary.Microsoft.Dynamics.Support;

	public class AttributeOutputDesigner
    {
        /// <summary>
        /// Design context that every output and filter is added to; it is set once in the
        /// constructor.
        /// </summary>
        private readonly IDesignContext _ctx;

        public AttributeOutputDesigner(IDesignContext ctx)
        {
            _ctx = ctx;
        }

        public static void DesignOutputsAndFilters(IDesignContext ctx, IEntityInfo entity, AttributeSupport attrSupport,
            bool publishAll, bool includeTimestampFilters)
        {
            var designer = new AttributeOutputDesigner(ctx);
            designer.DesignOutputsAndFilters(entity, attrSupport, publishAll, includeTimestampFilters);
        }

        /// <summary>
        /// Uses the same publish rule as the design walk, so this list names the attributes that
        /// get outputs for the same publishAll flag.
        /// </summary>
        public static IList<IAttributeInfo> GetPublishAttributes(IEntityInfo entity, IAttributeSupport attrSupport, bool publishAll)
        {
            return entity.Attributes.Where(attr => ShouldPublishAttr(attr,  attrSupport, publishAll)).ToList();
        }

        private void DesignOutputsAndFilters(IEntityInfo entity, IAttributeSupport attrSupport, bool publishAllFields, bool includeTimestampFilters)
        {
            //Output #records returned from filter in query
	        _ctx.DesignOutput("Number of Records")
				.AsNumber();

            // Publishing and filtering are decided independently in the same pass, so an attribute
            // can get an output, a filter, both or neither.
            foreach (var attr in entity.Attributes)
            {
                if (ShouldPublishAttr(attr, attrSupport, publishAllFields))
                {
                    DesignOutput(attr);
                }

                if (ShouldFilterByAttr(attr, attrSupport, includeTimestampFilters))
                {
                    DesignFilter(attr);
                }
            }
        }

        /// <summary>
        /// Branch order matters: string types are tested first, and entity references share the
        /// equal/not-equal id relations with unique identifiers. An attribute type matching no
        /// branch still gets a filter added, but this method sets no relations on it.
        /// </summary>
        private void DesignFilter(IAttributeInfo attr)
        {
            var filter = _ctx.DesignFilter(attr.DisplayName);

	        if (AttributeType.IsStringType(attr.AttributeType))
            {
				filter.AsString();
            }
            else if (AttributeType.Uniqueidentifier == attr.AttributeType || AttributeType.IsEntityRefType(attr.AttributeType))
            {
				filter.AsId();
			}
            else if (AttributeType.DateTime == attr.AttributeType)
            {
				filter.AsDatetime();
            }
            else if (AttributeType.Boolean == attr.AttributeType)
            {
				filter.AsBoolean();
			}
            else if (AttributeType.IsNumberType(attr.AttributeType))
            {
				filter.AsNumeric();
            }
			else if (AttributeType.IsOptionSetValueType(attr.AttributeType))
            {
				// Option sets filter only by equal/not equal and offer their options as a pick
				// list.
				filter.AsId().WithListBrowser(attr.OptionsSet.Options);
            }
            else if (AttributeType .ManagedProperty == attr.AttributeType)
            {
                // A managed property is typed by its underlying value type: boolean gets the
                // boolean relations and browser, and anything else is treated as a string.
                if (AttributeType.Boolean == attr.ManagedPropertyValueType)
                {
                    filter
						.AsBoolean();
                }
                else 
                {
                    filter.AsString();
                }
            }
        }

        private void DesignOutput(IAttributeInfo attr)
        {
            // Entity references and date-times expand into more than one output; every other type
            // maps to one output named by its display name.
            if (AttributeType.IsEntityRefType(attr.AttributeType))
            {
                DesignEntityRefOutputs(attr);
            }
            else if (AttributeType.DateTime == attr.AttributeType)
            {
                DesignDateTimeOutputs(attr);
            }
            else
            {
                DesignOutput(attr.DisplayName, attr.AttributeType);
            }
        }

        /// <summary>
        /// With no recorded behavior or with user-local behavior, two outputs are made, e.g.
        /// "Created On" and "Created On &lt;UTC&gt;"; any other behavior gives only the plain-named
        /// output.
        /// </summary>
        private void DesignDateTimeOutputs(IAttributeInfo attr)
        {
            if (attr.DateTimeBehavior == null)
            {
                DesignOutput(DateTimeName(attr), attr.AttributeType);
                DesignOutput(DateTimeNameUtc(attr), attr.AttributeType);
            }
            else if (attr.DateTimeBehavior == DateTimeBehaviorInfo.UserLocal)
            {
                DesignOutput(DateTimeName(attr), attr.AttributeType);
                DesignOutput(DateTimeNameUtc(attr), attr.AttributeType);
            }
            else
            {
                DesignOutput(DateTimeName(attr), attr.AttributeType);
            }
        }

        private void DesignEntityRefOutputs(IAttributeInfo attr)
        {
            // The id output keeps the reference's own type, while the friendly-name output is
            // always a string.
            DesignOutput(EntityRefIdName(attr), attr.AttributeType);
            DesignOutput(EntityRefFriendlyName(attr), AttributeType.String);
        }

        /// <summary>
        /// Only date-time and number types get typed outputs; any type that is neither falls back
        /// to a string output.
        /// </summary>
        private void DesignOutput(string name,  string attributeType)
        {
            var output = _ctx.DesignOutput(name);
            if (attributeType == AttributeType.DateTime)
            {
                output.AsDateTime();
            }
            else if (AttributeType.IsNumberType(attributeType))
            {
                output.AsNumber();
            }
            else
            {
				output.AsString();
            }
        }

        public static string EntityRefIdName(IAttributeInfo attr)
        {
            // A null display name becomes an empty string here, whereas the suffixed helpers rely
            // on string concatenation, which turns null into just the suffix, e.g. " <Primary
            // Name>".
            return attr.DisplayName ?? "";
        }

        public static string EntityRefFriendlyName(IAttributeInfo attr)
        {
            const string suffix = " <Primary Name>";
            return attr.DisplayName + suffix;
        }

        public static string DateTimeName(IAttributeInfo attr)
        {
            return attr.DisplayName ?? "";
        }

        public static string DateTimeNameUtc(IAttributeInfo attr)
        {
             const string suffix = " <UTC>";
             return attr.DisplayName + suffix;
        }

        private static bool ShouldPublishAttr(IAttributeInfo attr, IAttributeSupport attrSupport, bool publishAllFields)
        {
            // The support check must pass first; publishAllFields only widens the set from summary
            // attributes to every supported attribute.
            return attrSupport.IsSupportedForOutput(attr) && (publishAllFields || IsSummaryAttr(attr));
        }

        private static bool ShouldFilterByAttr(IAttributeInfo attr, IAttributeSupport attrSupport, bool includeTimestampFilters)
        {
            // With includeTimestampFilters false, only the createdon and modifiedon date-times
            // lose their filters; other supported attributes keep theirs.
            return attrSupport.IsSupportedForFilter(attr) && (includeTimestampFilters || !IsTimestampAttr(attr));
        }

        private static bool IsTimestampAttr(IAttributeInfo attributeInfo)
        {
            //This checks if this is the timestamp (CreateOn, ModifiedOn) of the entity.
            //It does NOT match DateTime timestamp of custom datetime attributes.
            return attributeInfo.AttributeType == AttributeType.DateTime &&
                   (attributeInfo.LogicalName == "createdon" || attributeInfo.LogicalName == "modifiedon");
        }

        private static bool IsSummaryAttr(IAttributeInfo attr)
        {
            // Summary attributes are the primary id, the primary name and the two audit timestamps
            // matched by logical name.
            return attr.IsPrimaryId || attr.IsPrimaryName ||
                attr.LogicalName == "createdon" || attr.LogicalName == "modifiedon";
        }

        public static IList<string> GetOrderByAttributes(IEntityInfo entity, IAttributeSupport attrSupport)
        {
            // Display names of order-by-capable attributes, sorted with the default culture-aware
            // string comparison; duplicates are kept.
            var names =  entity.Attributes.Where(attrSupport.IsSupportedForOrderBy).Select(a => a.DisplayName).ToList();
            names.Sort();
            return names;
        }
    }
}
