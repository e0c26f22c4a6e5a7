/*
 * Maps a state description to its RequestState value, throwing InvalidRequestStateException with
 * the rejected text in its message when no RequestState member has that description.
 */
using EnsureThat.Enforcers;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Internal;

namespace Evmeto.AutomationPortal.Internal
{
    internal static class StringArgExceptions
    {
        public static RequestState IsValidRequestState( this StringArg x, string value, string paramName = "State" )
        {
            if ( !EnumHelper.TryGetValueFromDescription( value, out RequestState state ) )
            {
                throw new InvalidRequestStateException($"The value {value} is not a valid request state");
            }

            return state;
        }
    }
}
