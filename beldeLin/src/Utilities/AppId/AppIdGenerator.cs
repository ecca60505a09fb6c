/*
 * Declares a contract for generating an app identifier, with optional phone ID use, prefix and
 * suffix. It also exposes read-only phone, model, OS and platform strings. An enum lists phone
 * model identifiers, each tagged with a StringValue string.
 */
namespace beldeLin.Utilities.AppId
{

    public interface IAppIdGenerator
    {
        /// <summary>
        /// All three parameters are optional: usingPhoneId defaults to false, and prefix and suffix
        /// default to null.
        /// </summary>
        string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null);

        string PhoneId { get; }
        string PhoneModel { get; }
        string PhoneExtModel { get; }
        string OsVersion { get; }
        string Platform { get; }
    }

    /// <summary>
    /// Numbering starts at 1, so default(PhoneModels), which is 0, matches no member.
    /// </summary>
    public enum PhoneModels
    {
        [StringValue("iPhone X")]
        iPhoneX = 1,
        [StringValue("iPhone11")]
        iPhone11 = 2,
        [StringValue("iPhone12")]
        iPhone12 = 3,
        [StringValue("iPhone11,8")]
        iPhoneXR = 4,
        [StringValue("iPhone 8")]
        iPhone8 = 5,
        [StringValue("iPhone10,4")]
        iPhone84 = 6,
        [StringValue("iPhone10,1")]
        iPhone81 = 7,
        [StringValue("iPhone12,1")]
        iPhone11pro = 8,
        [StringValue("iPhone13,2")]
        iPhone12pro = 9,
        [StringValue("DEBUG")]
        DEBUG = 10,
        [StringValue("Plus")]
        PhonePlus = 11
    }
}
