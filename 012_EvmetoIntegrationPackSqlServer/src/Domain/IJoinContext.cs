/*
 * Both methods return the context, so On and Type chain after Join.
 */
namespace Evmeto.IntegrationPack.SqlServer.Domain
{

    public interface IJoinContext
    {
        IJoinContext On(string condition);
        IJoinContext Type(string type);
    }
}
