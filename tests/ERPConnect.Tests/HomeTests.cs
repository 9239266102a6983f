/*
 * Checks the sign-in and home screen paths: remember-me, downloading customers and items again,
 * the refresh summary, upload, settings, and leaving the app. Most tests use phone.Run, whose
 * result begins with the screen shown before the first step and then has one screen per step, so
 * screens[i] follows step i. SignedIn numbers its screens from the first step instead. Whatever
 * one Run leaves behind, such as remembered fields or preferences, is seen by the next Run on the
 * same Phone.
 */
using System.Linq;
using Plugin.DeviceInfo;
using Xunit;

namespace ERPConnect.Tests
{
    public class HomeTests
    {
        [Fact]
        public void SigningInOpensHomeAndRememberMeFillsTheFieldsAtTheNextStart()
        {
            using var company = new Company();
            using var phone = new Phone();
            // The registration steps followed by a sign-in with remember-me checked.
            var lines = Phone.Registration(company).Concat(new[] { "type edtUname sales", "type edtPwd pass", "check chkbox", "tap btnLogin" });

            var screens = phone.Run(lines.ToArray());
            // A second Run starts the app again. next[0] is its opening screen, before the wrong
            // password is typed over the remembered one.
            var next = phone.Run("type edtPwd wrong", "tap btnLogin");

            Assert.StartsWith("[headingactivity]", screens[10]);
            Assert.Contains("txtactionbarheading TextView \"TESTCO(SALES)\"", screens[10]);
            Assert.Contains("edtUname EditText \"sales\"", next[0]);
            Assert.Contains("edtPwd EditText \"pass\"", next[0]);
            Assert.Contains("chkbox CheckBox [x]", next[0]);
            // The wrong password is refused, and the app stays on the sign-in screen.
            Assert.Contains("TOAST: Check Username and password", next[2]);
            Assert.StartsWith("[loginactivity]", next[2]);
        }

        [Fact]
        public void SyncOnSignInDownloadsAgainAndTheMenuSyncToo()
        {
            using var company = new Company();
            using var phone = new Phone();
            phone.Run(Phone.Registration(company));
            company.Query("TESTCO", "UPDATE tblLedger SET LName='MEENA STORES NEW' WHERE LID=2001");

            // btnsync downloads again and brings the renamed ledger into the phone's
            // customertable.
            phone.Run("tap btnsync");
            Assert.Equal("MEENA STORES NEW", phone.Local("select LName from customertable where LID=2001"));
            // Afterwards the server holds exactly one settings row.
            Assert.Equal(1, company.Query("TESTCO", "select count(*) from tblAndroidSettings"));

            company.Query("TESTCO", "UPDATE vwItemsForMobApp SET Srate=25 WHERE ItemID=21");
            // The first menu entry syncs as well, fetching SALT's new rate of 25.
            var screens = phone.Run("menu 0");
            Assert.Contains("TOAST: SyncDone", screens[1]);
            Assert.Equal(25.0, System.Convert.ToDouble(phone.Local("select Srate from itemtable where ItemID=21")));
        }

        [Fact]
        public void RefreshShowsTheSyncSummaryAndItsOkReturnsToSignIn()
        {
            using var company = new Company();
            using var phone = new Phone();

            var screens = phone.SignedIn(company, "tap btnrefresh", "tap updateBtn");

            string summary = screens[0];
            // Each count appears in a New and an Old field. Nothing changes on the server between
            // the syncs, so both hold the same figures.
            foreach (string field in new[] { "NewTotalItem TextView \"3\"", "NewStockItem TextView \"2\"", "NewZeroStockItem TextView \"1\"", "NewLedger TextView \"3\"",
                                             "OldTotalItem TextView \"3\"", "OldStockItem TextView \"2\"", "OldZeroStockItem TextView \"1\"", "OldLedger TextView \"3\"" })
                Assert.Contains("txt" + field, summary);
            Assert.Contains("txtcom TextView \"TESTCO\"", summary);
            // OK on the summary returns to sign-in.
            Assert.StartsWith("[loginactivity]", screens[1]);

            // The summary closed with back: the home screen's next job opens the local database again.
            var again = phone.SignedIn(company, "tap btnrefresh", "back", "tap btnofflineSale");
            Assert.Contains("txtHeading TextView \"OFFLINE SALES\"", again[2]);
            Assert.DoesNotContain("TOAST", again[2]);
        }

