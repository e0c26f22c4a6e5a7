/*
 * Maps the readable status names of an incident to status codes through a fixed dictionary keyed
 * by the string constants at the end of the class, and defines enums for the state and status
 * codes.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data
{
	public static class Incident
	{
		/// <summary>
		/// The keys are the exact display strings below, and lookup uses the default case-sensitive
		/// comparer. Merged has no entry, so it cannot be reached by name.
		/// </summary>
		private static readonly IDictionary<string, StatusCodeEnum> StatusCodeMap = new Dictionary<string, StatusCodeEnum>
																				   {
																					   {InProgress, StatusCodeEnum.InProgress},
																					   {OnHold, StatusCodeEnum.OnHold},
																					   {WaitingForDetails, StatusCodeEnum.WaitingForDetails},
																					   {Researching, StatusCodeEnum.Researching},
																					   {ProblemSolved, StatusCodeEnum.ProblemSolved},
																					   {InformationProvided, StatusCodeEnum.InformationProvided},
																					   {Canceled, StatusCodeEnum.Canceled},
																				   };

		public enum StateCodeEnum
		{
			/// <summary>Active</summary>
			Active = 0,
			/// <summary>Resolved</summary>
			Resolved = 1,
			/// <summary>Canceled</summary>
			Canceled = 2,
		}

		public enum StatusCodeEnum
		{
			/// <summary>In Progress</summary>
			InProgress = 1,

			/// <summary>On Hold</summary>
			OnHold = 2,

			/// <summary>Waiting for Details</summary>
			WaitingForDetails = 3,

			/// <summary>Researching</summary>
			Researching = 4,

			/// <summary>Problem Solved</summary>
			ProblemSolved = 5,

			/// <summary>Canceled</summary>
			Canceled = 6,

			/// <summary>Information Provided</summary>
			InformationProvided = 1000,

			/// <summary>Merged</summary>
			Merged = 2000,
		}

		public static StatusCodeEnum StatusCode(string name)
		{
			// An unknown or differently cased name throws KeyNotFoundException; "In Progress"
			// returns InProgress, whose value is 1.
			return StatusCodeMap[name];
		}

		/// <summary>
		/// These are constants, so the static dictionary above can use them no matter where they
		/// are declared.
		/// </summary>
		public const string InformationProvided = "Information Provided";
		public const string ProblemSolved = "Problem Solved";
		public const string InProgress = "In Progress";
		public const string OnHold = "On Hold";
		public const string WaitingForDetails = "Waiting for Details";
		public const string Researching = "Researching";
		public const string Canceled = "Canceled";
	}
}
