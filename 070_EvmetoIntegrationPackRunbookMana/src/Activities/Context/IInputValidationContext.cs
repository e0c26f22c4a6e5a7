/*
 * Declares one parameterless validation check, IsNotNullOrEmpty, for an activity input.
 */
namespace Evmeto.IntegrationPack.RunbookManagement.Activities.Context
{
    public interface IInputValidationContext
    {
        void IsNotNullOrEmpty();
    }
}
