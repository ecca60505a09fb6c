/*
 * Lists None and three child kinds; None is 0, so it is the default value.
 */
namespace beldeLin.Controls
{
	public enum AdvancedDatePickerFieldMainChild
	{
        None,
		IsDatePickerField,
        IsTextEntryFieldDate,
		IsTextPickerField
    }
}
