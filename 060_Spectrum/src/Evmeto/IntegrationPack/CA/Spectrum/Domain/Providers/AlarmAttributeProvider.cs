/*
 * Supplies a fixed, in-memory list of alarm attribute descriptions. Each entry pairs a display
 * label with the attribute id that appears in Spectrum responses, a type name parsed into an
 * AttributeType, and a ReadOnly flag; some entries also carry an OutputOnly flag or a list of
 * value-to-label choices. Publishers look entries up by id to name and convert the values they
 * publish.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers
{
    /// <summary>
    /// Nothing is read from disk or the server. Every instance builds the same entries in its own
    /// field initializer, so the alarm handlers' creating a new provider per request costs only
    /// building this list.
    /// </summary>
    public class AlarmAttributeProvider : IListProvider<Data.AttributeInfo>
    {
        /// <summary>
        /// Returns the backing list itself on every call, not a copy, so repeated calls are cheap
        /// and all see the same entries in declaration order.
        /// </summary>
        public IEnumerable<Data.AttributeInfo> GetItems()
        {
            return _attributes;
        }

        /// <summary>
        /// Ids must be unique within this list, because AlarmResponseListPublisher resolves every
        /// returned attribute with Single, which throws on a duplicate id or on an id missing here.
        /// Choices turn the raw value sent by the server into a label: a Severity of 2 is published
        /// as Major and an Alarm Source of 1 as Residual, and a value with no matching choice makes
        /// the publisher throw. The publisher also matches the labels Cause Code, Model ID and
        /// Model Type ID by text to format them as hexadecimal, so renaming those labels changes
        /// their output.
        /// </summary>
        readonly List<Data.AttributeInfo> _attributes = new List<Data.AttributeInfo> {
            new Data.AttributeInfo { Label = "Severity" , Id = "0x11f56", AttributeType = Data.AttributeType.Parse("CSC_INTEGER"), ReadOnly = true, Choices = new List<Data.AttributeChoiceInfo>(){
                        new Data.AttributeChoiceInfo { Label = "Normal", Value = "0"},
                        new Data.AttributeChoiceInfo { Label = "Minor", Value = "1"},
                        new Data.AttributeChoiceInfo { Label = "Major", Value = "2"},
                        new Data.AttributeChoiceInfo { Label = "Critical", Value = "3"},
                        new Data.AttributeChoiceInfo { Label = "Maintenance", Value = "4"},
                        new Data.AttributeChoiceInfo { Label = "Suppressed", Value = "5"},
                        new Data.AttributeChoiceInfo { Label = "Initial", Value = "6"}
                    }},
            
            new Data.AttributeInfo { Label = "Date/Time" , Id = "0x11f4e", AttributeType = Data.AttributeType.Parse("CSC_DATE_TIME"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Name" , Id = "0x1006e", AttributeType = Data.AttributeType.Parse("CSC_TEXT_STRING"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Network Address" , Id = "0x12d7f", AttributeType = Data.AttributeType.Parse("CSC_INTERNET_ADDRESS"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Secure Domain" , Id = "0x12c05", AttributeType = Data.AttributeType.Parse("CSC_TEXT_STRING"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Acknowledged" , Id = "0x11f4d", AttributeType = Data.AttributeType.Parse("CSC_BOOLEAN"), ReadOnly = false},

            new Data.AttributeInfo { Label = "Alarm Title" , Id = "0x12b4c", AttributeType = Data.AttributeType.Parse("CSC_TEXT_STRING"), ReadOnly = true, OutputOnly = true},
            new Data.AttributeInfo { Label = "Model Type Name" , Id = "0x10000", AttributeType = Data.AttributeType.Parse("CSC_TEXT_STRING"), ReadOnly = true},

            new Data.AttributeInfo { Label = "Trouble Ticket Id" , Id = "0x12022", AttributeType = Data.AttributeType.Parse("CSC_TEXT_STRING"),  ReadOnly = false},
            new Data.AttributeInfo { Label = "Status" , Id = "0x11f4f", AttributeType = Data.AttributeType.Parse("CSC_TEXT_STRING"),  ReadOnly = false},
            new Data.AttributeInfo { Label = "Occurrences" , Id = "0x11fc5", AttributeType = Data.AttributeType.Parse("CSC_INTEGER"),  ReadOnly = true},
            new Data.AttributeInfo { Label = "Clearable" , Id = "0x11f9b", AttributeType = Data.AttributeType.Parse("CSC_BOOLEAN"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Cause Code" , Id = "0x11f50", AttributeType = Data.AttributeType.Parse("CSC_INTEGER"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Primary Alarm" , Id = "0x11f54", AttributeType = Data.AttributeType.Parse("CSC_BOOLEAN"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Troubleshooter" , Id = "0x11f57", AttributeType = Data.AttributeType.Parse("CSC_TEXT_STRING"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Troubleshooter Model Handle", Id = "0x11fc6", AttributeType = Data.AttributeType.Parse("CSC_MODEL_ID"), ReadOnly = false},
            new Data.AttributeInfo { Label = "Originating Event" , Id = "0x1296e", AttributeType = Data.AttributeType.Parse("CSC_TEXT_STRING"), ReadOnly = true, OutputOnly = true},

            new Data.AttributeInfo { Label = "Resolved" , Id = "0x11f55", AttributeType = Data.AttributeType.Parse("CSC_BOOLEAN"), ReadOnly = true, OutputOnly = true},
            new Data.AttributeInfo { Label = "Cleared by Name" , Id = "0x11f51", AttributeType = Data.AttributeType.Parse("CSC_TEXT_STRING"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Alarm Id" , Id = "0x11f9c", AttributeType = Data.AttributeType.Parse("CSC_TEXT_STRING"),  ReadOnly = true, OutputOnly = true},
            new Data.AttributeInfo { Label = "Alarm Source" , Id = "0x11fc4", AttributeType = Data.AttributeType.Parse("CSC_ENUM"), ReadOnly = true,
                Choices = new List<Data.AttributeChoiceInfo>(){
                        new Data.AttributeChoiceInfo { Label = "Current", Value = "0"},
                        new Data.AttributeChoiceInfo { Label = "Residual", Value = "1"}}},
            new Data.AttributeInfo { Label = "Symptom Count" , Id = "0x12a06", AttributeType = Data.AttributeType.Parse("CSC_INTEGER"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Cause Count" , Id = "0x12a07", AttributeType = Data.AttributeType.Parse("CSC_INTEGER"), ReadOnly = true},
            new Data.AttributeInfo { Label = "Model ID" , Id = "0x129aa", AttributeType = Data.AttributeType.Parse("CSC_MODEL_ID"),  ReadOnly = true},
            new Data.AttributeInfo { Label = "Model Type ID" , Id = "0x129ab", AttributeType = Data.AttributeType.Parse("CSC_MODEL_ID"),  ReadOnly = true},

            new Data.AttributeInfo { Label = "Model Handle of Alarmed Model" , Id = "0x11f53", AttributeType = Data.AttributeType.Parse("CSC_MODEL_ID"), ReadOnly = true},
        };
    }
}
