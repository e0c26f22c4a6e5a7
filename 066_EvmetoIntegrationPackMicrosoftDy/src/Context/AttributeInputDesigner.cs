/*
 * Builds runbook inputs for an entity's attributes on a design context, one input per attribute,
 * typed and given browsers from the attribute's metadata. The static entry points keep the
 * attributes that pass the create or update support check, sort them by display name and design
 * each in turn, so inputs are requested from the context in alphabetical order. Every public
 * overload ends in one private DesignInput that picks the input type and decides whether the input
 * is optional. A lookup attribute also gets a second input, named by RefTypeInputName, that holds
 * the target entity type.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using System.Linq;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Support;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
    public class AttributeInputDesigner
    {
        private readonly IDesignContext _ctx;

        public AttributeInputDesigner(IDesignContext ctx)
        {
            _ctx = ctx;
        }

        public static void DesignUpdateInputs(IDesignContext ctx, IEntityInfo entity, AttributeSupport attrSupport)
        {
            var designer = new AttributeInputDesigner(ctx);
            designer.DesignUpdateInputs(entity, attrSupport);
        }

        /// <summary>
        /// Update inputs are designed through DesignOptionalInput, so each is optional whatever the
        /// attribute's own IsRequired flag says.
        /// </summary>
        private void DesignUpdateInputs(IEntityInfo entity, IAttributeSupport attrSupport)
        {
            var attrs = entity.Attributes.Where(x => attrSupport.IsSupportedForUpdate(x)).ToList();
            // Orders by invariant-culture display name, e.g. "Account Name" before "City";
            // List.Sort is unstable, so equal names keep no guaranteed order.
            attrs.Sort(new AttrDisplayNameComparer());
            foreach (var attr in attrs)
            {
                DesignOptionalInput(attr);
            }
        }

        public static void DesignCreateInputs(IDesignContext ctx, IEntityInfo entity, AttributeSupport attrSupport)
        {
            var designer = new AttributeInputDesigner(ctx);
            designer.DesignCreateInputs(entity, attrSupport);
        }

        /// <summary>
        /// Create inputs use the Default requirement, so each one follows the attribute's
        /// IsRequired flag.
        /// </summary>
        private void DesignCreateInputs(IEntityInfo entity, AttributeSupport attrSupport)
        {
            var attrs = entity.Attributes.Where(x => attrSupport.IsSupportedForCreate(x)).ToList();
            attrs.Sort(new AttrDisplayNameComparer());
            foreach (var attr in attrs)
            {
                DesignInput(attr);
            }
        }

        /// <summary>
        /// Overloads without a name use the attribute's display name; the Optional and Required
        /// variants override the attribute's own flag.
        /// </summary>
        public IInputDesigner DesignInput(IAttributeInfo attr)
        {
            return DesignInput(attr, attr.DisplayName, InputRequirement.Default);
        }

        public IInputDesigner DesignInput(IAttributeInfo attr, string name)
        {
            return DesignInput(attr, name, InputRequirement.Default);
        }

        public IInputDesigner DesignOptionalInput(IAttributeInfo attr)
        {
            return DesignInput(attr, attr.DisplayName, InputRequirement.Optional);
        }

        public IInputDesigner DesignOptionalInput(IAttributeInfo attr, string name)
        {
            return DesignInput(attr, name, InputRequirement.Optional);
        }

        public IInputDesigner DesignRequiredInput(IAttributeInfo attr)
        {
            return DesignInput(attr, attr.DisplayName, InputRequirement.Required);
        }

        public IInputDesigner DesignRequiredInput(IAttributeInfo attr, string name)
        {
            return DesignInput(attr, name, InputRequirement.Required);
        }

        /// <summary>
        /// Starts from an untyped input named after the attribute and replaces it with the designer
        /// each branch returns; an attribute type that matches no branch keeps the input as the
        /// context created it.
        /// </summary>
        private IInputDesigner DesignInput(IAttributeInfo attr, string name, InputRequirement requirement)
        {
            var attrType = attr.AttributeType;

            IInputDesigner input = _ctx.DesignInput(name);

            if (AttributeType.IsStringType(attrType))
            {
                input = input.AsString();
            }
            else if (AttributeType.IsEntityRefType(attrType))
            {
                input = input.AsString();
            }
            else if (AttributeType.IsOptionSetValueType(attrType))
            {
                // Offers the option set as a list and defaults to its first option; an empty list
                // gives the element type's default value.
                input = input.AsString()
                    .WithListBrowser(attr.OptionsSet.Options)
                    .WithDefaultValue(attr.OptionsSet.Options.FirstOrDefault());
            }
            else if (AttributeType.Boolean == attrType)
            {
                input = input.AsBool()
                    .WithBoolBrowser()
                    .WithDefaultValue(true);
            }
            else if (AttributeType.BigInt == attrType)
            {
                input = input.AsInt64();
            }
            else if (AttributeType.DateTime == attrType)
            {
                input = input.AsString().WithDateTimeBrowser();
            }
            else if (AttributeType.Decimal == attrType || AttributeType.Money == attrType)
            {
                input = input.AsDecimal();
            }
            else if (AttributeType.Double == attrType)
            {
                input = input.AsDouble();
            }
            else if (AttributeType.Integer == attrType)
            {
                input = input.AsInt32();
            }
            else if (AttributeType.ManagedProperty == attrType)
            {
                // Becomes a boolean input defaulting to true only when the managed value type is
                // Boolean; any other value type falls back to a string.
                input = attr.ManagedPropertyValueType == AttributeType.Boolean
                    ? input.AsBool().WithBoolBrowser().WithDefaultValue(true)
                    : input.AsString();
            }
            else if (AttributeType.Uniqueidentifier == attrType)
            {
                input = input.AsString();
            }
            if (IsOptionalInput(attr, requirement))
            {
                input.NotRequired();
            }

            // A lookup gets a second input for the target entity type, created after the value
            // input and marked not required under the same condition.
            if (AttributeType.IsEntityRefType(attrType))
            {
                IInputDesigner refTypeInput = DesignRefTypeInput(attr);
                if (IsOptionalInput(attr, requirement))
                {
                    refTypeInput.NotRequired();
                }

            }
            return input;
        }

        /// <summary>
        /// Optional gives true, Required false, and Default the negation of IsRequired, so Default
        /// on an attribute with IsRequired false yields an optional input; any other enum value
        /// throws.
        /// </summary>
        private static bool IsOptionalInput(IAttributeInfo attr, InputRequirement requirement)
        {
            switch (requirement)
            {
                case InputRequirement.Optional:
                    return true;
                case InputRequirement.Required:
                    return false;
                case InputRequirement.Default:
                    return !attr.IsRequired;
                default:
                    throw new DynamicsDomainException(string.Format("Invalid input requirement {0}", requirement));
            }
        }

        /// <summary>
        /// With at least one target, lists the targets' display names, found by matching each
        /// logical name in AllEntities, sorted, and defaults to the first: targets "contact" and
        /// "account" with display names Contact and Account give the list Account, Contact and the
        /// default Account. First throws InvalidOperationException when a target has no matching
        /// entity; null or empty targets leave a plain string input.
        /// </summary>
        private IInputDesigner DesignRefTypeInput(IAttributeInfo attr)
        {
            IInputDesigner target = _ctx.DesignInput(RefTypeInputName(attr))
                .AsString();
            var targets = attr.Targets;
            if (targets != null && targets.Count > 0)
            {
                var targetsDisplayName = targets
                    .Select(t => _ctx.AllEntities.First(e => e.LogicalName == t).DisplayName)
                    .ToList();
                targetsDisplayName.Sort();

                target = target.WithListBrowser(targetsDisplayName)
                       .WithDefaultValue(targetsDisplayName.First());
            }
            return target;
        }
        /// <summary>
        /// For display name "Regarding" this returns "Regarding &lt;Type&gt;".
        /// </summary>
        public static string RefTypeInputName(IAttributeInfo attr)
        {
            return attr.DisplayName + " <Type>";
        }

        private enum InputRequirement
        {
            Default,
            Optional,
            Required
        }
    }

    /// <summary>
    /// Compares with the invariant culture, which is culture-aware rather than ordinal; a null
    /// display name sorts before any string.
    /// </summary>
    public class AttrDisplayNameComparer : IComparer<IAttributeInfo>
    {
        public int Compare(IAttributeInfo x, IAttributeInfo y)
        {
            return string.Compare(x.DisplayName, y.DisplayName, System.StringComparison.InvariantCulture);
        }
    }
}
