/*
 * Builds a Graph `User` object from activity inputs, either to update an existing user
 * (`BuildUpdate`) or to create a new one (`BuildNew`). Only the inputs that are present are
 * copied, so absent inputs leave their fields unset. Each entry method first works out the
 * password policies and then passes the half-built user to `Build`, which copies every other
 * optional field. For an update, any policy flag the caller did not supply is taken from the
 * existing user, which `BuildUpdate` fetches through `ctx.AdService`.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class UserBuilder
    {
        /// <summary>
        /// Sets `PasswordPolicies` from the two password inputs. When only one flag is supplied,
        /// the other flag comes from the existing user, so the update keeps its current value. A
        /// null value means neither policy is disabled.
        /// </summary>
        public static User BuildUpdate(IExecuteContext ctx, string userId)
        {
            var user = new User();

            // if user has set 'Password Never Expires' or 'Strong Password Required' values, then update password policies
            if (ctx.ContainsInput("Password Never Expires") && ctx.ContainsInput("Strong Password Required"))
            {
                // Both flags are given, so no service call is needed; the four branches below
                // cover every combination.
                var passwordNeverExpires = ctx["Password Never Expires"].AsBoolean();
                var strongPasswordRequired = ctx["Strong Password Required"].AsBoolean();
                // Example: Password Never Expires true and Strong Password Required false falls
                // through to the second branch, which disables both expiration and strong
                // passwords.
                if (passwordNeverExpires && strongPasswordRequired)
                {
                    user.PasswordPolicies = "DisablePasswordExpiration";
                }
                else if (passwordNeverExpires)
                {
                    user.PasswordPolicies = "DisablePasswordExpiration, DisableStrongPassword";
                }
                else if (strongPasswordRequired)
                {
                    user.PasswordPolicies = null;
                }
                else
                {
                    user.PasswordPolicies = "DisableStrongPassword";
                }
            }
            else if (ctx.ContainsInput("Password Never Expires"))
            {
                var passwordNeverExpires = ctx["Password Never Expires"].AsBoolean();
                // Only the expiration flag was supplied, so the strong-password setting is read
                // from the current user to keep it as it is.
                var existingUser = ctx.AdService.GetUser(userId);
                if (passwordNeverExpires)
                {
                    user.PasswordPolicies = existingUser.StrongPasswordRequired ? "DisablePasswordExpiration" : "DisablePasswordExpiration, DisableStrongPassword";
                }
                else
                {
                    user.PasswordPolicies = existingUser.StrongPasswordRequired ? null : "DisableStrongPassword";
                }
            }
            else if (ctx.ContainsInput("Strong Password Required"))
            {
                var strongPasswordRequired = ctx["Strong Password Required"].AsBoolean();
                // Only the strong-password flag was supplied, so the expiration setting is read
                // from the current user to keep it.
                var existingUser = ctx.AdService.GetUser(userId);
                if (!strongPasswordRequired)
                {
                    user.PasswordPolicies = existingUser.PasswordNeverExpires ? "DisablePasswordExpiration, DisableStrongPassword" : "DisableStrongPassword";
                }
                else
                {
                    user.PasswordPolicies = existingUser.PasswordNeverExpires ? "DisablePasswordExpiration" : null;
                }
            }
            else
            {
                // With neither input supplied, the user is still fetched, and its current policy
                // string is sent back unchanged.
                var existingUser = ctx.AdService.GetUser(userId);
                user.PasswordPolicies = existingUser.PasswordPolicies;
            }

            // `Build` adds the remaining optional fields to the same object after the policies are
            // set.
            return Build(ctx, user);
        }

        /// <summary>
        /// Starts a new account as enabled; the Block Credential input in `Build` can still turn it
        /// off. The policies are only set when an input asks to disable something.
        /// </summary>
        public static User BuildNew(IExecuteContext ctx)
        {
            var user = new User
            {
                AccountEnabled = true
            };

            if (ctx.ContainsInput("User Principal Name"))
            {
                user.UserPrincipalName = ctx["User Principal Name"].AsString();
            }

            // A false or absent value leaves `PasswordPolicies` unset.
            if (ctx.ContainsInput("Password Never Expires") && ctx["Password Never Expires"].AsBoolean())
            {
                user.PasswordPolicies = "DisablePasswordExpiration";
            }

            // This step runs after the expiration step, so `user.PasswordNeverExpires` is read
            // from the user as it has been built so far.
            if (ctx.ContainsInput("Strong Password Required") && !ctx["Strong Password Required"].AsBoolean())
            {
                user.PasswordPolicies = user.PasswordNeverExpires ? "DisablePasswordExpiration, DisableStrongPassword" : "DisableStrongPassword";
            }

            return Build(ctx, user);
        }

        /// <summary>
        /// Copies each optional input that is present onto `user` and returns the same instance.
        /// Inputs that are absent leave their fields as the caller set them.
        /// </summary>
        private static User Build(IExecuteContext ctx, User user)
        {

            if (ctx.ContainsInput("Block Credential"))
            {
                // The input is inverted: Block Credential true gives `AccountEnabled` false.
                user.AccountEnabled = !ctx["Block Credential"].AsBoolean();
            }

            if (ctx.ContainsInput("Display Name"))
            {
                user.DisplayName = ctx["Display Name"].AsString();
            }

            if (ctx.ContainsInput("Mail Alias"))
            {
                user.MailNickname = ctx["Mail Alias"].AsString();
            }

            // This step must stay before Force Change Password, which adds its flag to the profile
            // created here rather than replacing it.
            if (ctx.ContainsInput("Password"))
            {
                user.PasswordProfile = new PasswordProfile
                {
                    Password = ctx["Password"].AsString()
                };
            }

            if (ctx.ContainsInput("Alternate Email Addresses"))
            {
                var emails = ctx["Alternate Email Addresses"].AsString();
                // An empty or null value leaves `OtherMails` untouched.
                if (!string.IsNullOrEmpty(emails))
                {
                    var emailArray = emails.Split(',');
                    // Each entry is trimmed, so "one, two" becomes "one" and "two". `Select` is
                    // lazy, so the trimming runs when `OtherMails` is enumerated.
                    user.OtherMails = emailArray.Select(e => e.Trim());
                }
            }

            if (ctx.ContainsInput("City"))
            {
                user.City = ctx["City"].AsString();
            }

            if (ctx.ContainsInput("Country"))
            {
                user.Country = ctx["Country"].AsString();
            }

            if (ctx.ContainsInput("Department"))
            {
                user.Department = ctx["Department"].AsString();
            }

            if (ctx.ContainsInput("Fax"))
            {
                user.FaxNumber = ctx["Fax"].AsString();
            }

            if (ctx.ContainsInput("First Name"))
            {
                user.GivenName = ctx["First Name"].AsString();
            }

            if (ctx.ContainsInput("Force Change Password"))
            {
                // If no Password input was given, a profile holding only the force-change flag is
                // created.
                if (user.PasswordProfile == null)
                {
                    user.PasswordProfile = new PasswordProfile();
                }
                user.PasswordProfile.ForceChangePasswordNextSignIn = ctx["Force Change Password"].AsBoolean();
            }

            if (ctx.ContainsInput("Immutable ID"))
            {
                user.OnPremisesImmutableId = ctx["Immutable ID"].AsString();
            }

            if (ctx.ContainsInput("Last Name"))
            {
                user.Surname = ctx["Last Name"].AsString();
            }

            if (ctx.ContainsInput("Mobile Phone"))
            {
                user.MobilePhone = ctx["Mobile Phone"].AsString();
            }

            if (ctx.ContainsInput("Office"))
            {
                user.OfficeLocation = ctx["Office"].AsString();
            }

            if (ctx.ContainsInput("Phone Number"))
            {
                // The single Phone Number input becomes a one-element list of business phones.
                user.BusinessPhones = new List<string> { ctx["Phone Number"].AsString() };
            }

            if (ctx.ContainsInput("Postal Code"))
            {
                user.PostalCode = ctx["Postal Code"].AsString();
            }

            if (ctx.ContainsInput("Preferred Language"))
            {
                user.PreferredLanguage = ctx["Preferred Language"].AsString();
            }

            if (ctx.ContainsInput("State"))
            {
                user.State = ctx["State"].AsString();
            }

            if (ctx.ContainsInput("Street Address"))
            {
                user.StreetAddress = ctx["Street Address"].AsString();
            }

            if (ctx.ContainsInput("Title"))
            {
                user.JobTitle = ctx["Title"].AsString();
            }

            if (ctx.ContainsInput("Usage Location"))
            {
                user.UsageLocation = ctx["Usage Location"].AsString();
            }

            return user;
        }
    }
}
