/*
 * Regex and string helpers for extracting model handles, attribute ids and server names from text,
 * parsing hex numbers, and checking GUID-shaped strings.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Utils
{
    public class ParserUtils
    {
        public static string GetModelHandle(string model)
        {
            // The greedy prefix picks the last " (" in the text. "Router (0x1000)" yields
            // "0x1000", "a (b) (c)" yields "c", and text without parentheses comes back unchanged.
            var regex = new Regex(@".* \((.*)\)");
            Match match = regex.Match(model);
            if (!match.Success)
            {
                return model;
            }
            else
            {
                return match.Groups[1].Value;
            }
        }

        public static string GetAttributeId(string attribute)
        {
            // The type letter is followed by a space and the id; "{S 42}" yields "42". A letter
            // outside the class gives an empty id.
            var regex = new Regex(@"{[CTYZoOXxSBILURHKGD] (.*)}");
            Match match = regex.Match(attribute);
            if (!match.Success)
            {
                return string.Empty;
            }
            else
            {
                return match.Groups[1].Value;
            }
        }

        public static int HexStringToInt(string hexString)
        {                                          
            if(hexString.StartsWith("0x"))
            {
                // Replace removes every "0x" in the string, not only the leading one. An uppercase
                // "0X" is not stripped, so Parse then throws.
                hexString = hexString.Replace("0x", "");
            }

            return Int32.Parse( hexString, NumberStyles.HexNumber );
        }

        public static string GetServerNameFromUrl(string url)
        {
            var regex = new Regex(@"https?://(.*)/spectrum/restful");
            var match = regex.Match(url);
            if (!match.Success)
            {
                return string.Empty;
            }

            string result = match.Groups[1].Value;
            if ( result.Contains( ":" ) )
            {
                return result.Split( ':' )[0];
            }
            else
            {
                return result;
            }
        }

        public static bool IsGuid(string guid)
        {
            if(!string.IsNullOrEmpty(guid))
            {
            // Only the length and the hyphen positions are checked; the other characters are not
            // validated.
            if(guid.Length < 24 || guid[8]!='-' || guid[13]!='-' || guid[18]!='-' || guid[23]!='-')
            {
                return false;
            }
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
