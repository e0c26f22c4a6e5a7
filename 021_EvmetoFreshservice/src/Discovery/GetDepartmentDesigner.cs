/*
 * Designs the get-department activity. A "Search By" discovery, which defaults to "Department
 * Name", decides whether a name, a department ID or nothing is asked for after the mandatory
 * Connection. Each department field with CanGet set becomes a dynamic output. The option strings
 * must match the case labels in GetDepartmentFinalizer, which picks the parameter set from the
 * same value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.Freshservice.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetDepartmentDesigner : FreshserviceDesigner
    {
        private static readonly List<string> SearchByOptions = Domain.Names.Discovery.SearchByOptionsDepartment.List;

        /// <summary>
        /// Serves as both the default selection and a case label, so changing it changes both.
        /// </summary>
        private const string DepartmentName = "Department Name";

        public GetDepartmentDesigner(IDesignContext context, IFreshservice service) 
            : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            // Must run before DesignParams, which needs the resolved selection.
            string searchBy = DesignSearchBy();
            DesignParams(searchBy);
            DesignDynamicOutputs(GetDepartmentFields);
        }

        private void DesignParams(string searchBy)
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            switch (searchBy)
            {
                case DepartmentName:
                    Context.AddParameter("Name").WithDataType(typeof(string)).IsMandatory(true);
                    break;
                case "Department ID":
                    // DepartmentId is typed long, while the Name lookup is a string.
                    Context.AddParameter("DepartmentId").WithDataType(typeof(long)).IsMandatory(true);
                    break;
                // Listing all departments needs no lookup value, so only Connection is added.
                case "All Departments":
                    break;
                // An unknown selection throws rather than designing an activity with no lookup
                // parameter.
                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private string DesignSearchBy()
        {
            string result = Context.GetSelectionOrDefault("Search By", DepartmentName);
            Context.AddDiscovery("Search By").WithOptions(SearchByOptions).WithValue(result);
            return result;
        }

        /// <summary>
        /// Queries the service again on every read and keeps only the fields with CanGet set.
        /// </summary>
        private List<FieldInfo> GetDepartmentFields => Service.GetDepartmentFields().Where(f => f.CanGet).ToList();
    }
}
