/*
 * Wraps attachment bytes; DataLength reads Data.Length, so a null array throws when it is read.
 */
namespace Evmeto.ServiceNow.Data
{
    public class ServiceNowAttachmentBlob
    {
        public ServiceNowAttachmentBlob(byte[] data)
        {
            Data = data;
        }
        public byte[] Data { get; }

        public int DataLength => Data.Length;
    }
}
