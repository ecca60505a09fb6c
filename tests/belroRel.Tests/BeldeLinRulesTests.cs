/*
 * Tests that feed the language dictionary loader in-memory text and call the phone, postal code,
 * date, password, email, version and lookup helpers directly, asserting exact outputs for fixed
 * inputs. Each test runs on its own, with no shared setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using beldeLin.Controls;
using beldeLin.Controls.Helpers;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using Xunit;

namespace belroRel.Tests
{
    public class BeldeLinRulesTests
    {
        /// <summary>
        /// Wraps text as UTF-8 bytes in a stream, the form LoadDictionary is given in these tests.
        /// </summary>
        static Stream Text(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        [Fact]
        public void DictionaryKeepsFirstValueUnlessOverwritingAndSplitsAtFirstColon()
        {
            Internationalization.LoadDictionary(Text("RulesTestKey: first\nRulesTestUrl: http://a:b\nno colon line\n"));
            // A second load without the extra argument must keep the value "first" already stored
            // for the repeated key.
            Internationalization.LoadDictionary(Text("RulesTestKey: second\n"));
            Assert.Equal("first", Internationalization.Translate("RulesTestKey"));
            Assert.Equal("http://a:b", Internationalization.Translate("RulesTestUrl"));

            // Passing true lets the repeated key take the new value, "third".
            Internationalization.LoadDictionary(Text("RulesTestKey: third\n"), true);
            Assert.Equal("third", Internationalization.Translate("RulesTestKey"));
        }

        [Fact]
        public void TranslateFallsBackToTheKeyAndExpandsEscapes()
        {
            // The text holds a backslash followed by n, which Translate is expected to turn into
            // Environment.NewLine.
            Internationalization.LoadDictionary(Text("RulesTestLines: one\\ntwo\n"));
            Assert.Equal("one" + Environment.NewLine + "two", Internationalization.Translate("RulesTestLines"));
            // A key missing from the dictionary comes back as the key itself, and null gives an
            // empty string.
            Assert.Equal("RulesTestMissingKey", Internationalization.Translate("RulesTestMissingKey"));
            Assert.Equal("", Internationalization.Translate(null));
        }

        [Fact]
        public void PhoneNumbersFormatOnceAndValidateByDigits()
        {
            string formatted = Validators.FormatPhoneNumber("5551234567", "US", false);
            Assert.Equal("(555) 123-4567", formatted);
            // Formatting a number that is already formatted must return it unchanged.
            Assert.Equal(formatted, Validators.FormatPhoneNumber(formatted, "US", false));
            // With the flag set, digits past the tenth become an extension, " x89"; without it
            // they are dropped.
            Assert.Equal("(555) 123-4567 x89", Validators.FormatPhoneNumber("555123456789", "US", true));
            Assert.Equal("(555) 123-4567", Validators.FormatPhoneNumber("555123456789", "US", false));
            Assert.True(Validators.IsValidPhoneNumber(formatted, "US"));
            Assert.True(Validators.IsValidPhoneNumber("5551234567", "US"));
            Assert.False(Validators.IsValidPhoneNumber("(555) 123-456", "US"));
            // The link keeps only the digits, with the given separator ",," between the number and
            // the extension.
            Assert.Equal("5551234567,,89", Validators.GetPurePhoneLink("(555) 123-4567 x89", "US", true, ",,"));
        }

        [Fact]
        public void PostalCodesDatesAndPasswords()
        {
            Assert.Equal("12345", Validators.FormatPostalCode("12345-678", "US"));
            Assert.True(Validators.IsValidPostalCode("12345", "US"));
            Assert.False(Validators.IsValidPostalCode("1234", "US"));

            Assert.Equal("03/12/2024", Validators.FormatDate("03122024", "US"));
            // A partial input of three digits is formatted as far as it goes.
            Assert.Equal("03/1", Validators.FormatDate("031", "US"));
            Assert.True(Validators.IsValidDate("03/12/2024", "US", new DateTime(2000, 1, 1), new DateTime(2030, 1, 1)));
            // The same date fails when it falls before the lower bound of 2025.
            Assert.False(Validators.IsValidDate("03/12/2024", "US", new DateTime(2025, 1, 1), new DateTime(2030, 1, 1)));
            Assert.False(Validators.IsValidDate("13/12/2024", "US", DateTime.MinValue, DateTime.MaxValue));

            Assert.True(Validators.IsValidPassword("secret123", "US"));
            // Each failing password differs from "secret123" in one way: "short1" is shorter,
            // "lettersonly" has no digit.
            Assert.False(Validators.IsValidPassword("short1", "US"));
            Assert.False(Validators.IsValidPassword("lettersonly", "US"));
            Assert.True(Validators.IsValidEmail("a.b@example.com"));
            Assert.False(Validators.IsValidEmail("a.b@example"));
        }

        [Fact]
        public void VersionsKeepTheirFirstTwoParts()
        {
            Assert.Equal("9.0", VersionHelper.AndroidMajorMediumVersion("9.0.1"));
            // A version with a single part is returned as it is.
            Assert.Equal("2", VersionHelper.AndroidMajorMediumVersion("2"));
        }

        [Fact]
        public void LookupConvertersPutAnEmptyOptionFirstAndCarryTheStateWhenAsked()
        {
            var yesNo = LookupUtils.GetLookUps(LookupCategory.YesNoSelect);
            var options = yesNo.GetPickerOptionsFromLookUps();
            // The Yes/No lookup yields three options, the empty one first.
            Assert.Equal(new[] { "", "Yes", "No" }, options.ConvertAll(o => o.Description));
            Assert.Equal("Yes", options[1].Value);
            Assert.Empty(new List<LookupItem>().GetPickerOptionsFromLookUps());

            var cities = new List<City> { new City { CityName = "Austin", StateCode = "TX" } };
            // Passing false as the second argument leaves out the state; omitting it gives
            // "Austin, TX".
            Assert.Equal("Austin", cities.GetPickerOptionsFromPostalCode(false, false)[0].Value);
            Assert.Equal("Austin, TX", cities.GetPickerOptionsFromPostalCode(false)[0].Value);
        }
    }
}