        [Fact]
        public void UploadSaysSyncDoneAndDoesNothingOffline()
        {
            using var company = new Company();
            using var phone = new Phone();

            // Update is tapped once while online and once after the network is turned off.
            var screens = phone.SignedIn(company, "tap btnUpdate", "network off", "tap btnUpdate");

            Assert.Contains("TOAST: Sync Done", screens[0]);
            // Offline, Update shows neither a toast nor a dialog.
            Assert.DoesNotContain("TOAST", screens[2]);
            Assert.DoesNotContain("DIALOG", screens[2]);
        }

        [Fact]
        public void SettingsAreSavedShownAgainAndUploadedAndCancelKeepsThem()
        {
            using var company = new Company();
            using var phone = new Phone();
            // The server's settings row is keyed by the device id and device name, each followed
            // by an underscore.
            string device = CrossDeviceInfo.Current.Id + "_" + CrossDeviceInfo.Current.DeviceName + "_";

            phone.Run(Phone.Registration(company));
            // Saved after a restart: the settings row is still keyed by this device.
            var screens = phone.Run(Phone.SignIn.Concat(new[] { "tap btnSettings", "pick tabLayout 1", "type txtPrintCopies 2", "pick spnsalesprint 2",
                "pick spnReceiptprint 1", "tap btnSaveSetting", "tap btnSettings", "pick tabLayout 1",
                "type txtPrintCopies 5", "tap btnCancelSetting", "tap btnSettings", "pick tabLayout 1" }).ToArray());

            Assert.Contains("TOAST: Settings Saved", screens[9]);
            Assert.Contains("txtPrintCopies EditText \"2\"", screens[11]);
            Assert.Contains("spnsalesprint Spinner [2] \"Scheme2(3 Inch)\"", screens[11]);
            Assert.Contains("spnReceiptprint Spinner [1] \"Scheme2(3 Inch)\"", screens[11]);
            // Cancel after typing 5 keeps the saved 2.
            Assert.Contains("txtPrintCopies EditText \"2\"", screens[15]);
            // The saved copy count also reaches the phone's preferences.
            Assert.Contains("\"PrintCopies\": \"2\"", phone.Preferences);
            Assert.Equal("2", company.Query("TESTCO", "select PrintCopies from tblAndroidSettings where IMEI=@p0", device));
            Assert.Equal("Scheme2(3 Inch)", company.Query("TESTCO", "select PrintScheme from tblAndroidSettings where IMEI=@p0", device));
        }

        [Fact]
        public void BackLeavesHomeForSignInAndEndsTheAppFromSignInAndRegistration()
        {
            using var company = new Company();
            using var phone = new Phone();

            // Back from home returns to sign-in. Back from sign-in asks about logging out, and
            // Logout ends the app.
            var screens = phone.SignedIn(company, "back", "back", "dialog Logout");
            var again = phone.Run("menu 1", "back");

            // Counted from the end: ^3 follows the first back, ^2 the second back, ^1 the Logout
            // answer.
            Assert.StartsWith("[loginactivity]", screens[^3]);
            Assert.Contains("DIALOG \"ERP CONNECT\" [Logout] [Cancel]", screens[^2]);
            Assert.Contains("(app ended: System.exit(0))", screens[^1]);
            // menu 1 on the sign-in screen opens registration, and back there kills the process.
            Assert.StartsWith("[MainActivity]", again[1]);
            Assert.Contains("(app ended: Process.killProcess)", again[2]);
        }
    }
}
