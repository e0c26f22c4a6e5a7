/*
 * Table-name constants for attachments and attachment documents, table and dictionary metadata,
 * documentation, choices, properties, the ECC queue, database views and their tables, users,
 * scripted web services with their inputs and outputs, transform maps and entries, and import set
 * rows, so that queries share one spelling.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public static class SystemTables
    {
        public const string Attachment = "sys_attachment";
        public const string AttachmentDocument = "sys_attachment_doc";
        public const string SysDbObject = "sys_db_object";
        public const string SysDictionary = "sys_dictionary";
        public const string SysDocumentation = "sys_documentation";
        public const string SysChoice = "sys_choice";
        public const string SysProperties = "sys_properties";
        public const string Queue = "ecc_queue";
        public const string DatabaseViews = "sys_db_view";
        public const string DatabaseViewTable = "sys_db_view_table";
        public const string SysUsers = "sys_user";
        public const string ScriptedWebServices = "sys_web_service";
        public const string ScriptedWebServiceInputs = "sys_web_service_input";
        public const string ScriptedWebServiceOutputs = "sys_web_service_output";
        public const string TransformMap = "sys_transform_map";
        public const string TransformEntry = "sys_transform_entry";
        public const string ImportSetRow = "sys_import_set_row";
    }
}
