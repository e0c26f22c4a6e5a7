namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// How a field's choices are supplied, numbered from 1, so 0 matches no member.
    /// </summary>
    public enum LookupType
    {
        StaticList = 1,
        DynamicList = 2,

        // The names the module's field rules use: options of the field itself, or records of a table.
        Static = StaticList,
        Table = DynamicList
    }
}
