/*
 * Lists six return key kinds; Done is 0 and None comes last.
 */
namespace beldeLin.Controls
{
    public enum ReturnKey
    {
        Done,
        Go,
        Next,
        Send,
        Default,
        None
    }
}
