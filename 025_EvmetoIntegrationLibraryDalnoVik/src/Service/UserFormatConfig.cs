namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>
    /// Stores the date format as given and converts lowercase "mm" to month "MM" when read.
    /// </summary>
    public class UserFormatConfig
    {
        private string _dateFormat;

        public const string DateFormatDefault = "mm/dd/yy";

        public UserFormatConfig()
        {
            // Mutating property to force mm -> MM conversion
            DateFormat = DateFormatDefault;
        }

        /// <summary>
        /// Example: the default gives "MM/dd/yy HH:mm:ss".
        /// </summary>
        public string DateTimeFormat => DateFormat + " HH:mm:ss";

        /// <summary>
        /// The expected format for dates in request parameters or responses from the server.
        /// Expected values 'dd/mm/yy' or 'mm/dd/yy'.
        /// </summary>
        public string DateFormat
        {
            // Force mm to MM to ensure cross-culture compatibility
            get => _dateFormat.Replace("mm", "MM");

            set => _dateFormat = value;
        }
    }
}
