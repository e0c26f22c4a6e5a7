/*
 * Describes a get-machine-catalog activity for the designer. It adds optional paging, sorting and
 * count inputs, and many catalog outputs. Each output is typed as a number or a string, and most
 * carry a set of filter relations built from the three relation masks below. Outputs with a fixed
 * set of values also get a list or boolean browser. Design builds the whole layout in one pass.
 * Redesign is empty, so the layout stays as Design built it whatever the request holds.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Strings;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
	public class GetMachineCatalogDesignContext : DesignContext
	{
		/// <summary>
		/// Flag set for outputs with a fixed value set (choices and booleans), where only equality
		/// tests apply.
		/// </summary>
		private const Relation ChoiceRelations = Relation.EqualTo | Relation.NotEqualTo;

		/// <summary>
		/// Extends the equality relations with ordering comparisons, for counts and numeric IDs.
		/// </summary>
		private const Relation NumberRelations = ChoiceRelations
			| Relation.LessThan | Relation.LessThanOrEqualTo
			| Relation.GreaterThan | Relation.GreaterThanOrEqualTo;

		/// <summary>
		/// Extends the equality relations with substring, pattern and prefix or suffix tests, for
		/// free-text values.
		/// </summary>
		private const Relation TextRelations = ChoiceRelations
			| Relation.Contains | Relation.DoesNotContain
			| Relation.MatchesPattern | Relation.DoesNotMatchPattern
			| Relation.StartsWith | Relation.EndsWith;

		public GetMachineCatalogDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway) : base(designer, adminAddress, psGateway)
		{
		}

		public override void Design()
		{
			DesignInputs();
			DesignOutputs();
		}
		
		public override void Redesign(IRedesignRequest request)
		{
		}

		/// <summary>
		/// None of these inputs is required. Only the total-count switch has a default, false, set
		/// through a boolean browser.
		/// </summary>
		private void DesignInputs()
		{
			DesignInput("Return Total Record Count")
				.NotRequired()
				.WithBooleanBrowser()
				.WithDefaultValue(false);

			DesignInput("Max Record Count").NotRequired();
			DesignInput("Skip").NotRequired();
			DesignInput("Sort By").NotRequired();
			DesignInput("Property").NotRequired();
		}

		private void DesignOutputs()
		{
			// The two count outputs carry no filter, unlike the per-catalog counts below.
			Designer.AddOutput("Machine Catalog Count").AsNumber();
			Designer.AddOutput("Total Record Count").AsNumber();
			Designer
				.AddOutput("Allocation Type").AsString().WithFilter(ChoiceRelations)
				.WithListBrowser(Options.AllocationType.List);
			Designer
				.AddOutput("Assigned Count").AsNumber().WithFilter(NumberRelations);
			Designer
				.AddOutput("Available Assigned Count").AsNumber().WithFilter(NumberRelations);
			Designer
				.AddOutput("Available Count").AsNumber().WithFilter(NumberRelations);
			Designer
				.AddOutput("Available Unassigned Count").AsNumber().WithFilter(NumberRelations);
			Designer
				.AddOutput("Description").AsString().WithFilter(TextRelations);
			Designer
				.AddOutput("Hypervisor Connection UID").AsString().WithFilter(TextRelations);
			Designer
				.AddOutput("Is Remote PC").AsString().WithFilter(ChoiceRelations)
				.WithBooleanBrowser();
			Designer
				.AddOutput("Machines Are Physical").AsString().WithFilter(ChoiceRelations)
				.WithBooleanBrowser();
			// Map and list-like outputs such as this one, the Remote PC pair and Scopes carry no
			// filter. The standalone filters at the end cover their elements instead.
			Designer
				.AddOutput("Metadata Map").AsString();
			Designer
				.AddOutput("Minimum Functional Level").AsString().WithFilter(ChoiceRelations)
				.WithListBrowser(Options.FunctionalLevel.List);
			Designer
				.AddOutput("Name").AsString().WithFilter(TextRelations)
				.WithListBrowser(CatalogNames);
			Designer
				.AddOutput("Persist User Changes").AsString().WithFilter(ChoiceRelations)
				.WithListBrowser(Options.PersistUserChanges.List);
			Designer
				.AddOutput("Provisioning Scheme ID").AsString().WithFilter(TextRelations);
			Designer
				.AddOutput("Provisioning Type").AsString().WithFilter(ChoiceRelations)
				.WithListBrowser(Options.ProvisioningType.List);
			Designer
				.AddOutput("Pvs Address").AsString().WithFilter(TextRelations);
			Designer
				.AddOutput("Pvs Domain").AsString().WithFilter(TextRelations);
			Designer.AddOutput("Remote PC Desktop Group Priorities").AsString();
			Designer.AddOutput("Remote PC Desktop Group UIDs").AsString();
			Designer.AddOutput("Scopes").AsString();
			Designer
				.AddOutput("Session Support").AsString().WithFilter(ChoiceRelations)
				.WithListBrowser(Options.SessionSupport.List);
			Designer.AddOutput("UID").AsNumber().WithFilter(NumberRelations);
			Designer.AddOutput("Unassigned Count").AsNumber().WithFilter(NumberRelations);
			Designer.AddOutput("Used Count").AsNumber().WithFilter(NumberRelations);
			Designer
				.AddOutput("UUID").AsString().WithFilter(TextRelations);

			// These filters have no output of the same name. They let the catalog query be
			// narrowed by metadata, Remote PC group, scope or machine UID.
			Designer
				.AddFilter("Metadata").WithRelations(TextRelations);
			Designer
				.AddFilter("Remote PC Desktop Group Priority").WithRelations(NumberRelations);
			Designer
				.AddFilter("Remote PC Desktop Group UID").WithRelations(NumberRelations);
			Designer
				.AddFilter("Scope ID").WithRelations(TextRelations);
			Designer
				.AddFilter("Scope Name").WithRelations(TextRelations);
			Designer
				.AddFilter("Machine UID").WithRelations(NumberRelations);
		}
	}
}
