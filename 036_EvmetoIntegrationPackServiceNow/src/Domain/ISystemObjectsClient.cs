using System.Collections.Generic;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Wrapper around the sys_db_object table
    /// </summary>
    public interface ISystemObjectsClient
    {
        /// <summary>
        /// Finds all database tables on the server
        /// </summary>
        /// <returns>A collection of tables</returns>
        ICollection<SysDbObject> FindAllTables();
    }
}
