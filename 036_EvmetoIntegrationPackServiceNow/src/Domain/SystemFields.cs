namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Names of system fields.
    /// </summary>
    public static class SystemFields
    {
        /// <summary>
        /// The identifier
        /// </summary>
        public const string SysId = "sys_id";

        /// <summary>
        /// The topic
        /// </summary>
        public const string Topic = "topic";

        /// <summary>
        /// The agent
        /// </summary>
        public const string Agent = "agent";

        /// <summary>
        /// The source
        /// </summary>
        public const string Source = "source";

        /// <summary>
        /// The name
        /// </summary>
        public const string Name = "name";

        /// <summary>
        /// The payload
        /// </summary>
        public const string Payload = "payload";        
  
        /// <summary>
        /// The creation date time
        /// </summary>
        public const string SysCreatedOn = "sys_created_on";

        /// <summary>
        /// The last update date time
        /// </summary>
        public const string SysUpdatedOn = "sys_updated_on";

        /// <summary>
        /// The mod count
        /// </summary>
        public const string SysModCount = "sys_mod_count";
    }
}
