/*
 * Holds the access key, secret key and region that ActivityBase uses to connect to EC2, grouped as
 * the shared Amazon Web Services settings. Its only design work is a list browser for Region, and
 * Execute does nothing.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using MS = Microsoft.SystemCenter.Orchestrator.Integration;

    [MS.ActivityData("Amazon Web Services")]
    public class Configuration : MS.IActivity
    {
        [MS.ActivityInput("Access Key ID")]
        public string AccessKeyId { get; set; }

        [MS.ActivityInput("Secret Access Key", PasswordProtected = true)]
        public string SecretAccessKey { get; set; }

        [MS.ActivityInput("Region")]
        public string Region { get; set; }

        public void Design(MS.IActivityDesigner designer)
        {
            // A chosen region must equal some RegionEndpoint DisplayName exactly, or
            // CreateAmazonClient rejects it.
            designer.AddInput("Region").WithListBrowser(Options.Regions());
        }

        public void Execute(MS.IActivityRequest request, MS.IActivityResponse response)
        {
        }
    }
}
