/*
 * Gives the directory for cached data, a fixed subfolder of the machine-wide common application
 * data folder; the path is only computed, never created here.
 */
using System;
using System.IO;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public static class HostSystem
    {
        public static string CacheDirectory
        {
            get {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Evmeto Automation\Integration Pack for ServiceNow");
            }
        }
    }
}
