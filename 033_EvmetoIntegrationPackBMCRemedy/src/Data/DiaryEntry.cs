/*
 * Turns a packed diary string into DiaryEntry objects and formats them back as text. ParseRange
 * splits the string into entries on ETX, and Parse splits each entry on EOT into timestamp,
 * username and text. Format joins each entry's CSV line with newlines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.BMC.Remedy.Domain;
using Evmeto.IntegrationPack.BMC.Remedy.Extensions;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    public class DiaryEntry
    {
        public DiaryEntry(string username, DateTime timestamp, string text)
        {
            Username = username;
            Timestamp = timestamp;
            Text = text;
        }

        public string Username { get; private set; }
        public DateTime Timestamp { get; private set; }
        public string Text { get; private set; }

        public static IEnumerable<DiaryEntry> ParseRange(string value)
        {
            // Empty pieces are dropped, so a trailing ETX adds no entry. Select is lazy, so a
            // malformed entry throws FormatException only when the result is enumerated.
            return value.Split(new char[] { Convert.ToChar(3) }, // ETX
                             StringSplitOptions.RemoveEmptyEntries).Select(DiaryEntry.Parse);
        }

        public static DiaryEntry Parse(string value)
        {
            var fields = value.Split(new char[] { '\u0004' }); // EOT
            
            // Exactly three fields are required, so text that itself contains EOT is rejected. For
            // example, 1500<EOT>user<EOT>hi parses to timestamp 1500, username user and text hi.
            if (fields.Length != 3)
            {
                throw new FormatException("Not a valid diary entry.");
            }

            long timestamp;
            if ( ! long.TryParse(fields[0], out timestamp))
            {
                throw new FormatException("Diary entry does not have a valid timestamp.");
            }

            return new DiaryEntry(fields[1], DateTimeUtils.FromUnixTime(timestamp), fields[2]);
        }

        public override string ToString()
        {
            // The output order is text, username, timestamp, which differs from the parsed order.
            return (new object[] {Text, Username, Timestamp}).ToCsv();
        }
    }
    public static class DiaryEntryExtensions
    {
        public static string Format(this IEnumerable<DiaryEntry> source)
        {
            return string.Join(Environment.NewLine,
                                source.Select(x => x.ToString()).ToArray());
        }
    }
}
