/*
 * Page style keys: full page is 0, status page is 1.
 */
namespace beldeLin.Styles
{
    public enum PageTypeStyle
    {
        FullPageStyle = 0,
        StatusPageStyle = 1,
    }
}
