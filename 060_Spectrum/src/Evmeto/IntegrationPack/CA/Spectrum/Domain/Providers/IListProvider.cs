using System.Collections.Generic;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers
{
    /// <summary>
    /// Supplies items of type T as a sequence for callers to enumerate.
    /// </summary>
    public interface IListProvider<T>
    {
        IEnumerable<T> GetItems();
    }
}
