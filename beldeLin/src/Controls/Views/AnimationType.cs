/*
 * Lists five animation kinds, with Default first and None last.
 */
namespace beldeLin.Controls.Views
{
    public enum AnimationType
	{
        Default,
        Turn,
        Fade,
        Modal,
        None
    }
}
