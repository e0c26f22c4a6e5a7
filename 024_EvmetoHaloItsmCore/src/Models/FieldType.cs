/*
 * Kinds of ticket field, marked serializable; the alias names share the number of an existing
 * kind, so DateTime equals Date and YesNo equals Checkbox, and converting such a value to text may
 * give either name.
 */
using System;

namespace Evmeto.HaloItsm.Core.Models
{
    [Serializable]
    public enum FieldType
    {
        Reference = -1,
        Text = 0,
        Memo = 1,
        SingleSelection = 2,
        MultipleSelection = 3,
        Date = 4,
        Time = 5,
        Checkbox = 6,
        Table = 7,
        Rich = 10,
        Site = 11,
        User = 12,
        Encrypted = 13,

        // The names the module's field rules use for the kinds above.
        Static = SingleSelection,
        StaticMultiSelect = MultipleSelection,
        DateTime = Date,
        Duration = Time,
        Timespan = Time,
        YesNo = Checkbox,
    }
}
