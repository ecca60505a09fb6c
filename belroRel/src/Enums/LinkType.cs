/*
 * Two-member enum, where PrivacyPolicy is 0 and so is the default value.
 */
namespace belroRel.Enums
{
    public enum LinkType
    { PrivacyPolicy, EULA
    }
}
