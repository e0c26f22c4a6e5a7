/*
 * Presents a VropsServiceConfiguration as the pack's connection settings. Each input property
 * reads and writes straight through to the wrapped configuration, and ServiceConfiguration returns
 * that wrapped configuration.
 */
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity
{
    [ActivityData(Strings.VmwareVropsConfiguration)]
    public class VropsConfiguration
    {
        private readonly VropsServiceConfiguration _serviceConfiguration;

        public VropsConfiguration()
        {
            // The parameterless constructor starts from a new configuration for the inputs to
            // fill.
            _serviceConfiguration = new VropsServiceConfiguration();
        }

        public VropsConfiguration(VropsServiceConfiguration serviceConfiguration)
        {
            // The given configuration is stored without a null check, and every property below
            // dereferences it.
            _serviceConfiguration = serviceConfiguration;
        }


        public VropsServiceConfiguration ServiceConfiguration => _serviceConfiguration;

        [ActivityInput(Strings.ServerUrl)]
        public string ServerUrl
        {
            get => _serviceConfiguration.ServerUrl;
            set => _serviceConfiguration.ServerUrl = value;
        }

        [ActivityInput(Strings.Username)]
        public string Username
        {
            get => _serviceConfiguration.Username;
            set => _serviceConfiguration.Username = value;
        }

        [ActivityInput(Strings.Password, PasswordProtected = true)]
        public string Password
        {
            get => _serviceConfiguration.Password;
            set => _serviceConfiguration.Password = value;
        }

        [ActivityInput(Strings.SkipCertificateValidation, Default = false)]
        public bool SkipCertificateValidation
        {
            get => _serviceConfiguration.SkipCertificateValidation;
            set => _serviceConfiguration.SkipCertificateValidation = value;
        }
    }
}
