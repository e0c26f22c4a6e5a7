/*
 * Maps ServiceNow field type names to a display label and the .NET type used to hold their values.
 * A fixed private static table holds one instance per known type. Parse resolves a string against
 * it by label, then by name, then by the CLR type's full name, then by its short name, and returns
 * the shared Unknown instance when nothing matches. FieldInfo uses Parse to read the type
 * attribute of cached XML and writes Name back out, so a type read by label or CLR type name is
 * saved under its ServiceNow name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    /// <summary>
    /// Instances are mutable, and the ones Parse returns are the very objects stored in the static
    /// table, so setting Name, Label or DataType on a parsed type changes it for every field that
    /// holds it and for every later Parse call.
    /// </summary>
    public class FieldType
    {
        /// <summary>
        /// Order matters because Parse takes the first match at each stage. In the lookups by CLR
        /// type the earliest entry with that type wins: "System.String" gives choice, "Int32" gives
        /// integer, "Double" gives currency, "DateTime" gives due_date, "Byte" gives user_image and
        /// "Boolean" gives boolean. The long and longint entries share the label "Long", so parsing
        /// "Long" always yields long, and longint is reached only by its name. The glide_duration
        /// entry holds values as GlideDuration, which converts between ServiceNow duration text and
        /// TimeSpan.
        /// </summary>
        private static readonly List<FieldType> FieldTypes = new List<FieldType>
                                                             {
                                                                 new FieldType("boolean", "True/False", typeof(bool)),
                                                                 new FieldType("choice", "Choice", typeof(string)),
                                                                 new FieldType("color", "Color", typeof(string)),
                                                                 new FieldType("currency", "Currency", typeof(double)),
                                                                 new FieldType("decimal", "Decimal", typeof(decimal)),
                                                                 new FieldType("due_date", "Due Date", typeof(DateTime)),
                                                                 new FieldType("float", "Floating Point Number", typeof(double)),
                                                                 new FieldType("glide_date", "Date", typeof(DateTime)),
                                                                 new FieldType("glide_date_time", "Date/Time", typeof(DateTime)),
                                                                 new FieldType("glide_duration", "Duration", typeof(GlideDuration)),
                                                                 new FieldType("glide_time", "Time", typeof(GlideTime)),
                                                                 new FieldType("html", "HTML", typeof(string)),
                                                                 new FieldType("user_image", "Image", typeof(byte)),
                                                                 new FieldType("integer", "Integer", typeof(int)),
                                                                 new FieldType("journal", "Journal", typeof(string)),
                                                                 new FieldType("percent_complete", "Percent Complete", typeof(double)),
                                                                 new FieldType("price", "Price", typeof(double)),
                                                                 new FieldType("reference", "Reference", typeof(string)),
                                                                 new FieldType("string", "String", typeof(string)),
                                                                 new FieldType("translated_html", "Translated HTML", typeof(string)),
                                                                 new FieldType("translated_text", "Translated Text", typeof(string)),
                                                                 new FieldType("url", "URL", typeof(string)),
                                                                 new FieldType("video", "Video", typeof(byte)),
                                                                 new FieldType("wiki_text", "Wiki", typeof(string)),
                                                                 new FieldType("workflow", "Workflow", typeof(string)),
                                                                 new FieldType("auto_increment", "Auto Increment", typeof (int)),
                                                                 new FieldType("auto_number", "Auto Number", typeof (string)),
                                                                 new FieldType("catalog_preview", "Catalog Preview", typeof (string)),
                                                                 new FieldType("char", "Char", typeof (string)),
                                                                 new FieldType("collection", "Collection", typeof (string)),
                                                                 new FieldType("color_display", "Color Display", typeof (string)),
                                                                 new FieldType("composite_name", "Composite Name", typeof (string)),
                                                                 new FieldType("compressed", "Compressed", typeof (string)),
                                                                 new FieldType("conditions", "Conditions", typeof (string)),
                                                                 new FieldType("condition_string", "Condition String", typeof (string)),
                                                                 new FieldType("counter", "Counter", typeof (double)),
                                                                 new FieldType("date", "Other Date", typeof (DateTime)),
                                                                 new FieldType("datetime", "Basic Date/Time", typeof (DateTime)),
                                                                 new FieldType("days_of_week", "Days of Week", typeof (string)),
                                                                 new FieldType("day_of_week", "Day of Week", typeof (int)),
                                                                 new FieldType("documentation_field", "Documentation Field", typeof (string)),
                                                                 new FieldType("document_id", "Document ID", typeof (string)),
                                                                 new FieldType("domain_id", "Domain ID", typeof (string)),
                                                                 new FieldType("domain_number", "Domain Number", typeof (double)),
                                                                 new FieldType("email", "Email", typeof (string)),
                                                                 new FieldType("email_script", "Email Script", typeof (string)),
                                                                 new FieldType("external_names", "External Names", typeof (string)),
                                                                 new FieldType("field_list", "Field List", typeof (string)),
                                                                 new FieldType("field_name", "Field Name", typeof (string)),
                                                                 new FieldType("glide_list", "List", typeof (string)),
                                                                 new FieldType("glide_precise_time", "Precise Time", typeof (DateTime)),
                                                                 new FieldType("glide_var", "Glide Var", typeof (string)),
                                                                 new FieldType("GUID", "Sys ID", typeof (string)),
                                                                 new FieldType("int", "Integer String", typeof (string)),
                                                                 new FieldType("integer_date", "Integer Date", typeof (int)),
                                                                 new FieldType("integer_time", "Integer Time", typeof (int)),
                                                                 new FieldType("integer_type", "Integer Type", typeof (int)),
                                                                 new FieldType("internal_type", "Internal Type", typeof (string)),
                                                                 new FieldType("ip_address", "IP Address", typeof (string)),
                                                                 new FieldType("ip_addr", "IP Address (Validated IPV4, IPV6)", typeof (string)),
                                                                 new FieldType("journal_input", "Journal Input", typeof (string)),
                                                                 new FieldType("journal_list", "Journal List", typeof (string)),
                                                                 new FieldType("long", "Long", typeof (long)),
                                                                 new FieldType("longint", "Long", typeof (long)),
                                                                 new FieldType("mask_code", "Mask Code", typeof (string)),
                                                                 new FieldType("metric_absolute", "Metric Absolute", typeof (double)),
                                                                 new FieldType("metric_counter", "Metric Counter",typeof (double)),
                                                                 new FieldType("metric_derive", "Metric Derive", typeof (double)),
                                                                 new FieldType("metric_gauge", "Metric Gauge", typeof (double)),
                                                                 new FieldType("mid_config", "MID Server Configuration", typeof (string)),
                                                                 new FieldType("month_of_year", "Month of Year", typeof (int)),
                                                                 new FieldType("multi_small", "Multiple Line Small Text Area", typeof (string)),
                                                                 new FieldType("multi_two_lines", "Two Line Text Area", typeof (string)),
                                                                 new FieldType("name_values", "Name/Values", typeof (string)),
                                                                 new FieldType("nl_task_int1", "NL Task Integer 1", typeof (int)),
                                                                 new FieldType("order_index", "Order Index", typeof (int)),
                                                                 new FieldType("password", "Password (1 Way Encrypted)", typeof (string)),
                                                                 new FieldType("password2", "Password (2 way Encrypted)", typeof (string)),
                                                                 new FieldType("phone_number", "Phone Number (Unused)", typeof (string)),
                                                                 new FieldType("ph_number", "Phone Number", typeof (string)),
                                                                 new FieldType("radio", "Radio Button Choice", typeof (string)),
                                                                 new FieldType("reference_name", "Reference Name", typeof (string)),
                                                                 new FieldType("reminder_field_name", "Reminder Field Name", typeof (string)),
                                                                 new FieldType("repeat_count", "Repeat Count", typeof (int)),
                                                                 new FieldType("repeat_type", "Repeat Type", typeof (string)),
                                                                 new FieldType("replication_payload", "Replication Payload", typeof (string)),
                                                                 new FieldType("schedule_date_time", "Schedule Date/Time", typeof (string)),
                                                                 new FieldType("script", "Script", typeof (string)),
                                                                 new FieldType("script_plain", "Script (Plain)", typeof (string)),
                                                                 new FieldType("slushbucket", "Slush Bucket", typeof (string)),
                                                                 new FieldType("source_id", "Source ID", typeof (string)),
                                                                 new FieldType("source_name", "Source Name",typeof (string)),
                                                                 new FieldType("source_table", "Source Table", typeof (string)),
                                                                 new FieldType("string_boolean", "String Boolean", typeof (bool)),
                                                                 new FieldType("sysevent_name", "System Event Name", typeof (string)),
                                                                 new FieldType("sysrule_field_name", "System Rule Field Name", typeof (string)),
                                                                 new FieldType("sys_class_name", "System Class Name", typeof (string)),
                                                                 new FieldType("table_name", "Table Name", typeof (string)),
                                                                 new FieldType("template_value", "Template Value", typeof (string)),
                                                                 new FieldType("time", "Basic Time", typeof (DateTime)),
                                                                 new FieldType("timer", "Timer", typeof (DateTime)),
                                                                 new FieldType("translated", "Translated", typeof (string)),
                                                                 new FieldType("tree_code", "Tree Code", typeof (string)),
                                                                 new FieldType("tree_path", "Tree Path", typeof (string)),
                                                                 new FieldType("user_input", "User Input", typeof (string)),
                                                                 new FieldType("user_roles", "User Roles", typeof (string)),
                                                                 new FieldType("variables", "Variables", typeof (string)),
                                                                 new FieldType("variable_conditions", "Variable Conditions", typeof (string)),
                                                                 new FieldType("week_of_month", "Week of Month", typeof (int)),
                                                                 new FieldType("wide_text", "Wide Text", typeof (string)),
                                                                 new FieldType("wms_job", "WMS Job",typeof (string)),
                                                                 new FieldType("xml", "XML", typeof (string)),
                                                             };

        /// <summary>
        /// Parse returns this for any unmatched input, including null and wrongly cased text such
        /// as "STRING". Its Name "Unknown" is not in the table, yet Parse("Unknown") still falls
        /// through to this same instance, so it survives a FieldInfo XML round trip.
        /// </summary>
        public static FieldType Unknown = new FieldType("Unknown", "Unknown", typeof(string));

        /// <summary>
        /// A type built here is standalone: Parse never returns it, because it searches only the
        /// private table, which nothing adds to after static initialization.
        /// </summary>
        public FieldType(string name, string label, Type dataType)
        {
            Name = name;
            Label = label;
            DataType = dataType;
        }

        /// <summary>
        /// Every comparison uses == and so is ordinal and case-sensitive. For example, "Date"
        /// matches the label of glide_date at the first stage; "date" matches no label but matches
        /// the name of the entry labelled "Other Date"; "System.DateTime" matches nothing until the
        /// third stage and yields due_date. With null, no label, name or type name is null, so
        /// every stage fails and Unknown is returned.
        /// </summary>
        public static FieldType Parse(string value)
        {
            FieldType type;

            // Start by trying label
            type = FieldTypes.FirstOrDefault(x => x.Label == value);
            if (type != null)
            {
                // For example, "Floating Point Number" returns float here.
                return type;
            }

            // Try name
            type = FieldTypes.FirstOrDefault(x => x.Name == value);
            if (type != null)
            {
                // For example, "glide_date_time" returns here, because no label is spelled that
                // way.
                return type;
            }

            // Try the datatype in case something is passing us that
            type = FieldTypes.FirstOrDefault(x => x.DataType.FullName == value);
            if (type != null)
            {
                // For example, "System.Decimal" gives decimal, and "System.Double" gives currency,
                // the first double entry, not float.
                return type;
            }

            // Finally, try the type name in case something is passing us that
            type = FieldTypes.FirstOrDefault(x => x.DataType.Name == value);
            if (type != null)
            {
                // For example, "Int64" gives long, and "GlideDuration" gives glide_duration
                // through its short type name.
                return type;
            }

            return Unknown;
        }

        /// <summary>
        /// FieldInfo persists this and ToString returns it, so changing a name in the table changes
        /// what is written to cached XML and what older XML parses to.
        /// </summary>
        public string Name { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// The last two stages of Parse compare input against this type's FullName and then its
        /// Name.
        /// </summary>
        public Type DataType { get;set; }

        /// <summary>
        /// Formatting a type shows its name, for example "glide_date_time", not its label.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
