namespace beldeLin.Languages
{
    /// <summary>
    /// Localization.
    /// This class is being used to represent the persistent locale settings and any defaults.
    /// </summary>
    public class Localization
    {
        /// <summary>
        /// The _country as a field in case there is need to expand capabilities of just getters or setter.
        /// </summary>
        public string Country
        {
            // Country reads and writes the public _Country field directly, so a change through
            // either one shows through the other.
            get { return _Country; }
            set { _Country = value; }
        }
        /// <summary>
        /// The _language as a field in case there is need to expand capabilities of just getters or setter.
        /// </summary>
        public string Language
        {
            // Language is backed by the public _Language field in the same way. Until it is set,
            // it holds the name of the en enum member.
            get { return _Language; }
            set { _Language = value; }
        }

        /// <summary>
        /// The default country is the US string.
        /// </summary>
        public string _Country = Countries.US.ToString();
        /// <summary>
        /// The default language is the English.
        /// </summary>
        public string _Language = Languages.en.ToString();
    }
}
