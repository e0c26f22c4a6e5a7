/*
 * Problem field definition: the common field shape plus a Required flag.
 */
namespace Evmeto.Freshservice.Core.Service.RestData
{
    class ProblemField : FreshserviceField
    {
        public bool Required { get; set; }
    }
}
