/*
 * Retrieves users through the domain mapper by direct lookup or by a list query. In ListTeams, the
 * ID set maps each UserId to GetUser. Otherwise the Default-set parameters are copied onto the
 * list options, along with an advanced search built from Filters. ProcessRecord then writes the
 * resulting users one per record.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [System.Management.Automation.Cmdlet("Get", "HaloItsmUser", DefaultParameterSetName = "Default")]
    [System.Management.Automation.OutputType(typeof(User))]
    public sealed class GetUserCommand : HaloItsmCommandBase
    {
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int? ClientId { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public System.Management.Automation.SwitchParameter Descending { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int? DepartmentId { get; set; }

        /// <summary>
        /// Null is rejected at binding but an empty array is allowed; when Filters is not supplied
        /// at all, the property stays null.
        /// </summary>
        [System.Management.Automation.ValidateNotNull]
        [System.Management.Automation.AllowEmptyCollection]
        [SmartParameter(UseFilterExpression = true)]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public System.Management.Automation.PSObject[] Filters { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public System.Management.Automation.SwitchParameter IncludeInactive { get; set; }

        [SmartParameter]
        [System.Management.Automation.ValidateNotNullOrEmpty]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string OrderBy { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int? SiteId { get; set; }

        /// <summary>
        /// This parameter is mandatory in the ID set, and the ID alias lets piped objects bind
        /// through an ID property as well as UserId.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.Alias("ID")]
        [System.Management.Automation.Parameter(ParameterSetName = "ID", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public int[] UserId { get; set; }

        /// <summary>
        /// Without range validation any int reaches the options; the base DefaultLimit applies when
        /// the parameter is omitted.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int Limit { get; set; } = DefaultLimit;

        private IEnumerable<User> ListTeams(IDomainMapper mapper)
        {
            // GetUser runs lazily for each ID, during WriteObject's enumeration.
            if (ParameterSetName == "ID")
                return UserId.Select(mapper.GetUser);

            return mapper.ListUsers(options =>
            {
                options.Limit = Limit;
                options.SiteId = SiteId;
                options.ClientId = ClientId;
                options.Descending = Descending;
                options.DepartmentId = DepartmentId;
                options.IncludeInactive = IncludeInactive;
                // OrderBy is converted with GetJsonName for the User type.
                options.OrderBy = OrderBy.GetJsonName<User>();
                // The null-conditional leaves AdvancedSearch null when Filters was omitted, while
                // an empty array still goes through BuildAdvancedQuery for User.
                options.AdvancedSearch = Filters?.BuildAdvancedQuery<User>();
            });
        }

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            var teams = ListTeams(mapper);
            WriteObject(teams, true);
        }
    }
}
