using System;

namespace Evmeto.AutomationPortal.Core.Data
{
    /// <summary>
    /// Record for one service of the portal, as GetServices lists it.
    /// </summary>
    public class Service
    {
        public int Id { get; set; }
        public DateTimeOffset Created { get; set; }
        public DateTimeOffset Updated { get; set; }
        public bool Active { get; set; }
        public bool Deleted { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }
    }
}
