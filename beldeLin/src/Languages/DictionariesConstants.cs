/*
 * Groups four enums and a static class of three string constants whose values equal their names.
 * Enum members take values from 0 in declared order, so reordering them changes what any stored
 * number refers to.
 */
namespace beldeLin.Languages
{
    public enum Countries
    {
        US,
        CA,
        PR,
        AU,
        DE,
        IE,
        AT,
        GB
    }

    public static class DictioanryConstants
    {
        public const string OK = "OK";
        public const string ScreenShotWarningTitle = "ScreenShotWarningTitle";
        public const string ScreenShotWarningMessage = "ScreenShotWarningMessage";
    }

    public enum Languages
    {
		en,
		es,
        fr,
		de
    }

    public enum QuickTrackType
    {
        QUATALIX,
        NPWT,
    }

    public enum SearchType
    {
        Orders,
        Requests,
        QuickTracks,
    }
}
