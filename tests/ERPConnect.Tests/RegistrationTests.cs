/*
 * Runs the registration screen against a test company and checks what reaches the phone: the
 * company in spinner1, the move to sign-in, and the users, customers, items and vouchers copied
 * into SQLite. Settings are saved to preferences. Refusals keep the screen on MainActivity with a
 * toast. The last test starts an already registered phone and uses the change-company menu to
 * return to registration.
 */
using System.Linq;
using Plugin.DeviceInfo;
using Xunit;

namespace ERPConnect.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public void RegisteringCopiesTheCompanyAndOpensSignIn()
        {
            using var company = new Company();
            using var phone = new Phone();
            // The IMEI is built from the device id and name, each followed by an underscore, so
            // this settings row is tied to the phone under test.
            string device = CrossDeviceInfo.Current.Id + "_" + CrossDeviceInfo.Current.DeviceName + "_";
            company.Query("TESTCO", "INSERT INTO tblAndroidSettings (PrintCopies, Footer, SalesMan, IMEI) VALUES ('3', 'THANKS', 'RAJU', @p0)", device);

            var screens = phone.Run(Phone.Registration(company));

            // screens[5] shows spinner1 holding the company, and screens[6], one step later, is
            // the sign-in screen.
            Assert.Contains("spinner1 Spinner [0] \"TEST COMPANY\"", screens[5]);
            Assert.StartsWith("[loginactivity]", screens[6]);
            Assert.Contains("header TextView \"TESTCO\"", screens[6]);
            Assert.Equal(1L, phone.Local("select count(*) from usertable where UserName='SALES'"));
            Assert.Equal(2L, phone.Local("select count(*) from customertable where GroupName='CUSTOMER'"));
            Assert.Equal(3L, phone.Local("select count(*) from itemtable"));
            Assert.Equal(4L, phone.Local("select count(*) from vouchertable"));
            Assert.Equal("TESTCO", phone.Local("select CompanyCode from LOGINTABLE"));
            Assert.Contains("\"Footer\": \"THANKS\"", phone.Preferences);
            Assert.Contains("\"SalesMan\": \"RAJU\"", phone.Preferences);
            Assert.Contains("\"PrintCopies\": \"3\"", phone.Preferences);
        }

        [Fact]
        public void AnUnknownClientOrAnEmptyMobileIsRefusedAndTheScreenStays()
        {
            using var company = new Company();
            using var phone = new Phone();
            var lines = Phone.Registration(company);
            // Step 1 becomes an unknown client id and only the first five steps run, so the run
            // ends at screens[5], where the refusal shows.
            lines[1] = "type txtclientid 9999";

            var screens = phone.Run(lines.Take(5).ToArray());

            Assert.Contains("TOAST: Company Not Available", screens[5]);
            Assert.StartsWith("[MainActivity]", screens[5]);
            Assert.DoesNotContain("spinner1 ", screens[5]);

            // The second run keeps every registration step except the one typing the mobile
            // number.
            var empty = phone.Run(Phone.Registration(company).Where(line => !line.StartsWith("type txtmobile")).ToArray());

            Assert.Contains("TOAST: Check CloudDetails , ClientID & MobileNumber", empty[5]);
            Assert.StartsWith("[MainActivity]", empty[5]);
        }

        [Fact]
        public void StartingAgainAfterRegisteringOpensSignInAndChangeCompanyComesBack()
        {
            using var company = new Company();
            using var phone = new Phone();
            phone.Run(Phone.Registration(company));
            string device = CrossDeviceInfo.Current.Id + "_" + CrossDeviceInfo.Current.DeviceName + "_";
            company.Query("TESTCO", "INSERT INTO tblAndroidSettings (Footer, IMEI) VALUES ('AGAIN', @p0)", device);

            // Mobile and e-mail left empty: OK's first handler opens sign-in with the saved login and data; ok_Click downloads nothing.
            var screens = phone.Run("menu 1", "tap delete", "type txtcloudname " + company.CloudName, "type txtclientid 2002",
                "tap select", "pick spinner1 0", "tap ok");

            // screens[0] is the start screen, sign-in because the phone is registered. screens[1]
            // follows menu 1 and shows the saved client id, company and a delete button.
            // screens[2] follows delete and has them cleared.
            Assert.StartsWith("[loginactivity]", screens[0]);
            Assert.StartsWith("[MainActivity]", screens[1]);
            Assert.Contains("txtclientid EditText \"2002\"", screens[1]);
            Assert.Contains("spinner1 Spinner [0] \"TEST COMPANY\"", screens[1]);
            Assert.Contains("delete Button", screens[1]);
            Assert.Contains("txtclientid EditText \"\"", screens[2]);
            Assert.DoesNotContain("spinner1 ", screens[2]);
            Assert.StartsWith("[loginactivity]", screens[7]);
            Assert.Contains("header TextView \"TESTCO\"", screens[7]);
            Assert.DoesNotContain("CRASH", screens[7]);
            // The mobile from the first registration stays in LOGINTABLE.
            Assert.Equal("5550100", phone.Local("select mobile from LOGINTABLE"));
            Assert.DoesNotContain("AGAIN", phone.Preferences);
        }
    }
}
