/*
 * Supplies a fixed descriptor set for departments: description, ID and name. Each one can be
 * retrieved, but none can be created or updated.
 */
using System.Collections.Generic;
using Evmeto.Freshservice.Core.Data;

namespace Evmeto.Freshservice.Core.Service.FieldProvider
{
    internal class DepartmentFieldProvider
    {
        /// <summary>
        /// Contains no choices and no custom fields, so nothing here needs filling at run time.
        /// </summary>
        private static readonly IList<FieldInfo> StaticFields =
            new List<FieldInfo>
            {
                new FieldInfo
                {
                    Name = "description",
                    Label = "Description",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = false,
                    CanCreate = false,
                    Description = "Description of the department."
                },
                new FieldInfo
                {
                    Name = "id",
                    Label = "ID",
                    Type = typeof(long),
                    CanGet = true,
                    CanUpdate = false,
                    CanCreate = false,
                    Description = "Department unique ID"
                },
                new FieldInfo
                {
                    Name = "name",
                    Label = "Name",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = false,
                    CanCreate = false,
                    Description = "Name of the department."
                }
            };

        /// <summary>
        /// Returns the same list instance on every call, so a change a caller makes to it is seen
        /// by all later callers.
        /// </summary>
        internal static IList<FieldInfo> GetDepartmentFields()
        {
            return StaticFields;
        }
    }
}
