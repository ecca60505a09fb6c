/*
 * Cleans and checks the text typed into entry fields. Each Format method reduces its input to
 * digits with Digits, cuts it to the length limit of its kind and, for dates and phones, puts the
 * separators back in. The IsValid methods check the finished text, and the Get methods give the
 * length, keyboard, mask and numeric range an entry uses. Of all the methods here, only
 * IsValidDate reads the country argument.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    /// <summary>
    /// Formatting and validation rules for entry fields, by country. Formatters return their input
    /// unchanged when it is already formatted, because entry fields run them again on the text
    /// they write back.
    /// </summary>
    public static class Validators
    {
        /// <summary>
        /// The kinds of check a field can name. Several members name the same kind, such as the
        /// phone, postal and zip variants.
        /// </summary>
        public enum ValidatorType
        {
            None,
            Required,
            name,
            Numeric,
            Date,
            WoundAge,
            Telephone,
            Phone,
            PhoneNumber,
            PhoneNumberValidator,
            PhoneValidator,
            ValidatorPhoneUSA,
            PostalCode,
            Postal,
            PostalCodeValidator,
            Zip,
            ZipCode,
            ZIPCode,
            zipcode,
            ZIPValidator,
            NPI,
            Password,
            PasswordMatch,
            OrderNumber,
            OrderNumberCheck,
            VACRentalOrderNumber,
            VACTherapyUnitNumber,
            VerificationCode,
            PrimaryCareGiver
        }

        const int PhoneDigits = 10;
        const int DateDigits = 8;
        const int PostalCodeDigits = 5;
        const int NPIDigits = 10;
        const int OrderNumberDigits = 8;
        const int VerificationCodeDigits = 6;
        /// <summary>
        /// The shortest password IsValidPassword accepts. GetPasswordEntryLimit uses only the
        /// maximum below it.
        /// </summary>
        const int PasswordMinLength = 8;
        const int PasswordMaxLength = 20;

        static string Digits(string value)
        {
            // A null input becomes empty, so callers can read Length without checking for null.
            // Only characters that char.IsDigit accepts are kept.
            return value == null ? string.Empty : new string(value.Where(char.IsDigit).ToArray());
        }

        static string DateFormat(string country)
        {
            // Any country other than exactly "US", including null, gets day-first order.
            return country == "US" ? "MM/dd/yyyy" : "dd/MM/yyyy";
        }

        public static string CleanDate(string value)
        {
            return Digits(value);
        }

        public static int GetDateEntryLimit(string country)
        {
            // Counts digits only, and is the same for every country.
            return DateDigits;
        }

        /// <summary>
        /// Puts the separators into the typed digits as they come: "0312" gives "03/12", and
        /// "03122024" gives "03/12/2024". Digits past the eighth are dropped.
        /// </summary>
        public static string FormatDate(string value, string country)
        {
            string digits = Digits(value);
            if (digits.Length > DateDigits) digits = digits.Substring(0, DateDigits);
            // For example, "03122" gives "03" + "/" + "12" + "/" + "2", that is "03/12/2".
            if (digits.Length > 4) return digits.Substring(0, 2) + "/" + digits.Substring(2, 2) + "/" + digits.Substring(4);
            if (digits.Length > 2) return digits.Substring(0, 2) + "/" + digits.Substring(2);
            return digits;
        }

        public static bool IsValidDate(string value, string country, DateTime minimum, DateTime maximum)
        {
            DateTime date;
            // Null or text in another shape returns false. The output of FormatDate for eight
            // digits has the two-digit fields this exact format expects.
            if (!DateTime.TryParseExact(value, DateFormat(country), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return false;
            // Comparing the .Date parts ignores the time of day, so both bounds include their
            // whole day.
            return date.Date >= minimum.Date && date.Date <= maximum.Date;
        }

        public static int GetPhoneEntryLimit(string country)
        {
            // 14 characters, the length of a formatted ten-digit number with no extension.
            return "(000) 000-0000".Length;
        }

        /// <summary>
        /// US style "(555) 123-4567", built up as the digits are typed. With an extension the
        /// digits after the tenth follow as " x123"; without one they are dropped.
        /// </summary>
        public static string FormatPhoneNumber(string value, string country, bool withExtension)
        {
            string digits = Digits(value);
            // Returning empty here keeps a cleared field empty instead of showing "(".
            if (digits.Length == 0) return string.Empty;
            string extension = digits.Length > PhoneDigits ? digits.Substring(PhoneDigits) : string.Empty;
            // For example, "5551234567890" keeps "890" as the extension and "5551234567" as the
            // number, which gives "(555) 123-4567 x890".
            if (digits.Length > PhoneDigits) digits = digits.Substring(0, PhoneDigits);
            string formatted;
            if (digits.Length > 6) formatted = "(" + digits.Substring(0, 3) + ") " + digits.Substring(3, 3) + "-" + digits.Substring(6);
            else if (digits.Length > 3) formatted = "(" + digits.Substring(0, 3) + ") " + digits.Substring(3);
            else formatted = "(" + digits;
            if (withExtension && extension.Length > 0) formatted += " x" + extension;
            return formatted;
        }

        public static bool IsValidPhoneNumber(string value, string country)
        {
            // Only digits, parentheses, hyphen, dot, space and plus may appear, and there must be
            // exactly ten digits. So "+1 555 123 4567", with eleven digits, fails.
            return value != null && Regex.IsMatch(value, @"^[0-9()\-. +]*$") && Digits(value).Length == PhoneDigits;
        }

        public static bool IsValidPhoneNumberExtension(string value, string country)
        {
            // Also allows 'x' and needs at least ten digits, so the extension digits are counted
            // too.
            return value != null && Regex.IsMatch(value, @"^[0-9()\-. +x]*$") && Digits(value).Length >= PhoneDigits;
        }

        /// <summary>
        /// The digits to dial: the ten digits of the number, then, with an extension, the dial
        /// pause and the extension digits.
        /// </summary>
        public static string GetPurePhoneLink(string value, string country, bool withExtension, string dialPause)
        {
            string digits = Digits(value);
            // Ten or fewer digits are returned as they are, even when the number is incomplete.
            if (digits.Length <= PhoneDigits) return digits;
            string link = digits.Substring(0, PhoneDigits);
            // For example, "(555) 123-4567 x890" with a pause of "," gives "5551234567,890".
            // Without an extension, the extra digits are dropped.
            if (withExtension) link += dialPause + digits.Substring(PhoneDigits);
            return link;
        }

        public static int GetPostalCodeEntryLimit(string country)
        {
            return PostalCodeDigits;
        }

        public static Keyboard GetPostalCodeKeyboardType(string country)
        {
            return Keyboard.Numeric;
        }

        public static string GetPostalCodeFormat(string country)
        {
            return new string('#', PostalCodeDigits);
        }

        public static double GetPostalCodeMin(string country)
        {
            return 0;
        }

        public static double GetPostalCodeMax(string country)
        {
            return 99999;
        }

        public static string FormatPostalCode(string value, string country)
        {
            string digits = Digits(value);
            // Extra digits are cut off, so "123456" becomes "12345".
            return digits.Length > PostalCodeDigits ? digits.Substring(0, PostalCodeDigits) : digits;
        }

        public static bool IsValidPostalCode(string value, string country)
        {
            // Exactly five digits. A hyphenated nine-digit form fails.
            return value != null && Regex.IsMatch(value, "^[0-9]{" + PostalCodeDigits + "}$");
        }

        public static int GetNPIEntryLimit(string country)
        {
            return NPIDigits;
        }

        public static Keyboard GetNPIKeyboardType(string country)
        {
            return Keyboard.Numeric;
        }

        public static string GetNPIFormat(string country)
        {
            return new string('#', NPIDigits);
        }

        public static double GetNPIMin(string country)
        {
            return 1000000000;
        }

        public static double GetNPIMax(string country)
        {
            return 9999999999;
        }

        public static bool IsValidNPI(string value, string country)
        {
            // Accepts any ten digits, including a leading 0 that lies below GetNPIMin.
            return value != null && Regex.IsMatch(value, "^[0-9]{" + NPIDigits + "}$");
        }

        public static int GetPasswordEntryLimit(string country)
        {
            return PasswordMaxLength;
        }

        /// <summary>
        /// From 8 to 20 characters, with at least one letter and one digit.
        /// </summary>
        public static bool IsValidPassword(string value, string country)
        {
            // "abcdefgh" fails because it has no digit, while "abc12345" passes. char.IsLetter
            // also counts letters outside ASCII.
            return value != null && value.Length >= PasswordMinLength && value.Length <= PasswordMaxLength
                && value.Any(char.IsLetter) && value.Any(char.IsDigit);
        }

        public static string FormatOrderNumber(string value)
        {
            string digits = Digits(value);
            return digits.Length > OrderNumberDigits ? digits.Substring(0, OrderNumberDigits) : digits;
        }

        public static string FormatVerificationCode(string value)
        {
            string digits = Digits(value);
            return digits.Length > VerificationCodeDigits ? digits.Substring(0, VerificationCodeDigits) : digits;
        }

        public static string FormatVACTherapyUnitNumber(string value)
        {
            // Null stays null here, where the Digits-based formatters return empty.
            // char.IsLetterOrDigit keeps letters outside ASCII, which IsValidVacTherapyNumber then
            // rejects.
            return value == null ? null : new string(value.Where(char.IsLetterOrDigit).ToArray());
        }

        public static bool IsValidVacTherapyNumber(string value)
        {
            // Three or more ASCII letters or digits, with nothing else.
            return value != null && Regex.IsMatch(value, "^[A-Za-z0-9]{3,}$");
        }

        public static bool IsValidEmail(string value)
        {
            return value != null && Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
