/*
 * Lists FromString and FromStream as the two image source kinds.
 */
namespace beldeLin.Controls
{
    public enum ImageSourceType
    {
        FromString,
        FromStream,
    }
}
