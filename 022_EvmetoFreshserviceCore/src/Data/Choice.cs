/*
 * Holds one selectable option of a field; options with children form a tree, and Level counts
 * depth from the root.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Data
{
    public class Choice
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public IList<Choice> ChildChoices { get; set; }
        public int Level { get; set; }
    }
}
