/*
 * Two encryption kinds numbered from 1, so the default value 0 matches neither.
 */
namespace Evmeto.SqlServer.Domain
{
    public enum EncryptionType
	{
		Deterministic = 1,
		Randomized = 2
	}
}
