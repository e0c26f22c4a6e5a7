/*
 * Builds the file-system locations the integration pack uses from the machine's special folders.
 * Each property is recomputed on every read, so nothing is cached. The client-utils, web-services
 * and time-zone map paths all sit in the same integration pack directory.
 */
using System;
using System.IO;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
{
    public static class HostSystem
    {
        public static string CacheDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evmeto Automation\\Integration Pack for ServiceNow (REST)");
        public static string IntegrationPackDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "Microsoft System Center 2012\\Orchestrator\\Extensions\\Support\\Integration Toolkit\\4FB841B5-60DE-41DD-A32D-5A7FE0DDA334");
        public static string ClientUtilsFileName => "Evmeto.IntegrationPack.ServiceNow.ClientUtils.dll";
        public static string ClientUtilsPath => Path.Combine(IntegrationPackDirectory, ClientUtilsFileName);
        public static string WebServiceEnhancementsPath => Path.Combine(IntegrationPackDirectory, "Microsoft.Web.Services3.dll");
        public static string TimeZoneMapPath => Path.Combine(IntegrationPackDirectory, "WindowsZones.xml");
    }
}
