namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    /// <summary>
    /// Numeric field_type codes read into VariableInfo.FieldType; 5 has no constant, so
    /// GetVariableType returns null for it.
    /// </summary>
    public static class VariableType
    {
        /// <summary>
        /// Field type text
        /// </summary>
        public const int Text = 1;

        /// <summary>
        ///  Field type dropdown
        /// </summary>
        public const int DropDown = 2;

        /// <summary>
        /// Field type checkbox
        /// </summary>
        public const int CheckBox = 3;

        /// <summary>
        /// Field type date
        /// </summary>
        public const int Date = 4;

        /// <summary>
        /// Field type text area
        /// </summary>
        public const int TextArea = 6;

        /// <summary>
        /// Field type user
        /// </summary>
        public const int User = 7;

        /// <summary>
        /// Field type multi select
        /// </summary>
        public const int MultiSelect = 8;

        /// <summary>
        /// Field type attachment
        /// </summary>
        public const int Attachment = 9;
    }
}
