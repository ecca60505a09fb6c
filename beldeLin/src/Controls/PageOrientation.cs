/*
 * Lists four orientations plus Default, which comes last with value 4.
 */
namespace beldeLin.Controls
{
    public enum PageOrientation
    {
        Portrait,
        PortraitUpsideDown,
        LandScapeLeft,
        LandScapeRight,
        Default
    }
}
