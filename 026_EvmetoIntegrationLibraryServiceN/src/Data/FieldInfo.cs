/*
 * Describes table columns for a ServiceNow integration. FieldInfo carries a column's element name,
 * label, type, flags and allowed choices, and its attributes shape it for XmlSerializer.
 * FieldChoiceInfo is one allowed value of a choice column, and two of them are equal when their
 * element, label and value match. FieldMap collects FieldInfo entries from table schemas,
 * optionally renaming them for database views, and looks them up by element or label. FieldType is
 * a fixed catalogue of ServiceNow column types, each tied to a .NET type, and FieldInfo resolves
 * its type through FieldType.Parse both when constructed and when deserialized from the type
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evmeto.IntegrationLibrary.ServiceNow.Data
{
    [Serializable]
    public class FieldChoiceInfo
    {
        /// <summary>
        /// Starts Element and Label as empty strings rather than null, so the hash and equality
        /// checks see "" until they are set. Value is left null.
        /// </summary>
        public FieldChoiceInfo()
        {
            Element = string.Empty;
            Label = string.Empty;
            Sequence = 0;
        }

        /// <summary>
        /// Serialized as an XML attribute, while Label, Value and Sequence become child elements.
        /// </summary>
        [XmlAttribute("element")]
        public string Element { get; set; }

        [XmlElement("Label")]
        public string Label { get; set; }

        [XmlElement("Value")]
        public string Value { get; set; }

        [XmlElement("Sequence")]
        public int Sequence { get; set; }

        /// <summary>
        /// Compares Element, Label and Value with ordinal string equality and ignores Sequence. Two
        /// choices that differ only in display order are therefore equal. A null argument gives
        /// false.
        /// </summary>
        public bool Equals(FieldChoiceInfo other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Equals(other.Element, Element) &&
                   Equals(other.Label, Label) &&
                   Equals(other.Value, Value);
        }

        /// <summary>
        /// The exact type check means an instance of a derived type is never equal to a
        /// FieldChoiceInfo, even when its fields match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(FieldChoiceInfo))
            {
                return false;
            }

            return Equals((FieldChoiceInfo)obj);
        }

        /// <summary>
        /// Uses the same three fields as Equals, so equal choices always hash alike; Sequence must
        /// stay out of both. Each step multiplies the running value by 397 and XORs in the next
        /// field's hash, with a null field counting as 0. unchecked lets the multiplication wrap
        /// around on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var result = (Element != null ? Element.GetHashCode() : 0);
                result = (result * 397) ^ (Label != null ? Label.GetHashCode() : 0);
                result = (result * 397) ^ (Value != null ? Value.GetHashCode() : 0);
                return result;
            }
        }

        public override string ToString()
        {
            return $"Label: {Label}, Value {Value}";
        }
    }

    [Serializable]
    public class FieldInfo
    {
        /// <summary>
        /// Uses the element name as the label until one is set, and defaults the type to the
        /// catalogue's "string" entry. Choices starts as an empty list, so HasChoices never sees
        /// null. DateTimeFormat is left null.
        /// </summary>
        public FieldInfo(string element)
        {
            Element = element;
            Label = element;
            Hint = string.Empty;
            DefaultValue = string.Empty;
            FieldType = FieldType.Parse("string");
            Mandatory = false;
            ReadOnly = false;
            Choice = ChoiceStyle.None;
            Choices = new List<FieldChoiceInfo>();
        }

        /// <summary>
        /// Builds a new Choices list, so adding or removing choices on the copy leaves the source
        /// list unchanged. The FieldChoiceInfo objects inside it are the same instances in both
        /// lists. FieldType is shared by reference. A null other throws.
        /// </summary>
        public FieldInfo(FieldInfo other)
        {
            Element = other.Element;
            Label = other.Label;
            Hint = other.Hint;
            DefaultValue = other.DefaultValue;
            FieldType = other.FieldType;
            Mandatory = other.Mandatory;
            ReadOnly = other.ReadOnly;
            Choice = other.Choice;
            Choices = new List<FieldChoiceInfo>(other.Choices);
            DateTimeFormat = other.DateTimeFormat;
        }

        /// <summary>
        /// The parameterless constructor that XmlSerializer needs; it delegates so that every
        /// default above also applies to deserialized fields.
        /// </summary>
        public FieldInfo() : this(string.Empty)
        { }

        [XmlAttribute("element")]
        public string Element { get; set; }

        [XmlAttribute("mandatory")]
        public bool Mandatory { get; set; }

        [XmlAttribute("readOnly")]
        public bool ReadOnly { get; set; }

        [XmlAttribute("choice")]
        public ChoiceStyle Choice { get; set; }

        /// <summary>
        /// The XML form of FieldType. Writing it parses the text through FieldType.Parse, and
        /// reading it returns the catalogue name. For example, type="glide_date_time" becomes the
        /// Date/Time entry, and an unrecognised string becomes FieldType.Unknown, which reads back
        /// as "Unknown".
        /// </summary>
        [XmlAttribute("type")]
        public string FieldTypeXml
        {
            get { return FieldType.Name; }
            set { FieldType = FieldType.Parse(value); }
        }

        [XmlIgnore]
        public FieldType FieldType { get; set; }

        /// <summary>
        /// Excluded from XML, so a round trip through the serializer drops it. The copy constructor
        /// does keep it.
        /// </summary>
        [XmlIgnore]
        public string DateTimeFormat { get; set; }

        [XmlElement("Label")]
        public string Label { get; set; }

        [XmlElement("Hint")]
        public string Hint { get; set; }

        [XmlElement("DefaultValue")]
        public string DefaultValue { get; set; }

        [XmlArray("Choices")]
        [XmlArrayItem("Choice", typeof(FieldChoiceInfo))]
        public List<FieldChoiceInfo> Choices { get; set; }

        /// <summary>
        /// True once at least one choice is present. It is computed from Choices and is never
        /// serialized.
        /// </summary>
        [XmlIgnore]
        public bool HasChoices
        {
            get { return Choices.Count != 0; }
        }

        /// <summary>
        /// Shows the element alone when Label is empty, otherwise both. For example, element
        /// "number" with label "Number" gives "number, (Number)".
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(Label) ? Element : Element + ", (" + Label + ")";
        }
    }

    /// <summary>
    /// Keeps fields in insertion order, and both lookups return the first match. After duplicate
    /// additions, the earlier entry therefore wins.
    /// </summary>
    public class FieldMap
    {
        private readonly List<FieldInfo> _fields = new List<FieldInfo>();

        public FieldMap(string name)
        {
            SourceName = name;
        }

        public IEnumerable<FieldInfo> Fields => _fields;

        public string SourceName { get; }

        /// <summary>
        /// Adds a renamed copy of each field of the table, leaving the table's own FieldInfo
        /// objects untouched. For example, prefix "inc", element "number", field label "Number" and
        /// table label "Incident" give element "inc_number" and label "Number (Incident)". The copy
        /// keeps type, flags, hint, default value and choices.
        /// </summary>
        public void AddDatabaseViewTable(TableSchema table, string prefix)
        {
            foreach (var field in table.Fields)
            {
                var newField = new FieldInfo(field)
                {
                    Element = $"{prefix}_{field.Element}",
                    Label = $"{field.Label} ({table.Label})",
                };

                _fields.Add(newField);
            }
        }

        /// <summary>
        /// Adds the table's FieldInfo instances themselves, not copies, so later edits to them show
        /// up both here and in the table schema.
        /// </summary>
        public void AddTable(TableSchema table)
        {
            _fields.AddRange(table.Fields);
        }

        /// <summary>
        /// Matches either the element name or the label with a case-sensitive comparison, returning
        /// null when nothing matches. A label equal to another field's element can make an earlier
        /// field shadow the intended one.
        /// </summary>
        public FieldInfo FindField(string identifier)
        {
            return _fields.FirstOrDefault(f => f.Element == identifier || f.Label == identifier);
        }

        /// <summary>
        /// Matches only on element name and returns null when absent.
        /// </summary>
        public FieldInfo FindFieldByElement(string name)
        {
            return _fields.FirstOrDefault(f => f.Element == name);
        }
    }

    /// <summary>
    /// Maps ServiceNow type names and labels to .NET data types. Parse searches the list in order,
    /// so when several entries match, the earlier one is returned.
    /// </summary>
    public class FieldType
    {
        /// <summary>
        /// Each entry is name, display label, then the .NET type that values of that column map to.
        /// IsEncrypted is set only on the two password entries.
        /// </summary>
        private static readonly List<FieldType> FieldTypes = new List<FieldType>
        {
            { new FieldType("boolean", "True/False", typeof(bool)) },
            { new FieldType("choice", "Choice", typeof(string)) },
            { new FieldType("color", "Color", typeof(string)) },
            { new FieldType("currency", "Currency", typeof(decimal)) },
            { new FieldType("decimal", "Decimal", typeof(decimal)) },
            { new FieldType("due_date", "Due Date", typeof(DateTime)) },
            { new FieldType("float", "Floating Point Number", typeof(double)) },
            { new FieldType("glide_date", "Date", typeof(DateTime)) },
            { new FieldType("glide_date_time", "Date/Time", typeof(DateTime)) },
            { new FieldType("glide_duration", "Duration", typeof(TimeSpan)) },
            { new FieldType("glide_time", "Time", typeof(TimeSpan)) },
            { new FieldType("html", "HTML", typeof(string)) },
            { new FieldType("user_image", "Image", typeof(byte)) },
            { new FieldType("integer", "Integer", typeof(int)) },
            { new FieldType("journal", "Journal", typeof(string)) },
            { new FieldType("longint", "Long", typeof(long)) },
            { new FieldType("percent_complete", "Percent Complete", typeof(double)) },
            { new FieldType("price", "Price", typeof(double)) },
            { new FieldType("reference", "Reference", typeof(string)) },
            { new FieldType("string", "String", typeof(string)) },
            { new FieldType("translated_html", "Translated HTML", typeof(string)) },
            { new FieldType("translated_text", "Translated Text", typeof(string)) },
            { new FieldType("url", "URL", typeof(string)) },
            { new FieldType("video", "Video", typeof(byte)) },
            { new FieldType("wiki_text", "Wiki", typeof(string)) },
            { new FieldType("workflow", "Workflow", typeof(string)) },
            { new FieldType("auto_increment", "Auto Increment", typeof(int)) },
            { new FieldType("auto_number", "Auto Number", typeof(string)) },
            { new FieldType("catalog_preview", "Catalog Preview", typeof(string)) },
            { new FieldType("char", "Char", typeof(string)) },
            { new FieldType("collection", "Collection", typeof(string)) },
            { new FieldType("color_display", "Color Display", typeof(string)) },
            { new FieldType("composite_name", "Composite Name", typeof(string)) },
            { new FieldType("compressed", "Compressed", typeof(string)) },
            { new FieldType("conditions", "Conditions", typeof(string)) },
            { new FieldType("condition_string", "Condition String", typeof(string)) },
            { new FieldType("counter", "Counter", typeof(double)) },
            { new FieldType("date", "Other Date", typeof(DateTime)) },
            { new FieldType("datetime", "Basic Date/Time", typeof(DateTime)) },
            { new FieldType("days_of_week", "Days of Week", typeof(string)) },
            { new FieldType("day_of_week", "Day of Week", typeof(int)) },
            { new FieldType("documentation_field", "Documentation Field", typeof(string)) },
            { new FieldType("document_id", "Document ID", typeof(string)) },
            { new FieldType("domain_id", "Domain ID", typeof(string)) },
            { new FieldType("domain_number", "Domain Number", typeof(double)) },
            { new FieldType("email", "Email", typeof(string)) },
            { new FieldType("email_script", "Email Script", typeof(string)) },
            { new FieldType("external_names", "External Names", typeof(string)) },
            { new FieldType("field_list", "Field List", typeof(string)) },
            { new FieldType("field_name", "Field Name", typeof(string)) },
            { new FieldType("glide_list", "List", typeof(string)) },
            { new FieldType("glide_precise_time", "Precise Time", typeof(DateTime)) },
            { new FieldType("glide_var", "Glide Var", typeof(string)) },
            { new FieldType("GUID", "Sys ID", typeof(string)) },
            { new FieldType("GUID", "Sys ID (GUID)", typeof(string)) },
            { new FieldType("int", "Integer String", typeof(string)) },
            { new FieldType("integer_date", "Integer Date", typeof(int)) },
            { new FieldType("integer_time", "Integer Time", typeof(int)) },
            { new FieldType("integer_type", "Integer Type", typeof(int)) },
            { new FieldType("internal_type", "Internal Type", typeof(string)) },
            { new FieldType("ip_address", "IP Address", typeof(string)) },
            { new FieldType("ip_addr", "IP Address (Validated IPV4, IPV6)", typeof(string)) },
            { new FieldType("journal_input", "Journal Input", typeof(string)) },
            { new FieldType("journal_list", "Journal List", typeof(string)) },
            { new FieldType("long", "Long Integer String", typeof(string)) },
            { new FieldType("mask_code", "Mask Code", typeof(string)) },
            { new FieldType("metric_absolute", "Metric Absolute", typeof(double)) },
            { new FieldType("metric_counter", "Metric Counter", typeof(double)) },
            { new FieldType("metric_derive", "Metric Derive", typeof(double)) },
            { new FieldType("metric_gauge", "Metric Gauge", typeof(double)) },
            { new FieldType("mid_config", "MID Server Configuration", typeof(string)) },
            { new FieldType("month_of_year", "Month of Year", typeof(int)) },
            { new FieldType("multi_small", "Multiple Line Small Text Area", typeof(string)) },
            { new FieldType("multi_two_lines", "Two Line Text Area", typeof(string)) },
            { new FieldType("name_values", "Name/Values", typeof(string)) },
            { new FieldType("nl_task_int1", "NL Task Integer 1", typeof(int)) },
            { new FieldType("order_index", "Order Index", typeof(int)) },
            { new FieldType("password", "Password (1 Way Encrypted)", typeof(string)) { IsEncrypted = true } },
            { new FieldType("password2", "Password (2 way Encrypted)", typeof(string)) { IsEncrypted = true } },
            { new FieldType("phone_number", "Phone Number (Unused)", typeof(string)) },
            { new FieldType("ph_number", "Phone Number", typeof(string)) },
            { new FieldType("radio", "Radio Button Choice", typeof(string)) },
            { new FieldType("reference_name", "Reference Name", typeof(string)) },
            { new FieldType("reminder_field_name", "Reminder Field Name", typeof(string)) },
            { new FieldType("repeat_count", "Repeat Count", typeof(int)) },
            { new FieldType("repeat_type", "Repeat Type", typeof(string)) },
            { new FieldType("replication_payload", "Replication Payload", typeof(string)) },
            { new FieldType("schedule_date_time", "Schedule Date/Time", typeof(string)) },
            { new FieldType("script", "Script", typeof(string)) },
            { new FieldType("script_plain", "Script (Plain)", typeof(string)) },
            { new FieldType("slushbucket", "Slush Bucket", typeof(string)) },
            { new FieldType("source_id", "Source ID", typeof(string)) },
            { new FieldType("source_name", "Source Name", typeof(string)) },
            { new FieldType("source_table", "Source Table", typeof(string)) },
            { new FieldType("string_boolean", "String Boolean", typeof(bool)) },
            { new FieldType("sysevent_name", "System Event Name", typeof(string)) },
            { new FieldType("sysrule_field_name", "System Rule Field Name", typeof(string)) },
            { new FieldType("sys_class_name", "System Class Name", typeof(string)) },
            { new FieldType("table_name", "Table Name", typeof(string)) },
            { new FieldType("template_value", "Template Value", typeof(string)) },
            { new FieldType("time", "Basic Time", typeof(DateTime)) },
            { new FieldType("timer", "Timer", typeof(TimeSpan)) },
            { new FieldType("translated", "Translated", typeof(string)) },
            { new FieldType("tree_code", "Tree Code", typeof(string)) },
            { new FieldType("tree_path", "Tree Path", typeof(string)) },
            { new FieldType("user_input", "User Input", typeof(string)) },
            { new FieldType("user_roles", "User Roles", typeof(string)) },
            { new FieldType("variables", "Variables", typeof(string)) },
            { new FieldType("variable_conditions", "Variable Conditions", typeof(string)) },
            { new FieldType("week_of_month", "Week of Month", typeof(int)) },
            { new FieldType("week_of_year", "Week of Year", typeof(int)) },
            { new FieldType("wide_text", "Wide Text", typeof(string)) },
            { new FieldType("wms_job", "WMS Job", typeof(string)) },
            { new FieldType("xml", "XML", typeof(string)) },
            { new FieldType("string_full_utf8", "String (Full UTF-8)", typeof(string)) },
            { new FieldType("data_structure", "Data Structure", typeof(string)) }
        };

        /// <summary>
        /// Returned by Parse when no catalogue entry matches, treating the column as string data.
        /// </summary>
        public static FieldType Unknown = new FieldType("Unknown", "Unknown", typeof(string));

        public FieldType(string name, string label, Type dataType)
        {
            Name = name;
            Label = label;
            DataType = dataType;
        }

        /// <summary>
        /// Tries four keys in a fixed order, each an ordinal, case-sensitive match: label, then
        /// name, then the .NET type's full name, then its short name. For example, "Decimal"
        /// matches the decimal entry by label. "System.Int32" matches nothing until the full-name
        /// step, where the first int entry, "integer", wins. "Boolean" matches only at the last
        /// step, giving "boolean". Anything else, including null, yields Unknown.
        /// </summary>
        public static FieldType Parse(string value)
        {
            var type = FieldTypes.FirstOrDefault(x => x.Label == value);
            if (type != null) return type;

            type = FieldTypes.FirstOrDefault(x => x.Name == value);
            if (type != null) return type;

            type = FieldTypes.FirstOrDefault(x => x.DataType.FullName == value);
            if (type != null) return type;

            type = FieldTypes.FirstOrDefault(x => x.DataType.Name == value);
            return type ?? Unknown;
        }

        public string Name { get; set; }

        public string Label { get; set; }

        public Type DataType { get; set; }

        public bool IsEncrypted { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
