/*
 * Four choice styles with fixed numeric values, None being zero.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Data
{
	public enum ChoiceStyle
    {
        None = 0,
        Suggestion = 1,
        DropDown = 2,
        DropDownMustSpecifiy = 3
    }
}
