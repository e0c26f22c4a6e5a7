/*
 * Exposes Citrix broker operations on users, machines, desktop groups, catalogs, policy rules,
 * sessions and power actions. Each method builds a PsRequest for one broker cmdlet and runs it
 * through the shared PsGateway. Every request is built with the AdminAddress current at that
 * moment. Single-object lookups go through GetFirstResult and return null when nothing is found.
 * Lookups by name and policy-rule listings use the limited-get builder, while lookups by Uid and
 * all changes use the plain builder. The activity Get methods add a filter built from the
 * activity's criteria and can return a partial result with a total count when the gateway throws.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text.RegularExpressions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class XenDesktop
    {
        /// <summary>
        /// Every request goes through this wrapper, which does the request logging.
        /// </summary>
        private readonly PsGateway _psGateway;
        /// <summary>
        /// Used only to warn when the total record count cannot be parsed.
        /// </summary>
        private readonly IActivityLogger _logger;

        public XenDesktop(PsGateway psGateway, IActivityLogger logger)
        {
            _psGateway = psGateway;
            _logger = logger;
        }

        /// <summary>
        /// Read each time a request is built, so a change affects only later calls.
        /// </summary>
        public string AdminAddress
        {
            get; set;
        }
        
        private PsRequest NewRequest(string commandName)
        {
            var requestBuilder = new XenDesktopPsRequestBuilder(commandName, AdminAddress);
            return requestBuilder.Build();

        }

        /// <summary>
        /// Also binds the activity's inputs; only ExecuteGetRequest uses this overload.
        /// </summary>
        private PsRequest NewRequest(string commandName, IEnumerable<InputBinding> inputBindings, ActivityCommand command)
        {
            var requestBuilder = new XenDesktopPsRequestBuilder(commandName, AdminAddress);
            requestBuilder.BindInputs(inputBindings, command);
            return requestBuilder.Build();
        }

        // Used when the Get command cannot return all records without limits
        private PsRequest NewLimitedGetRequest(string commandName)
        {
            var requestBuilder = new XenDesktopLimitedGetPsRequestBuilder(commandName, AdminAddress);
            return requestBuilder.Build();
        }
            
        private PsResponse ExecuteRequest(PsRequest request)
        {
            return _psGateway.ExecuteRequest(request);
        }

        public PsResponse ExecuteScript(string script)
        {
            return _psGateway.ExecuteScript(script);
        }

        private PsObjectCollection ExecuteGetRequest(IEnumerable<InputBinding> inputBindings, IEnumerable<OutputBinding> outputBindings, ActivityCommand command, string psCommand)
        {
            // The filter is built before any request, so an unknown filter name throws without
            // contacting the broker.
            string filter = BuildFilterParameter(outputBindings, command);

            PsRequest getRequest = NewRequest(psCommand, inputBindings, command)
                                        .WithFilter(filter);

            try
            {
                // On success, the total count is left at InvalidTotalRecordCount.
                return new PsObjectCollection(ExecuteRequest(getRequest).Result);
            }
            catch (PsGatewayException ex)
            {
                // This property is read only on the failure path. When it is true, the exception's
                // partial Result is returned together with the total parsed from the message;
                // otherwise the exception is rethrown.
                if (command.GetPropertyValue<bool>("Return Total Record Count"))
                {
                    return new PsObjectCollection(ex.Result, GetTotalRecordCount(ex.Message));
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Example: a message containing "Returned 250 of 1234 items" yields 1234. If there is no
        /// match, -1 is returned without a warning. If the number overflows int, int.Parse throws,
        /// the warning is logged, and -1 is returned.
        /// </summary>
        private int GetTotalRecordCount(string message)
        {
            try
            {
                // Without Multiline, ^ and $ anchor to the whole message and . does not cross line
                // breaks, so the phrase must be in a single-line message (a trailing newline is
                // allowed).
                Regex re = new Regex(@"^.*Returned (\d+) of (\d+) items.*$");
                MatchCollection mc = re.Matches(message);
                if (mc.Count > 0)
                {
                    GroupCollection g = mc[0].Groups;
                    // Group 2 holds the total; group 1, the returned count, is not used.
                    if ((g.Count > 2) && (g[2].Success))
                    {
                        return int.Parse(g[2].Value);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Error retrieving total record count: {0}", ex.Message);
            }
            return PsObjectCollection.InvalidTotalRecordCount;
        }
        
        /// <summary>
        /// Try to retrieve the Get-BrokerUser object of the named user account or returns null if not found
        /// 
        /// This uses Get-BrokerUser rather than New-BrokerUser to avoid incorrectly creating a user with a set of incorrect credentials.
        /// New-BrokerUser does not check uniqueness because it must be able to be called several times to add >1 account to the
        /// same asset. Instead, have New/Remove/Add-User call Get-BrokerUser and only proceed if the user resolves.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public PSObject GetUser(string userName)
        {
            // An "object does not exist" error from the gateway comes back as null, like an empty
            // result.
            PsRequest request = NewLimitedGetRequest("Get-BrokerUser").WithParameter("Name", userName);
            return _psGateway.GetFirstResult(request);
        }

#region Entitlement Policy Rules
        /// <summary>
        /// Add the named user to the access policy rules for the specified desktop group. 
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="groupName"></param>
        public void AddUserToGroupAccessPolicyRules(string userName, string groupName)
        {
            // Each rule gets its own Set request. If there are no rules, nothing happens, unlike
            // the entitlement version, which creates a rule. A failure partway leaves the earlier
            // rules already changed.
            foreach (PSObject rule in GetGroupAccessPolicyRules(groupName))
            {
                AddUserToAccessPolicyRule(userName, rule);
            }
        }

        /// <summary>
        /// Removes the named user from the access policy rules for the specified desktop group. 
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="groupName"></param>
        public void RemoveUserFromGroupAccessPolicyRules(string userName, string groupName)
        {
            // Having no rules is not an error here, unlike
            // RemoveUserFromGroupEntitlementPolicyRules.
            foreach (PSObject rule in GetGroupAccessPolicyRules(groupName))
            {
                RemoveUserFromAccessPolicyRule(userName, rule);
            }
        }

        /// <summary>
        /// Add the named user to the entitlement policy rules for the specified desktop group. 
        /// If no such rule(s) exist they will be created.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="sharedGroupUid"></param>
        public void AddUserToGroupEntitlementPolicyRules(string userName, int sharedGroupUid)
        {
            // The existing rules are read first, and only when there are none is a new rule
            // created that includes just this user.
            PsObjectCollection rules = GetGroupEntitlementPolicyRules(sharedGroupUid);
            if (rules.PsObjects.Count == 0)
            {
                CreateNewEntitlementPolicyRule(sharedGroupUid, userName);
            }
            else
            {
                // Add the user to the existing rules
                foreach (PSObject rule in rules.PsObjects)
                {
                    AddUserToEntitlementPolicyRule(userName, rule);
                }
            }
        }

        /// <summary>
        /// Removes the named user from the entitlement policy rules for the specified desktop group. 
        /// If no such rule(s) exist, an error is thrown.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="sharedGroupUid"></param>
        public void RemoveUserFromGroupEntitlementPolicyRules(string userName, int sharedGroupUid)
        {
            PsObjectCollection rules = GetGroupEntitlementPolicyRules(sharedGroupUid);
            if (rules.PsObjects.Count == 0)
            {
                // Throw if no entitlement rule exists
                throw ExceptionFactory.GroupEntitlementPolicyRulesNotFound(sharedGroupUid);
            }
            // Reached only when there is at least one rule; each rule gets a separate Set request.
            foreach (PSObject rule in rules.PsObjects)
            {
                RemoveUserFromEntitlementPolicyRule(userName, rule);
            }
        }

        public IEnumerable<PSObject> GetGroupAccessPolicyRules(string groupName)
        {
            // The raw Result is returned without a null check or a PsObjectCollection wrapper.
            PsRequest request = NewLimitedGetRequest("Get-BrokerAccessPolicyRule").WithParameter("DesktopGroupName", groupName);
            return ExecuteRequest(request).Result;
        }

        public void AddUserToAccessPolicyRule(string userName, PSObject rule)
        {
            // Access policy rules are addressed by their Name property, whereas entitlement rules
            // are addressed by their integer Uid passed as InputObject.
            PsRequest request = NewRequest("Set-BrokerAccessPolicyRule").WithParameter("Name", rule.GetProperty("Name"))
                                                                        .WithParameter("AddIncludedUsers", userName);

            ExecuteRequest(request);
        }

        public void RemoveUserFromAccessPolicyRule(string userName, PSObject rule)
        {
            PsRequest request = NewRequest("Set-BrokerAccessPolicyRule").WithParameter("Name", rule.GetProperty("Name"))
                                                                        .WithParameter("RemoveIncludedUsers", userName);
            ExecuteRequest(request);
        }
#endregion

        /// <summary>
        /// Get the broker machine object of the specified Uid or returns null if not found.
        /// Note that this uses Get-BrokerMachine; New-BrokerMachine would not return an existing machine object if
        /// one were found.
        /// </summary>
        /// <param name="machineUid"></param>
        /// <returns></returns>
        public PSObject GetMachineByUid(string machineUid)
        {
            // Uid lookups use the plain builder, unlike GetMachineByName.
            PsRequest request = NewRequest("Get-BrokerMachine").WithParameter("Uid", machineUid);
            return _psGateway.GetFirstResult(request);
        }

        /// <summary>
        /// Get the broker machine object of the name name or returns null if not found.
        /// Note that this uses Get-BrokerMachine; New-BrokerMachine would not return an existing machine object if
        /// one were found.
        /// </summary>
        /// <param name="machineName"></param>
        /// <returns></returns>
        public PSObject GetMachineByName(string machineName)
        {
            PsRequest request = NewLimitedGetRequest("Get-BrokerMachine").WithParameter("MachineName", machineName);
            return _psGateway.GetFirstResult(request);
        }

        /// <summary>
        /// Sets the maintenance mode value of the given machine as per the task parameter.
        /// </summary>
        /// <param name="machineName"></param>
        /// <param name="maintenanceModeEnabled"></param>
        public void SetMaintenanceMode(string machineName, bool maintenanceModeEnabled)
        {
            // The bool is passed as the InMaintenanceMode parameter value, so false takes the
            // machine out of maintenance mode.
            PsRequest request = NewRequest("Set-BrokerMachine").WithParameter("MachineName", machineName)
                                                               .WithParameter("InMaintenanceMode", maintenanceModeEnabled);
            ExecuteRequest(request);
        }

        public void StopSession(int sessionUid)
        {
            // The session Uid itself is passed as InputObject.
            PsRequest request = NewRequest("Stop-BrokerSession").WithParameter("InputObject", sessionUid);

            ExecuteRequest(request);
        }

        public PSObject GetDesktopGroupByUid(string groupUid)
        {
            PsRequest request = NewRequest("Get-BrokerDesktopGroup").WithParameter("Uid", groupUid);
            return _psGateway.GetFirstResult(request);
        }

        public PSObject GetDesktopGroupByName(string groupName)
        {
            PsRequest request = NewLimitedGetRequest("Get-BrokerDesktopGroup").WithParameter("Name", groupName);
            return _psGateway.GetFirstResult(request);
        }

        public PSObject GetCatalogByUid(string catalogUid)
        {
            PsRequest request = NewRequest("Get-BrokerCatalog").WithParameter("Uid", catalogUid);
            return _psGateway.GetFirstResult(request);
        }

        public PSObject GetCatalogByName(string catalogName)
        {
            PsRequest request = NewLimitedGetRequest("Get-BrokerCatalog").WithParameter("Name", catalogName);
            return _psGateway.GetFirstResult(request);
        }

        /// <summary>
        /// Get the current set of entitlement policy rules for the specified shared desktop group. This may be empty.
        /// </summary>
        /// <param name="sharedGroupUid"></param>
        /// <returns></returns>
        public PsObjectCollection GetGroupEntitlementPolicyRules(int sharedGroupUid)
        {
            PsRequest request = NewLimitedGetRequest("Get-BrokerEntitlementPolicyRule")
                                    .WithParameter("DesktopGroupUid", sharedGroupUid);

            // No total record count is recovered here; a gateway exception propagates.
            return new PsObjectCollection(ExecuteRequest(request).Result);
        }

        public void CreateNewEntitlementPolicyRule(int sharedGroupUid, string userName)
        {
            // New rules take IncludeUsers, while existing rules are changed with AddIncludedUsers.
            PsRequest request = NewRequest("New-BrokerEntitlementPolicyRule").WithParameter("DesktopGroupUid", sharedGroupUid)
                                                                             .WithParameter("IncludeUsers", userName);
            ExecuteRequest(request);
        }
        
        public void AddUserToEntitlementPolicyRule(string userName, PSObject rule)
        {
            // GetProperty<int> reads the rule's Uid, which identifies the rule to
            // Set-BrokerEntitlementPolicyRule.
            PsRequest request = NewRequest("Set-BrokerEntitlementPolicyRule").WithParameter("InputObject", rule.GetProperty<int>("Uid"))
                                                                             .WithParameter("AddIncludedUsers", userName);
            ExecuteRequest(request);
        }

        public void RemoveUserFromEntitlementPolicyRule(string userName, PSObject rule)
        {
            PsRequest request = NewRequest("Set-BrokerEntitlementPolicyRule").WithParameter("InputObject", rule.GetProperty<int>("Uid"))
                                                                             .WithParameter("RemoveIncludedUsers", userName);
            ExecuteRequest(request);
        }
#region Assign/Remove User to/from Private Desktop or Machine

        public void AssignUserToPrivateDesktop(string userName, string privateDesktopName)
        {
            // Private desktop and machine assignment both use Add-BrokerUser and differ only in
            // the PrivateDesktop or Machine parameter.
            PsRequest request = NewRequest("Add-BrokerUser").WithParameter("Name", userName)
                                                            .WithParameter("PrivateDesktop", privateDesktopName);
            ExecuteRequest(request);
        }

        public void RemoveUserFromPrivateDesktop(string userName, string privateDesktopName)
        {
            PsRequest request = NewRequest("Remove-BrokerUser").WithParameter("Name", userName)
                                                               .WithParameter("PrivateDesktop", privateDesktopName);
            ExecuteRequest(request);
        }

        public void AddUserToMachine(string userName, string machineName)
        {
            PsRequest request = NewRequest("Add-BrokerUser").WithParameter("Name", userName)
                                                            .WithParameter("Machine", machineName);
            ExecuteRequest(request);
        }

        public void RemoveUserFromMachine(string userName, string machineName)
        {
            PsRequest request = NewRequest("Remove-BrokerUser").WithParameter("Name", userName)
                                                               .WithParameter("Machine", machineName);
            ExecuteRequest(request);
        }
#endregion
        #region Get Desktop Group/Catalog/Machine/Session

        public PsObjectCollection GetDesktopGroups(IEnumerable<InputBinding> inputBindings, IEnumerable<OutputBinding> outputBindings, ActivityCommand command)
        {
            // The four Get methods differ only in cmdlet name; filtering and total-count recovery
            // come from ExecuteGetRequest.
            return ExecuteGetRequest(inputBindings, outputBindings, command, "Get-BrokerDesktopGroup");
        }

        public PsObjectCollection GetMachineCatalogs(IEnumerable<InputBinding> inputBindings, IEnumerable<OutputBinding> outputBindings, ActivityCommand command)
        {
            return ExecuteGetRequest(inputBindings, outputBindings, command, "Get-BrokerCatalog");
        }

        public PsObjectCollection GetMachines(IEnumerable<InputBinding> inputBindings, IEnumerable<OutputBinding> outputBindings, ActivityCommand command)
        {
            return ExecuteGetRequest(inputBindings, outputBindings, command, "Get-BrokerMachine");
        }

        public PsObjectCollection GetSessions(IEnumerable<InputBinding> inputBindings, IEnumerable<OutputBinding> outputBindings, ActivityCommand command)
        {
            return ExecuteGetRequest(inputBindings, outputBindings, command, "Get-BrokerSession");
        }
        #endregion
        #region Create/Remove Desktop Machine to/from Desktop Group/Catalog

        public void AddMachineToGroup(string machineName, int desktopGroupUid)
        {
            // The group is identified by its Uid through the DesktopGroup parameter.
            PsRequest request = NewRequest("Add-BrokerMachine").WithParameter("MachineName", machineName)
                                                              .WithParameter("DesktopGroup", desktopGroupUid);
            ExecuteRequest(request);
        }

        public PSObject AddMachineToCatalog(string machineName, string hostedMachineId, int catalogUid, int hypervisorConnectionUid)
        {
            // Returns the object the cmdlet produces through GetFirstResult, so an "object does
            // not exist" error yields null instead of an exception.
            PsRequest request = NewRequest("New-BrokerMachine").WithParameter("MachineName", machineName)
                                                               .WithParameter("HostedMachineId", hostedMachineId)
                                                               .WithParameter("CatalogUid", catalogUid)
                                                               .WithParameter("HypervisorConnectionUid", hypervisorConnectionUid);
            return _psGateway.GetFirstResult(request);
        }

        public PSObject GetHypervisorConnectionByUid(string hypervisorConnUid)
        {
            PsRequest request = NewRequest("Get-BrokerHypervisorConnection").WithParameter("Uid", hypervisorConnUid);
            return _psGateway.GetFirstResult(request);
        }

        public PSObject GetHypervisorConnectionByName(string hypervisorConnName)
        {
            PsRequest request = NewLimitedGetRequest("Get-BrokerHypervisorConnection").WithParameter("Name", hypervisorConnName);
            return _psGateway.GetFirstResult(request);
        }

        public void RemoveMachineFromGroup(string machineName, int desktopGroupUid)
        {
            // Removal from a group and from a catalog use the same cmdlet and Force parameter;
            // only the group form adds DesktopGroup.
            PsRequest request = NewRequest("Remove-BrokerMachine").WithParameter("MachineName", machineName)
                                                                  .WithParameter("Force", null)
                                                                  .WithParameter("DesktopGroup", desktopGroupUid);
            ExecuteRequest(request);
        }

        public void RemoveMachineFromCatalog(string machineName)
        {
            PsRequest request = NewRequest("Remove-BrokerMachine").WithParameter("MachineName", machineName)
                                                                  .WithParameter("Force", null);
            ExecuteRequest(request);
        }
        #endregion

        ////////////////////////////////////////////////////////////////////////////////
        // Power Actions

        public void ExecuteMachinePowerAction(string machineName, string action)
        {
            // The action string is passed through unchanged; it is not checked here.
            PsRequest request = NewRequest("New-BrokerHostingPowerAction").WithParameter("MachineName", machineName)
                                                                          .WithParameter("Action", action);
            ExecuteRequest(request);
        }

        private static string BuildFilterParameter(IEnumerable<OutputBinding> outputBindings, ActivityCommand command)
        {
            // A new builder per call keeps its lazily built dictionaries tied to these output
            // bindings.
            FilterParameterBuilder builder = new FilterParameterBuilder(outputBindings);
            return builder.Build(command.ActivityFilters);
        }
    }
}
