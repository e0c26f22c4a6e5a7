/*
 * Builds a User from one deserialized JSON object, copying id, name and email only when each has
 * the expected type, while anything that is not a Dictionary<string, object> gives null.
 * Comment.Create uses it for a comment's nested user.
 */
using Evmeto.SolarWinds.ServiceDesk.Library.Extensions;
using System.Collections.Generic;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class User
    {
        public static User Create(object obj)
        {
            if (!(obj is Dictionary<string, object> dictionary))
            {
                return null;
            }

            var user = new User();

            if (dictionary.TryGetLongValue("id", out var id))
            {
                user.Id = id;
            }

            if (dictionary.TryGetStringValue("name", out var name))
            {
                user.Name = name;
            }

            if (dictionary.TryGetStringValue("email", out var email))
            {
                user.Email = email;
            }

            return user;
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
