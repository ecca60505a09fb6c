/*
 * Checks start-up: a fresh Phone opens on the first-run login page, whose sign-up form formats a
 * typed phone number and goes back to login, and a full sign-up and log-in reach home.
 */
using Xunit;

namespace belroRel.Tests
{
    public class AppStartTests
    {
        [Fact]
        public void TheAppStartsOnTheLoginPageAndItsHandlersRun()
        {
            using (var phone = new Phone())
            {
                phone.Shows("== LoginPage ==");
                phone.Shows("button \"SIGN UP\"");
                Assert.DoesNotContain("entry \"Password\"", phone.Text);

                phone.Tap("button \"SIGN UP\"");
                phone.Shows("SignUpPage");
                phone.Type("Phone Number", "5551234567");
                // Ten typed digits come back formatted in the entry.
                phone.Shows("entry \"Phone Number\" = \"(555) 123-4567\"");

                phone.Send("back");
                phone.Shows("== LoginPage ==");
            }
        }

        [Fact]
        public void ANewProviderSignsUpLogsInAndReachesHome()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("start@example.com");
                phone.Shows("HomePage");
                phone.Shows("label \"Orders\"");
            }
        }
    }
}
