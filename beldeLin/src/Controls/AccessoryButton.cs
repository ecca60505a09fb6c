/*
 * Lists the accessory buttons Done, Prev and Next as enum values.
 */
namespace beldeLin.Controls
{
    public enum AccessoryButton
    {
        Done,
        Prev,
        Next,
    }
}
