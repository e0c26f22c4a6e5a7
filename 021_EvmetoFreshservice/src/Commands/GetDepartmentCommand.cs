/*
 * Gets departments as PSObjects by ID or by name, or lists all of them when no selector is given.
 * Each output is built from the department fields marked CanGet.
 */
using Evmeto.Freshservice.Core.Data;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Freshservice.Commands
{
    /// <remarks>
    /// https://api.freshservice.com/#view_all_departments
    /// </remarks>
    [Cmdlet(VerbsCommon.Get, "FreshserviceDepartment", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetDepartmentCommand : FreshserviceCommand
    {
        [Parameter(ParameterSetName = "ByName", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Name { get; set; }

        /// <summary>
        /// The ID alias lets piped objects with an ID property bind here by property name; values
        /// below 1 fail binding.
        /// </summary>
        [Parameter(ParameterSetName = "ById", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, long.MaxValue)]
        [Alias("ID")]
        public long[] DepartmentId { set; get; }

        /// <summary>
        /// A call with only Connection selects the "Default" set and reaches the default branch.
        /// </summary>
        protected override void ProcessFreshserviceRecord()
        {
            switch (ParameterSetName)
            {
                case "ById":
                    GetDepartment(DepartmentId);
                    break;

                case "ByName":
                    GetDepartment(Name);
                    break;

                default:
                    GetDepartments();
                    break;
            }
        }

        /// <summary>
        /// The field list is read once and reused for every ID in the array, so @(3, 4) costs one
        /// field lookup and two department lookups.
        /// </summary>
        private void GetDepartment(long[] departmentId)
        {
            var fields = GetDepartmentFields();

            foreach (var id in departmentId)
            {
                var department = Service.GetDepartment(id);
                var departmentPso = ToPsObject(department, fields);
                WriteObject(departmentPso);
            }
        }

        private void GetDepartment(string name)
        {
            var fields = GetDepartmentFields();

            var departments = Service.GetDepartments(name).ToList();
            // A name with no match throws with the name in the message, while the unfiltered
            // listing just writes nothing.
            if (!departments.Any())
            {
                throw new RuntimeException($"Department {name} not found.");
            }

            WriteObjects(fields, departments);
        }

        private void GetDepartments()
        {
            var fields = GetDepartmentFields();
            var departments = Service.GetDepartments();
            WriteObjects(fields, departments);
        }

        private System.Collections.Generic.List<FieldInfo> GetDepartmentFields()
        {
            var departmentFieldInfos = Service.GetDepartmentFields().Where(f => f.CanGet).ToList();
            return departmentFieldInfos;
        }
    }
}
