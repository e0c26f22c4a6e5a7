/*
 * Plain data classes that describe offerings and offering folders. A single item is wrapped in a
 * class with a Resource property, and a list is wrapped in a class with an Items property on top
 * of ResourcesBase. OfferingOrFolder adds an integer OfferingType to every Offering field, so one
 * list can hold both kinds of entry in one shape. OfferingDetails builds on that and adds a field
 * list and a StayOnRequest flag.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.AutomationPortal.Core.Data
{
	public class Offering
	{
		public int					Id						{ get; set; }
		public DateTimeOffset		Created					{ get; set; }
		public DateTimeOffset		Updated					{ get; set; }
		public string				Color					{ get; set; }
		public double				CostSaved				{ get; set; }
		public bool					Deleted 				{ get; set; }
		public string				Description				{ get; set; }
		/// <summary>
		/// Nullable, so a payload can leave it unset, unlike the non-nullable Id and ServiceId.
		/// </summary>
		public int?					FavoriteId				{ get; set; }
		public int?					FolderId				{ get; set; }
		public string				Icon					{ get; set; }
		public bool?				MobileActive			{ get; set; }
		public string				Name					{ get; set; }
		public int					Order					{ get; set; }
		public string				Owner					{ get; set; }
		public bool					RequiresApproval		{ get; set; }
		public bool					RequiresExternalId		{ get; set; }
		public int					ServiceId				{ get; set; }
		public string				Tag						{ get; set; }
		public int					TimeSaved				{ get; set; }
	}

	/// <summary>
	/// Inherits through OfferingOrFolder, so it carries every Offering property plus OfferingType
	/// as well as its own two.
	/// </summary>
	public class OfferingDetails : OfferingOrFolder
	{
		public bool					StayOnRequest			{ get; set; }
		public List<FieldDetails>	Fields					{ get; set; }
	}

	public class OfferingDetailsResource : ResourceBase
	{
		public OfferingDetails		Resource				{ get; set; }
	}

	/// <summary>
	/// Does not derive from Offering, so it repeats some of Offering's fields. A change to one of
	/// those shared fields must be made in both classes.
	/// </summary>
	public class OfferingFolder
	{
		public string		Description				{ get; set; }
		public int?			FolderId				{ get; set; }
		public string		Icon					{ get; set; }
		public bool?		MobileActive			{ get; set; }
		public string		Name					{ get; set; }
		public int			Order					{ get; set; }
		public string		Owner					{ get; set; }
		public int			ServiceId				{ get; set; }
		public int			Id						{ get; set; }
		public DateTimeOffset	Created				{ get; set; }
		public DateTimeOffset	Updated				{ get; set; }
	}

	public class OfferingOrFolder : Offering
	{
		/// <summary>
		/// A plain int, so nothing in this class limits which values are allowed.
		/// </summary>
		public int			OfferingType			{ get; set; }
	}

	public class OfferingOrFolderResources : ResourcesBase
	{
		public List<OfferingOrFolder>	Items				{ get; set; }
	}

	public class OfferingResources : ResourcesBase
	{
		public List<Offering>	Items			{ get; set; }
	}
}
