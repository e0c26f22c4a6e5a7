/*
 * Turns the runbook inputs for one Dynamics entity into a dictionary of typed field values, keyed
 * by attribute logical name. BuildInputs walks the entity's attributes and keeps only those whose
 * display name is present as an input. It passes each one to GetInputValue, which reads the raw
 * runtime value and converts it by attribute type. Simple types convert directly, while dates,
 * integers, money, option sets, references and managed properties go through AttributeInputValue
 * helpers that also take the attribute metadata.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;


namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class InputDataBuilder
    {
        /// <summary>
        /// Inputs are looked up by display name but stored by logical name. An attribute with no
        /// matching input is left out of the result rather than set to null, and an entity with no
        /// matching inputs gives an empty dictionary. If two attributes shared a logical name, the
        /// later one would overwrite the earlier.
        /// </summary>
        public static IDictionary<string, object> BuildInputs(IExecuteContext ctx, IEntityInfo entity)
        {
            var properties = new Dictionary<string, object>();

            foreach (var attr in entity.Attributes)
            {
                if (ctx.ContainsInput(attr.DisplayName))
                {
                    properties[attr.LogicalName] = BuildInput(ctx, attr);
                }
            }

            return properties;
        }

        private static object BuildInput(IExecuteContext ctx, IAttributeInfo attr)
        {
            return GetInputValue(ctx, attr);
        }

        /// <summary>
        /// The checks run top to bottom and the first matching type wins. A type that matches none
        /// of them raises a RunbookException naming the type, so a new attribute type needs its own
        /// branch here.
        /// </summary>
        private static object GetInputValue(IExecuteContext ctx, IAttributeInfo attr)
        {
            var type = attr.AttributeType;

            var inputRtv = ctx[attr.DisplayName];

            if (AttributeType.IsStringType(type))
            {
                return inputRtv.AsString();
            }

            if (AttributeType.DateTime == type)
            {
                return GetDateTimeValue(ctx, attr);
            }

            if (AttributeType.Boolean == type)
            {
                return inputRtv.AsBoolean();
            }

            if (AttributeType.Integer == type)
            {
                return GetIntegerValue(ctx, attr);
            }

            if (AttributeType.Double == type)
            {
                return inputRtv.AsDouble();
            }

            if (AttributeType.BigInt == type)
            {
                return inputRtv.AsInt64();
            }

            if (AttributeType.Decimal == type)
            {
                return inputRtv.AsDecimal();
            }

            if (AttributeType.Money == type)
            {
                return GetMoneyValue(ctx, attr, inputRtv);
            }

            if (AttributeType.IsEntityRefType(type))
            {
                return GetRefValue(ctx, attr);
            }

            // The input must be a GUID string; the Guid constructor throws on a null or malformed
            // value instead of returning an empty id.
            if (AttributeType.Uniqueidentifier == type)
            {
                return new Guid(inputRtv.AsString());
            }

            if (AttributeType.IsOptionSetValueType(type))
            {
                return GetOptionSetValue(ctx, attr);
            }

            if (AttributeType.ManagedProperty == type)
            {
                return GetManagedPropertyValue(ctx, attr, inputRtv);
            }

            throw new RunbookException("Unsupported input value type " + type);
        }

        private static object GetMoneyValue(IExecuteContext ctx, IAttributeInfo attr, IRuntimeValue inputRtv)
        {
            return AttributeInputValue.Money(inputRtv.AsDecimal(), attr);
        }

        /// <summary>
        /// Only boolean managed properties are wrapped together with the attribute; any other
        /// managed property value is passed on as its plain string.
        /// </summary>
        private static object GetManagedPropertyValue(IExecuteContext ctx, IAttributeInfo attr, IRuntimeValue inputRtv)
        {
            if (attr.ManagedPropertyValueType == AttributeType.Boolean)
            {
                return AttributeInputValue.BoolManagedProperty(inputRtv.AsBoolean(), attr);
            }

            return inputRtv.AsString();
        }

        /// <summary>
        /// A reference needs two inputs: the record id under the attribute's display name, and a
        /// companion input named by AttributeInputDesigner. The companion holds the display name of
        /// the referenced entity type, which is turned into its logical name. If the companion
        /// input is missing, the whole build fails with a RunbookException instead of sending a
        /// partial reference.
        /// </summary>
        private static object GetRefValue(IExecuteContext ctx, IAttributeInfo attr)
        {
            var refTypeInputName = AttributeInputDesigner.RefTypeInputName(attr);

            if (!ctx.ContainsInput(refTypeInputName))
            {
                throw new RunbookException("Cannot find " + refTypeInputName + " input for attribute " + attr.DisplayName + ".");
            }

            return AttributeInputValue.EntityReference(
                Utils.LogicalEntityName(ctx[refTypeInputName].AsString()),
                ctx[attr.DisplayName].AsString(),
                attr);
        }

        private static object GetDateTimeValue(IExecuteContext ctx, IAttributeInfo attr)
        {
            return AttributeInputValue.DateTimeValue(ctx[attr.DisplayName].AsString(), attr);
        }

        private static object GetIntegerValue(IExecuteContext ctx, IAttributeInfo attr)
        {
            return AttributeInputValue.IntegerValue(ctx[attr.DisplayName].AsString());
        }

        private static object GetOptionSetValue(IExecuteContext ctx, IAttributeInfo attr)
        {
            return AttributeInputValue.OptionSetValue(ctx[attr.DisplayName].AsString(), attr);
        }
    }
}
