/*
 * Fluent contract for a filter's relations and browser. Every method returns the designer so that
 * calls chain, as FilterDesigner does.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using System.Collections;


    public interface IFilterDesigner
    {
        IFilterDesigner AsBoolean();
        IFilterDesigner AsDateTime();
        IFilterDesigner AsDateTime(Relation relation);
        IFilterDesigner AsString();
        IFilterDesigner AsId();
        IFilterDesigner WithListBrowser(IEnumerable browserItems);
        IFilterDesigner AsNumeric();
    }
}
