namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Names of system tables.
    /// </summary>
    public static class SystemTables
    {
        /// <summary>
        /// The attachment
        /// </summary>
        public const string Attachment = "sys_attachment";
        
        /// <summary>
        /// The attachment document
        /// </summary>
        public const string AttachmentDocument = "sys_attachment_doc";

        /// <summary>
        /// The system database object table
        /// </summary>
        public const string SysDbObject = "sys_db_object";

        /// <summary>
        /// The system dictionary table.
        /// </summary>
        public const string SysDictionary = "sys_dictionary";

        /// <summary>
        /// The system documentation table.
        /// </summary>
        public const string SysDocumentation = "sys_documentation";

        /// <summary>
        /// The system choice table.
        /// </summary>
        public const string SysChoice = "sys_choice";

        /// <summary>
        /// The system properties table.
        /// </summary>
        public const string SysProperties = "sys_properties";

        /// <summary>
        /// The queue table, named ecc_queue on the server. Like the other constants here, this
        /// value is used as a literal table name, so it must match the server's name exactly;
        /// changing it makes every caller address a different table.
        /// </summary>
        public const string Queue = "ecc_queue";

        /// <summary>
        /// The database view table
        /// </summary>
        public const string DatabaseViews = "sys_db_view";

        /// <summary>
        /// The database view tables table
        /// </summary>
        public const string DatabaseViewTable = "sys_db_view_table";

        /// <summary>
        /// The system users
        /// </summary>
        public const string SysUsers = "sys_user";
        
        /// <summary>
        /// The scripted web services table.
        /// </summary>
        public const string ScriptedWebServices = "sys_web_service";

        /// <summary>
        /// The scripted web service inputs.
        /// </summary>
        public const string ScriptedWebServiceInputs = "sys_web_service_input";

        /// <summary>
        /// The scripted web service outputs.
        /// </summary>
        public const string ScriptedWebServiceOutputs = "sys_web_service_output";

        /// <summary>
        /// The table containing transform map records.
        /// </summary>
        public const string TransformMap = "sys_transform_map";

        /// <summary>
        /// The table containing transform map entries.
        /// </summary>
        public const string TransformEntry = "sys_transform_entry";

        /// <summary>
        /// The table containing import set rows.
        /// </summary>
        public const string ImportSetRow = "sys_import_set_row";
    }
}
