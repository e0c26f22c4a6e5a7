using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Common.Extensions;
using Evmeto.IntegrationPack.Common.Utils;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    /// <summary>
    /// Represents a single diary entry. 
    /// </summary>
    public class DiaryEntry
    {
        /// <summary>
        /// Creates a new <c>DiaryEntry</c> instance.
        /// </summary>
        /// <param name="username">The username of the user who made this entry.</param>
        /// <param name="timestamp">The time this entry was made.</param>
        /// <param name="text">The content of the diary entry.</param>
        public DiaryEntry(string username, DateTime timestamp, string text)
        {
            Username = username;
            Timestamp = timestamp;
            Text = text;
        }

        /// <summary>
        /// Gets the username.
        /// </summary>
        /// <value>
        /// The username which made the entry.
        /// </value>
        public string Username { get; private set; }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <value>
        /// The timestamp that this diary entry was made.
        /// </value>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>
        /// The content of the diary entry.
        /// </value>
        public string Text { get; private set; }

        /// <summary>
        /// Parses a range of entries from a string object.
        /// </summary>
        /// <param name="value">The string which will be converted from.</param>
        /// <returns><c>DiaryEntry</c> instances which represent this string.</returns>
        public static IEnumerable<DiaryEntry> ParseRange(string value)
        {
            // Entries are separated by character code 3; RemoveEmptyEntries skips an empty tail or
            // doubled separators. A null value throws, and the query runs only when enumerated.
            return (from entry in value.Split(new[] { Convert.ToChar(3) }, StringSplitOptions.RemoveEmptyEntries)
                   select Parse(entry));
        }

        /// <summary>
        /// Parses an entry from a string object.
        /// </summary>
        /// <param name="value">The string which will be converted from.</param>
        /// <returns><c>DiaryEntry</c> instance which represents this string.</returns>
        public static DiaryEntry Parse(string value)
        {
            // Fields within an entry are separated by character code 4, in the order timestamp,
            // user, text.
            var components = value.Split(Convert.ToChar(4));
            // A text containing the field separator gives more than three parts and is rejected,
            // not merged.
            if (components.Length != 3)
            {
                throw new FormatException("Not a valid diary entry.");
            }
            long timestamp;
            if (!long.TryParse(components[0], out timestamp))
            {
                throw new FormatException("Diary entry does not have a valid timestamp.");
            }
            // The timestamp is in Unix seconds, so 0 gives the Unix epoch.
            return new DiaryEntry(components[1], DateTimeUtils.FromUnixTime(timestamp), components[2]);
        }

        /// <summary>
        /// Converts the entry to a string object.
        /// </summary>
        /// <returns>A string formatted with the diary entry.</returns>
        public override string ToString()
        {
            // Written as text, user, timestamp, which differs from the parsed order, so ToString
            // output can't be read back by Parse.
            return new object[] { Text, Username, Timestamp }.ToCsv();
        }
    }

    /// <summary>
    /// Defines extension methods for working with <c>DiaryEntry</c> instances.
    /// </summary>
    public static class DiaryEntryExtensions
    {
        /// <summary>
        /// Formats the diary entry collection as a string.
        /// </summary>
        /// <param name="source">The source collection of notes.</param>
        /// <returns>A formatted string representation of all of the notes.</returns>
        public static string Format(this IEnumerable<DiaryEntry> source)
        {
            // One CSV line per entry; an empty collection gives an empty string.
            return string.Join(Environment.NewLine, source.Select(x => x.ToString()).ToArray());
        }
    }
}
