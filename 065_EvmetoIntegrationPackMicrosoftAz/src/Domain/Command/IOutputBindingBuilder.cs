/*
 * To(name) yields an OutputBinding. OutputSerializeType defaults to None, which is its first and
 * zero value.
 */
namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public interface IOutputBindingBuilder
    {
        OutputBinding To(string name);
    }
    
    public enum OutputSerializeType
    {
        None,
        Json,
        Csv
    }
}
