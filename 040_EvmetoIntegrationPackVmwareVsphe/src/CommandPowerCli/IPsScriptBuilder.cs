/*
 * Declares paired builders: each Format method returns script text and each Build method returns a
 * name-to-value argument dictionary, for a configured script and for connect and disconnect.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    interface IPsScriptBuilder
    {
        string FormatScript(ScriptConfig scriptConfig, string script);

        string FormatConnectScript();

        string FormatDisconnectScript();

        IDictionary<string, object> BuildArguments(ScriptConfig scriptConfig);

        IDictionary<string, object> BuildConnectArguments();

        IDictionary<string, object> BuildDisconnectArguments();
    }
}
