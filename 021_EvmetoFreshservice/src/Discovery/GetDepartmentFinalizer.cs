/*
 * Chooses the get-department parameter set from the stored "Search By" value. "Department Name"
 * maps Name into "ByName", "Department ID" maps DepartmentId into "ById", and "All Departments"
 * uses "Default" with Connection only. These strings must stay identical to the options
 * GetDepartmentDesigner offers.
 */
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetDepartmentFinalizer : FreshserviceFinalizer
    {
        public GetDepartmentFinalizer(IFinalizeContext context, IFreshservice service) 
            : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            string searchBy = GetPropertyValue("Search By");

            switch (searchBy)
            {
                // Written as a literal here, while the designer uses its DepartmentName constant;
                // both must hold the same text.
                case "Department Name":
                    Context.UseParameterSet("ByName")
                           .SetParameter("Connection")
                           .ToParameter("Connection")
                           .SetParameter("Name")
                           .ToParameter("Name");
                    break;
                case "Department ID":
                    Context.UseParameterSet("ById")
                           .SetParameter("Connection")
                           .ToParameter("Connection")
                           .SetParameter("DepartmentId")
                           .ToParameter("DepartmentId");
                    break;
                case "All Departments":
                    Context.UseParameterSet("Default")
                           .SetParameter("Connection")
                           .ToParameter("Connection");
                    break;
                // Any other value throws, so a new search option needs a case here as well as in
                // the designer.
                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }
    }
}
