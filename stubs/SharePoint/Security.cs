// Stand-in for the SharePoint Online client object model: site users, groups, role definitions and
// role assignments, and the tenant's claim encoding. See Client.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using SharePoint.Stub;

namespace Microsoft.SharePoint.Client
{
    public enum PrincipalType
    {
        None = 0,
        User = 1,
        DistributionList = 2,
        SecurityGroup = 4,
        SharePointGroup = 8,
        All = 15
    }

    public class Principal : ClientObject
    {
        internal Principal(ClientRuntimeContext context, Func<SpObject> locate) : base(context, locate) { }

        public int Id => Get<int>();
        public string Title { get => Get<string>(); set => Set(value); }
        public string LoginName => Get<string>();
        public PrincipalType PrincipalType => (PrincipalType)Enum.Parse(typeof(PrincipalType), Get<string>());
    }

    public class User : Principal
    {
        internal User(ClientRuntimeContext context, Func<SpObject> locate) : base(context, locate) { }

        public string Email { get => Get<string>(); set => Set(value); }
        public bool IsSiteAdmin { get => Get<bool>(); set => Set(value); }
        public bool IsHiddenInUI => Get<bool>();

        public void Update() => QueueUpdate();
    }

    public class Group : Principal
    {
        internal Group(ClientRuntimeContext context, Func<SpObject> locate) : base(context, locate) { }

        public UserCollection Users =>
            new UserCollection(Context, () => Server, g => ((SpGroup)g).Users, () => (SpWeb)((ClientContext)Context).Web.Server);
    }

    public class UserCreationInformation
    {
        public string LoginName { get; set; }
        public string Email { get; set; }
        public string Title { get; set; }
    }

    public class UserCollection : ClientObjectCollection<User>
    {
        readonly Func<SpObject, List<SpObject>> _list;
        readonly Func<SpWeb> _web;

        internal UserCollection(ClientRuntimeContext context, Func<SpObject> owner, Func<SpObject, List<SpObject>> list, Func<SpWeb> web)
            : base(context, owner, list)
        {
            _list = list;
            _web = web;
        }

        public User GetByLoginName(string loginName) =>
            Lookup(u => string.Equals((string)u["LoginName"], loginName, StringComparison.OrdinalIgnoreCase), "User cannot be found.");

        /// <summary>Queues the adding of a user to the site collection and, for a group's users, to the group.</summary>
        public User Add(UserCreationInformation parameters)
        {
            SpObject added = null;
            Context.Queue(() =>
            {
                var list = _list(Require());
                added = Context.Tenant.AddUser(_web(), parameters.LoginName, parameters.Email, parameters.Title);
                if (!list.Contains(added)) list.Add(added);
            });
            return Create<User>(Context, () => added);
        }

        public void Remove(User user) => Context.Queue(() => _list(Require()).Remove(user.Require()));
    }

    public class GroupCollection : ClientObjectCollection<Group>
    {
        internal GroupCollection(ClientRuntimeContext context, Func<SpObject> owner, Func<SpObject, IEnumerable<SpObject>> items)
            : base(context, owner, items) { }

        public Group GetByName(string name) =>
            Lookup(g => string.Equals((string)g["Title"], name, StringComparison.OrdinalIgnoreCase), "Group cannot be found.");
    }

    public class RoleDefinition : ClientObject
    {
        internal RoleDefinition(ClientRuntimeContext context, Func<SpObject> locate) : base(context, locate) { }

        public string Name => Get<string>();
        public bool Hidden => Get<bool>();
    }

    public class RoleDefinitionCollection : ClientObjectCollection<RoleDefinition>
    {
        internal RoleDefinitionCollection(ClientRuntimeContext context, Func<SpObject> owner, Func<SpObject, IEnumerable<SpObject>> items)
            : base(context, owner, items) { }

        public RoleDefinition GetByName(string name) =>
            Lookup(r => string.Equals((string)r["Name"], name, StringComparison.OrdinalIgnoreCase),
                "Cannot find a role definition named \"" + name + "\".");
    }

