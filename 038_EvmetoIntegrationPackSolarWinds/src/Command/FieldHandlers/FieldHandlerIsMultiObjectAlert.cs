/*
 * Derives a yes/no value from alert configuration XML: the output is true when any node selected
 * by the field's XPath has non-empty text. Inputs are booleans, no filter is designed, and the
 * field reports that it cannot be used for ordering.
 */
using System;
using System.Linq;
using System.Xml;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public class FieldHandlerIsMultiObjectAlert : FieldHandler
    {
        public FieldHandlerIsMultiObjectAlert(FieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        public override IInputDesigner DesignInput(IDesignContext ctx)
        {
            return ctx.DesignInput(FieldInfo.DisplayName).AsBool().WithBoolBrowser();
        }

        public override void DesignOutput(IDesignContext ctx)
        {
            ctx.DesignOutput(FieldInfo.DisplayName).AsBool();
        }

        /// <summary>
        /// Designs nothing, which matches GetFilterValue throwing NotSupportedException.
        /// </summary>
        public override void DesignFilter(IDesignContext ctx)
        {
        }

        public override object GetInputValue(IRuntimeValue value)
        {
            return value != null && value.AsBoolean();
        }

        public override object GetOutputValue(object recordValue)
        {
            if (FieldInfo.Xpath.IsNullOrEmpty())
            {
                throw new ApplicationException("XPath must be specified for field " + FieldInfo.Name);
            }

            // The record value must be an XML string, because the cast throws for other types.
            var xmlDoc = XmlUtils.Load((string)recordValue);
            var nodes = xmlDoc.SelectNodes(FieldInfo.Xpath);
            // For example, one NetObjectsMinCountThreshold node containing 2 gives true, while no
            // nodes or only empty ones give false.
            return nodes != null && nodes.Cast<XmlNode>().Any(node => !node.InnerText.IsNullOrEmpty());
        }

        public override object GetFilterValue(IFilterCriteria activityFilter)
        {
            throw new NotSupportedException();
        }

        public override bool SupportsOrderBy
        {
            get { return false; }
        }
    }
}
