/*
 * Copies the fields of a library User into an output record, renaming Active to IsActive; a null
 * user throws ArgumentNullException.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using System;

namespace Evmeto.Atlassian.Jira.Output
{
	public sealed class UserInfo
	{
		public UserInfo(User user)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}

			AccountId = user.AccountId;
			EmailAddress = user.EmailAddress;
			Name = user.Name;
			DisplayName = user.DisplayName;
			IsActive = user.Active;
			Locale = user.Locale;
			TimeZone = user.TimeZone;
		}

		public string AccountId { get; set; }

		public string EmailAddress { get; set; }

		public string Name { get; set; }

		public string DisplayName { get; set; }

		public bool IsActive { get; set; }

		public string Locale { get; set; }

		public string TimeZone { get; set; }
	}
}
