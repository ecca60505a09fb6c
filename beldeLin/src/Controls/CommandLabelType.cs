/*
 * Lists ten label type values; FullLayout comes first, so it is 0 and the default.
 */
namespace beldeLin.Controls
{
    public enum CommandLabelType
    {
        FullLayout,
        IconsOnly,
        LabelOnly,
        LabelWithAccessory,
        ImageLabelAccessory,
        FullDescriptionWithAccessoryImage,
        SmallIcon,
        Vertical,
        BlueCarretWithText,
        Camera
    }
}
