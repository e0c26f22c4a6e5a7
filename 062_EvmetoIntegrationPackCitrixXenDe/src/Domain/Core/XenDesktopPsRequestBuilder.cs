/*
 * Request builders that add an AdminAddress parameter, taken from the constructor, before any
 * other parameter. The limited-get variant also sets MaxRecordCount.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class XenDesktopPsRequestBuilder : PsRequestBuilder
    {
        public XenDesktopPsRequestBuilder(string commandName, string adminAddress) : base(commandName)
        {
            Request.AddParameter("AdminAddress", adminAddress);
        }
    }

    public class XenDesktopLimitedGetPsRequestBuilder : PsRequestBuilder
    {
        public XenDesktopLimitedGetPsRequestBuilder(string commandName, string adminAddress) : base(commandName)
        {
            Request.AddParameter("AdminAddress", adminAddress);
            // int.MaxValue, 2147483647, is the highest record cap an int parameter can take.
            Request.AddParameter("MaxRecordCount", int.MaxValue);
        }
    }
}
