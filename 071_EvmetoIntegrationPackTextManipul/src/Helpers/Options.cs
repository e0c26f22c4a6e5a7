/*
 * Display strings for the search, extract and remove choices, with enumerators yielding them in a
 * fixed order for list inputs. StringExtensions.Find switches on the Search constants, so changing
 * a string changes both what users pick and which branch runs.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.TextManipulation.Helpers
{
    public static class Options
    {
        public const string FromStart = "Start";
        public const string FromEnd = "End";
        public const string FromMiddle = "Middle";
        public const string FromAnywhere = "Anywhere";
        public const string SearchFromStart = "Starts with";
        public const string SearchFromEnd = "Ends with";
        public const string SearchAnywhere = "Contains";
        public const string SearchStartingAt = "Starting at";
        
        /// <summary>
        /// Yields Contains first, so it leads the list of search choices.
        /// </summary>
        public static IEnumerable<string> SearchFrom()
        {
            yield return SearchAnywhere;
            yield return SearchFromStart;
            yield return SearchFromEnd;
            yield return SearchStartingAt;
        }

        /// <summary>
        /// RemoveFrom and ExtractFrom yield the same three choices; FromAnywhere is in neither.
        /// </summary>
        public static IEnumerable<string> RemoveFrom()
        {
            yield return FromStart;
            yield return FromMiddle;
            yield return FromEnd;
        }

        public static IEnumerable<string> ExtractFrom()
        {
            yield return FromStart;
            yield return FromMiddle;
            yield return FromEnd;
        }
    }
}
