/*
 * Publisher that publishes nothing, returned by commands without outputs so that
 * ActivityCommand.Execute can still call Publish.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public class NullPublisher : IPublisher
  {
    public void Publish(IActivityResponse response)
    {
    }

    public void Publish(IActivityResponse response, IFilterCollection filters)
    {
    }
  }
}
