/*
 * Contract for anything that supplies a sequence of AttributeValue items.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public interface IAttributeValueBuilder
    {
        IEnumerable<AttributeValue> GetAttributeValues();
    }
}
