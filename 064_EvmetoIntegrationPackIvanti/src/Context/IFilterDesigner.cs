/*
 * Fluent builder for one filter. Each call sets a filter kind or a list browser and returns a
 * designer, so calls can be chained.
 */
using System.Collections;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public interface IFilterDesigner
    {
        IFilterDesigner AsBoolean();
        IFilterDesigner AsDateTime();
        IFilterDesigner AsString();
        IFilterDesigner AsId();

        IFilterDesigner WithListBrowser(IEnumerable browserItems);
        IFilterDesigner AsNumeric();
    }
}
