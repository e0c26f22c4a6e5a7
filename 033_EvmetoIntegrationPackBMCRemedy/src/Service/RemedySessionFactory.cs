using Evmeto.IntegrationPack.BMC.Remedy.Interface;

namespace Evmeto.IntegrationPack.BMC.Remedy.Service
{
    /// <summary>
    /// Hands out sessions on the AR System server; each is logged in by Initialize.
    /// </summary>
    public class RemedySessionFactory
    {
        public static readonly RemedySessionFactory Instance = new RemedySessionFactory();

        public IRemedySession CreateSession()
        {
            return new ArApiSession();
        }
    }
}
