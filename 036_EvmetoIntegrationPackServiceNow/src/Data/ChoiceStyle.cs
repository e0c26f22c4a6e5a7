/*
 * Enumeration of how a field offers choices, with explicit values 0 to 3.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public enum ChoiceStyle
    {
        None = 0,
        Suggestion = 1,
        DropDown = 2,
        DropDownMustSpecifiy = 3,
    }
}
