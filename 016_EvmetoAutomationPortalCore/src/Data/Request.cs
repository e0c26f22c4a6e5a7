/*
 * Data shapes for portal requests and their history entries. NewRequestHistoryResource and
 * UpdateRequestResource carry only fields a caller supplies, with no Id or timestamps.
 * RequestHistory and Request are the full records, which include those values. RequestDetails
 * extends Request with a Data list, and the Resource and Items wrappers hold one item or a list of
 * items.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.AutomationPortal.Core.Data
{
	public class NewRequestHistoryResource
	{
		public int		RequestId			{ get; set; }
		public string	Action				{ get; set; }
	}

	public class RequestHistory
	{
		public int				Id					{ get; set; }
		public DateTimeOffset	Created				{ get; set; }
		public string			User				{ get; set; }
		public string			Action				{ get; set; }
		public int				RequestId			{ get; set; }
	}

	public class Request
	{
		public int				Id						{ get; set; }
		public DateTimeOffset	Created					{ get; set; }
		public DateTimeOffset	Updated					{ get; set; }
		/// <summary>
		/// Per-request booleans, kept beside the request data rather than computed in this class.
		/// </summary>
		public bool				CanApprove				{ get; set; }
		public bool				CanSetRejectReason		{ get; set; }
		public double			CostSaved				{ get; set; }
		/// <summary>
		/// CostSaved has no unit of its own, so this string travels beside it as the symbol.
		/// </summary>
		public string			CurrencySymbol			{ get; set; }
		public bool				Deleted					{ get; set; }
		public string			ExternalId				{ get; set; }
		public string			Message					{ get; set; }
		public int				OfferingId				{ get; set; }
		public string			OfferingName			{ get; set; }
		public string			RequestedBy				{ get; set; }
		public bool				RequiresApproval		{ get; set; }
		public string			RunbookOwner			{ get; set; }
		public int				ServiceId				{ get; set; }
		public string			ServiceName				{ get; set; }
		/// <summary>
		/// State is free text here, and no set of allowed values is enforced in this class.
		/// </summary>
		public string			State					{ get; set; }
		public string			StateReason				{ get; set; }
		public string			Tag						{ get; set; }
		public int				TimeSaved				{ get; set; }
	}

	public class RequestResource : ResourceBase
	{
		public Request		Resource		{ get; set; }
	}

	public class RequestHistoryResource : ResourcesBase
	{
		/// <summary>
		/// Holds one history entry under Resource, even though the class derives from
		/// ResourcesBase.
		/// </summary>
		public RequestHistory		Resource			{ get; set; }
	}

	/// <summary>
	/// Only these four strings can be sent in an update, so fields such as OfferingId or Tag cannot
	/// be changed through this shape.
	/// </summary>
	public class UpdateRequestResource
	{
		public string		State			{ get; set; }
		public string		StateReason		{ get; set; }
		public string		RunbookOwner	{ get; set; }
		public string		Message			{ get; set; }
	}

	/// <summary>
	/// Inherits every Request property, so details can stand in wherever a Request is expected.
	/// </summary>
	public class RequestDetails : Request
	{
		public List<OfferingField> Data		{ get; set; }
	}

	public class RequestDetailsResource : ResourceBase
	{
		public RequestDetails		Resource		{ get; set; }
	}

	public class RequestResources : ResourcesBase
	{
		public List<Request>	Items			{ get; set; }
	}
}
