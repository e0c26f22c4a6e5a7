using Evmeto.Vmware.Vsphere.Exceptions;
using System.Linq;

namespace Evmeto.Vmware.Vsphere.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Extracts the text between a start and end character
        /// </summary>
        /// <param name="str">The full string</param>
        /// <param name="start">Starting character</param>
        /// <param name="end">Ending character</param>
        public static string ExtractBetween(this string str, char start, char end)
        {
            if (!str.Contains(start.ToString()) || !str.Contains(end.ToString()))
            {
                throw ExceptionFactory.CannotExtractFromException(str);
            }

            // Takes the text after the last start character, up to the next end character: "a[b]c"
            // with '[' and ']' gives "b".
            return str.Split(start).Last().Split(end).First();
        }
    }
}
