/*
 * Declares getting one user by id, or a list from an optional request.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface IUserClient
    {
        User Get(int id);
        IList<User> List(ListUsersRequest request = null);
    }
}
