/*
 * Runs the app against a loopback port where no server answers, and checks the first registration
 * screen, the connection error after select, and the reply to tapping ok.
 */
using Xunit;

namespace ERPConnect.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnRegistrationAndShowsTheConnectionErrorWhenNoServerAnswers()
        {
            using var phone = new Phone();
            var screens = phone.Run("type txtcloudname 127.0.0.1,1", "type txtclientid 7", "type txtmobile 5550100", "tap select", "tap ok");

            Assert.StartsWith("[MainActivity]", screens[0]);
            foreach (string id in new[] { "txtcloudname", "txtclientid", "txtmobile", "txtfullname", "select" })
                Assert.Contains(id + " ", screens[0]);
            // The leading newline matches these ids only at the start of a line, so ok, delete and
            // spinner1 must not be listed on the first screen.
            foreach (string id in new[] { "ok ", "delete ", "spinner1 " })
                Assert.DoesNotContain("\n" + id, screens[0]);
            Assert.Contains("TOAST: A network-related or instance-specific error", screens[4]);
            Assert.Contains("txtclientid EditText \"7\"", screens[4]);
            Assert.DoesNotContain("spinner1 ", screens[4]);
            Assert.Contains("ok is gone", screens[5]);
        }
    }
}