    /// <summary>The roles bound in one assignment, or, made by the caller, the roles of an assignment to add.</summary>
    public class RoleDefinitionBindingCollection : ClientObjectCollection<RoleDefinition>
    {
        public RoleDefinitionBindingCollection(ClientRuntimeContext context) : this(context, new SpAssignment()) { }

        internal RoleDefinitionBindingCollection(ClientRuntimeContext context, SpAssignment local)
            : this(context, () => local) { }

        internal RoleDefinitionBindingCollection(ClientRuntimeContext context, Func<SpObject> assignment)
            : base(context, assignment, a => ((SpAssignment)a).Roles) { }

        internal List<SpObject> Roles => ((SpAssignment)Require()).Roles;

        public void Add(RoleDefinition roleDefinition) => Context.Queue(() =>
        {
            var role = roleDefinition.Require();
            if (!Roles.Contains(role)) Roles.Add(role);
        });

        public void Remove(RoleDefinition roleDefinition) => Context.Queue(() => Roles.Remove(roleDefinition.Require()));
    }

    public class RoleAssignment : ClientObject
    {
        internal RoleAssignment(ClientRuntimeContext context, Func<SpObject> locate) : base(context, locate) { }

        public RoleDefinitionBindingCollection RoleDefinitionBindings => new RoleDefinitionBindingCollection(Context, () => Server);

        /// <summary>The bindings were changed in place as they were queued: nothing more to write.</summary>
        public void Update() => Context.Queue(() => Require());

        public void DeleteObject() => Context.Queue(() =>
            ((SpWeb)((ClientContext)Context).Web.Require()).Assignments.Remove((SpAssignment)Require()));
    }

    public class RoleAssignmentCollection : ClientObjectCollection<RoleAssignment>
    {
        internal RoleAssignmentCollection(ClientRuntimeContext context, Func<SpObject> web)
            : base(context, web, w => ((SpWeb)w).Assignments) { }

        public RoleAssignment GetByPrincipal(Principal principalToFind) =>
            Lookup(a => ((SpAssignment)a).Principal == principalToFind.Server,
                "Can not find the principal with id: " + (principalToFind.Server?["Id"] ?? "?") + ".");

        public RoleAssignment Add(Principal principal, RoleDefinitionBindingCollection roleBindings)
        {
            SpAssignment added = null;
            Context.Queue(() =>
            {
                var web = (SpWeb)Require();
                added = new SpAssignment { Principal = principal.Require() };
                added.Roles.AddRange(roleBindings.Roles);
                web.Assignments.Add(added);
                web["HasUniqueRoleAssignments"] = true;
            });
            return Create<RoleAssignment>(Context, () => added);
        }
    }
}

namespace Microsoft.Online.SharePoint.TenantAdministration
{
    /// <summary>The tenant, reached at its admin site, encoding logins as claims and back.</summary>
    public class Tenant : ClientObject
    {
        const string MembershipClaim = "i:0#.f|membership|";

        public Tenant(ClientRuntimeContext context) : base(context, () => context.Tenant?.FindWeb(context.Url)) { }

        public ClientResult<string> EncodeClaim(string claim) => Run(() =>
            claim.StartsWith("i:0", StringComparison.Ordinal) || claim.StartsWith("c:0", StringComparison.Ordinal) ? claim : MembershipClaim + claim);

        public ClientResult<string> DecodeClaim(string claim) => Run(() =>
        {
            if (!claim.StartsWith(MembershipClaim, StringComparison.OrdinalIgnoreCase))
                throw new ServerException("The claim \"" + claim + "\" is not an encoded claim.");
            return claim.Substring(MembershipClaim.Length);
        });

        ClientResult<string> Run(Func<string> work)
        {
            var result = new ClientResult<string>();
            Context.Queue(() =>
            {
                if (Require() != Context.Tenant.Admin)
                    throw new ServerException("Access denied. This operation is allowed only on the tenant administration site.");
                result.Value = work();
            });
            return result;
        }
    }
}
