/*
 * Fifteen field kinds are listed without explicit values, so each takes its position, from TextBox
 * at 0 to SecureTextBox at 14.
 */
namespace Evmeto.AutomationPortal.Core.Data
{
    public enum FieldType
    {
        TextBox,
        DateTime,
        CheckBox,
        ListSingleSelection,
        ListMultipleSelection,
        RadioButton,
        Date,
        Time,
        TextArea,
        TableSingleSelection,
        TableMultipleSelection,
        Hidden,
        FileAttachment,
        TableDisplayOnly,
        SecureTextBox
    }
}
