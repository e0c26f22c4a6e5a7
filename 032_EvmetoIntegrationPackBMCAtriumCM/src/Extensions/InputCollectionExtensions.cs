/*
 * Starts converting Orchestrator activity inputs into attribute values by pairing the input
 * collection with the attribute definitions.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.IntegrationPack.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class InputCollectionExtensions
    {
        public static IAttributeValueBuilder WithAttributes(this IInputCollection source, IEnumerable<AttributeInfo> attributes)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // The source is null-checked here; the attributes go to AttributeValueBuilder
            // unchanged.
            return new AttributeValueBuilder(source, attributes);
        }
    }
}
