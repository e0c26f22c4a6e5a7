/*
 * No member is 0, so default(EncryptionType) matches neither name.
 */
namespace Evmeto.IntegrationPack.SqlServer.Data
{
    public enum EncryptionType
    {
        Deterministic = 1,
        Randomized = 2
    }
}
