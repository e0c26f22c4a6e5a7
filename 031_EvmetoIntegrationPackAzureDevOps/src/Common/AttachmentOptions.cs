/*
 * Lists the three modes ITfsClient.SaveAttachment accepts as its last argument.
 */
namespace Evmeto.IntegrationPack.Azure.DevOps.Common
{
    public enum AttachmentOptions
    {
        Rename,
        Overwrite,
        Ignore
    }
}
