/*
 * Turns the search-by choice saved for the get-requester activity into a concrete parameter set.
 * Each design-time parameter is wired to the command parameter of the same name. Each case binds
 * the parameters the matching designer branch creates: state is passed through for the state,
 * email, phone and mobile phone searches. The ID search passes only the requester ID, and All
 * passes only the connection. Unrecognised choices throw, as in the designer.
 */
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetRequesterFinalizer : FreshserviceFinalizer
    {
        public GetRequesterFinalizer(IFinalizeContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            // Reads the value chosen at design time; it alone decides which parameter set the
            // command runs with.
            var searchBy = GetPropertyValue(Names.Discovery.Search_By);

            switch (searchBy)
            {
                // State search uses the ByState set with connection and state only.
                case Names.Discovery.SearchByOptionsRequester.State:
                    Context.UseParameterSet(Names.ParameterSet.ByState)
                           .SetParameter(Names.Parameter.Connection).ToParameter(Names.Parameter.Connection)
                           .SetParameter(Names.Parameter.State).ToParameter(Names.Parameter.State);
                    break;
                // Email, phone and mobile phone searches each bind connection, the optional state
                // and their own mandatory lookup value.
                case Names.Discovery.SearchByOptionsRequester.Email:
                    Context.UseParameterSet(Names.ParameterSet.ByEmail)
                           .SetParameter(Names.Parameter.Connection).ToParameter(Names.Parameter.Connection)
                           .SetParameter(Names.Parameter.State).ToParameter(Names.Parameter.State)
                           .SetParameter(Names.Parameter.Email).ToParameter(Names.Parameter.Email);
                    break;
                case Names.Discovery.SearchByOptionsRequester.Phone:
                    Context.UseParameterSet(Names.ParameterSet.ByPhone)
                           .SetParameter(Names.Parameter.Connection).ToParameter(Names.Parameter.Connection)
                           .SetParameter(Names.Parameter.State).ToParameter(Names.Parameter.State)
                           .SetParameter(Names.Parameter.Phone).ToParameter(Names.Parameter.Phone);
                    break;
                case Names.Discovery.SearchByOptionsRequester.MobilePhone:
                    Context.UseParameterSet(Names.ParameterSet.ByMobilePhone)
                           .SetParameter(Names.Parameter.Connection).ToParameter(Names.Parameter.Connection)
                           .SetParameter(Names.Parameter.State).ToParameter(Names.Parameter.State)
                           .SetParameter(Names.Parameter.MobilePhone).ToParameter(Names.Parameter.MobilePhone);
                    break;
                // ID search skips state and binds just connection and requester ID into the ById
                // set.
                case Names.Discovery.SearchByOptionsRequester.RequesterId:
                    Context.UseParameterSet(Names.ParameterSet.ById)
                           .SetParameter(Names.Parameter.Connection).ToParameter(Names.Parameter.Connection)
                           .SetParameter(Names.Parameter.RequesterId).ToParameter(Names.Parameter.RequesterId);
                    break;
                // All requesters falls back to the default set with the connection alone.
                case Names.Discovery.SearchByOptionsRequester.All:
                    Context.UseParameterSet(Names.ParameterSet.Default)
                           .SetParameter(Names.Parameter.Connection).ToParameter(Names.Parameter.Connection);
                    break;

                // Any other value throws an invalid-option error. A null value lands here too,
                // because a switch on a null string matches no string case.
                default:
                    throw ExceptionFactory.InvalidOption(Names.Discovery.Search_By, searchBy);
            }
        }
    }
}
