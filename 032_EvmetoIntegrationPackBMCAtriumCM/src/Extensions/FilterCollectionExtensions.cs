/*
 * Starts a qualification build from Orchestrator filter criteria by pairing them with the
 * attribute definitions they refer to.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class FilterCollectionExtensions
    {
        public static QualificationBuilder WithAttributes(this IEnumerable<IFilterCriteria> source, IEnumerable<AttributeInfo> attributes)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Only the source is checked for null here; the attributes are passed to
            // QualificationBuilder unchanged.
            return new QualificationBuilder(source, attributes);
        }
    }
}
