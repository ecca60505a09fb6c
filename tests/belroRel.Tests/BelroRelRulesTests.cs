/*
 * Checks three pieces of app logic without a Phone: a Crypto round trip with a key and salt, the
 * LookupUtils groups and delivery times, and how environment variables choose
 * EnvironmentHelper.Configuration.
 */
using System;
using System.Security.Cryptography;
using beldeLin.Controls;
using beldeLin.Controls.Helpers;
using belroRel;
using Xunit;

namespace belroRel.Tests
{
    public class BelroRelRulesTests
    {
        [Fact]
        public void CryptoDecryptsWhatItEncryptedOnlyWithTheSameKeyAndSalt()
        {
            // A fresh random key and a 16-byte salt; the stored string must differ from the text
            // and decrypt back only with the same pair.
            string key = Crypto.RandomKey();
            byte[] salt = Crypto.CreateSalt(16);
            string stored = Crypto.FromBytesToString(Crypto.EncryptAes("Main Street Clinic", key, salt));

            Assert.NotEqual("Main Street Clinic", stored);
            Assert.Equal("Main Street Clinic", Crypto.DecryptAes(Crypto.FromStringToBytes(stored), key, salt));
            // Decrypting with another random key is expected to throw; ThrowsAny also accepts
            // types derived from CryptographicException.
            Assert.ThrowsAny<CryptographicException>(() => Crypto.DecryptAes(Crypto.FromStringToBytes(stored), Crypto.RandomKey(), salt));
        }

        [Fact]
        public void LookupGroupsAndDeliveryTimes()
        {
            Assert.Equal(new[] { "Yes", "No" }, LookupUtils.GetLookUps(eLookUpType.LEFT_RIGHT).ConvertAll(l => l.LookupDescription));
            // An unknown group number gives an empty list rather than an error.
            Assert.Empty(LookupUtils.GetLookUps(99));
            var times = new System.Collections.Generic.List<string>(LookupUtils._timeValues);
            // Index 0 is a blank choice; 6:00 AM at index 1 and 10:30 AM at index 10 fit half-hour
            // steps, nine of them from one to the other.
            Assert.Equal("", times[0]);
            Assert.Equal("6:00 AM", times[1]);
            Assert.Equal("10:30 AM", times[10]);
            Assert.Equal("9:00 PM", times[times.Count - 1]);
        }

        [Fact]
        public void TheEnvironmentSettingChoosesTheConfiguration()
        {
            string environment = Environment.GetEnvironmentVariable("BELROREL_ENVIRONMENT");
            string port = Environment.GetEnvironmentVariable("BELROREL_SERVER_PORT");
            // The variables belong to the whole process, so their old values are restored in
            // finally; the assembly turns off test parallelization, so no other test reads them
            // meanwhile.
            try
            {
                Environment.SetEnvironmentVariable("BELROREL_ENVIRONMENT", null);
                Environment.SetEnvironmentVariable("BELROREL_SERVER_PORT", "6123");
                // With no environment name set, LocalDev is chosen and the API base address is
                // built from the port variable.
                Assert.Equal(EnvironmentType.LocalDev, EnvironmentHelper.Configuration.Environment);
                Assert.False(EnvironmentHelper.Configuration.IsInScreenUnitTestingMode);
                Assert.Equal("http://127.0.0.1:6123/api/", EnvironmentHelper.Configuration.APIBaseUrl);

                Environment.SetEnvironmentVariable("BELROREL_ENVIRONMENT", "localunit");
                // Configuration is expected to reflect the variable on each read, so setting
                // localunit turns screen unit testing mode on.
                Assert.True(EnvironmentHelper.Configuration.IsInScreenUnitTestingMode);
            }
            finally
            {
                Environment.SetEnvironmentVariable("BELROREL_ENVIRONMENT", environment);
                Environment.SetEnvironmentVariable("BELROREL_SERVER_PORT", port);
            }
        }
    }
}
