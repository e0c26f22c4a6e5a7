// Stand-in for Windows PowerShell's error records and exceptions.
namespace System.Management.Automation
{
    public enum ErrorCategory
    {
        NotSpecified, OpenError, CloseError, DeviceError, DeadlockDetected, InvalidArgument, InvalidData,
        InvalidOperation, InvalidResult, InvalidType, MetadataError, NotImplemented, NotInstalled, ObjectNotFound,
        OperationStopped, OperationTimeout, SyntaxError, ParserError, PermissionDenied, ResourceBusy, ResourceExists,
        ResourceUnavailable, ReadError, WriteError, FromStdErr, SecurityError, ProtocolError, ConnectionError,
        AuthenticationError, LimitsExceeded, QuotaExceeded, NotEnabled
    }

    public class ErrorCategoryInfo
    {
        public ErrorCategoryInfo(ErrorCategory category) { Category = category; }
        public ErrorCategory Category { get; }
        public override string ToString() => Category.ToString();
    }

    public class ErrorRecord
    {
        /// <summary>
        /// Accepts a null exception in this stub, while PowerShell throws ArgumentNullException for
        /// one.
        /// </summary>
        public ErrorRecord(Exception exception, string errorId, ErrorCategory errorCategory, object targetObject)
        {
            Exception = exception;
            FullyQualifiedErrorId = errorId;
            CategoryInfo = new ErrorCategoryInfo(errorCategory);
            TargetObject = targetObject;
        }

        public Exception Exception { get; }
        public string FullyQualifiedErrorId { get; }
        public ErrorCategoryInfo CategoryInfo { get; }
        public object TargetObject { get; }
        public ErrorDetails ErrorDetails { get; set; }
        public override string ToString() => ErrorDetails?.Message ?? Exception?.Message ?? FullyQualifiedErrorId;
    }

    public class ErrorDetails
    {
        public ErrorDetails(string message) { Message = message; }
        public string Message { get; }
    }

    public class RuntimeException : SystemException
    {
        private readonly ErrorRecord errorRecord;

        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, Exception innerException) : base(message, innerException) { }

        public RuntimeException(string message, Exception innerException, ErrorRecord errorRecord) : base(message, innerException)
        {
            this.errorRecord = errorRecord;
        }

        public virtual ErrorRecord ErrorRecord => errorRecord ?? new ErrorRecord(this, GetType().Name, ErrorCategory.NotSpecified, null);
    }

    public class ParameterBindingException : RuntimeException
    {
        public ParameterBindingException(string message) : base(message) { }
    }

    public class ExtendedTypeSystemException : RuntimeException
    {
        public ExtendedTypeSystemException(string message) : base(message) { }
    }
}
