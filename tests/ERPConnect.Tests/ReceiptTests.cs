/*
 * Drives the receipt screens through scripted steps and checks both the screens and where each
 * receipt lands. An online save goes straight to the company's tblAndroidNotes. An offline save
 * stays in the phone's TABLERECEIPT until the update step uploads it. Receipt builds the step list
 * every test shares and Bank adds the bank payment mode with a cheque; each test then reads
 * screens by step position and queries the server through Company.Query and the phone's SQLite
 * through Phone.Local.
 */
using System.Linq;
using Xunit;

namespace ERPConnect.Tests
{
    public class ReceiptTests
    {
        /// <summary>
        /// Picks row 1 of MOPpinner for bank mode, then cheque 445566 and date 20-05-2025. The date
        /// comes back as 20-May-2025 on the phone and as 2025-05-20 on the server.
        /// </summary>
        static readonly string[] Bank = { "pick MOPpinner 1", "type txtChecqueNo 445566", "tap txtChecqueDate", "date txtChecqueDate 20-05-2025" };

        /// <summary>Home's receipt button, the customer of popup row 1 (MEENA STORES), the lines given, the amount and save.</summary>
        static string[] Receipt(string amount, params string[] lines) =>
            new[] { "tap btnReceipt", "tap txtCustomerSearchReceipt", "pick lv 1" }.Concat(lines)
                .Concat(new[] { "type txtReceiptAmount " + amount, "tap imgcartsave" }).ToArray();

        [Fact]
        public void ACashReceiptSavedOnlineGoesUpAndLeavesThePhone()
        {
            using var company = new Company();
            using var phone = new Phone();

            // With seven steps, screens[5] follows the tap on imgcartsave, showing C1 and the
            // print question, and screens[6] follows Cancel on that dialog.
            var screens = phone.SignedIn(company, Receipt("120.50", "type txtNarration PART").Concat(new[] { "dialog Cancel" }).ToArray());

            Assert.Contains("txtOrderNo TextView \"C1\"", screens[5]);
            Assert.Contains("DIALOG \"EVSAVEL ERP CONNECT\": Do you want to print? [Yes] [Cancel]", screens[5]);
            Assert.Contains("TOAST: SAVED", screens[6]);
            Assert.Contains("txtReceiptAmount EditText \"0\"", screens[6]);
            Assert.Equal("120.5|2001|CASH|PART|14", company.Query("TESTCO", "select amount || '|' || CrLID || '|' || TransType || '|' || Narration || '|' || VchTypeID from tblAndroidNotes where VchNo='C1'"));
            Assert.Equal(0L, phone.Local("select count(*) from TABLERECEIPT"));
            Assert.Equal("1", phone.Local("select ReceiptNo from vouchertable where VchID='14'"));
        }

        [Fact]
        public void OfflineReceiptsAreListedAndACashOneAfterABankOneHasNoBank()
        {
            using var company = new Company();
            using var phone = new Phone();

            // The network goes off before the first receipt, so both are stored on the phone as C1
            // and C2; screens[^2] is the screen after the last step, the offline list.
            var screens = phone.SignedIn(company, new[] { "network off" }.Concat(Receipt("250.00", Bank)).Concat(new[] { "dialog Cancel" })
                .Concat(Receipt("40", "type txtNarration SMALL")).Concat(new[] { "dialog Cancel", "back", "tap btnofflinereceipt" }).ToArray());

            Assert.Contains("txtHeading TextView \"OFFLINE RECEIPT\"", screens[^2]);
            Assert.Contains("lv ListView 2 rows", screens[^2]);
            Assert.Contains("t1=\"MEENA STORES\" t2=\"InvNo: C1\"", screens[^2]);
            Assert.Contains("t2=\"InvNo: C2\"", screens[^2]);
            Assert.Contains("t23=\"BillAmount:250.00\"", screens[^2]);
            Assert.Equal("4|BANK|445566|20-May-2025", phone.Local("select CrLID || '|' || Transtype || '|' || ChequeNo || '|' || ChequeDate from TABLERECEIPT where VchNo='C1'"));
            // The cash receipt saved after the bank one has an empty CrLID, cheque number and bank
            // name, so no bank field carries over.
            Assert.Equal("|CASH||", phone.Local("select CrLID || '|' || Transtype || '|' || ChequeNo || '|' || BankName from TABLERECEIPT where VchNo='C2'"));
            Assert.Equal("2", phone.Local("select ReceiptNo from vouchertable where VchID='14'"));
        }

        [Fact]
        public void UploadSendsABankReceiptWithItsChequeToTheServer()
        {
            using var company = new Company();
            using var phone = new Phone();
            // The phone has held 40000 receipts before, so the new receipt's _VchID is past the Int16 range.
            phone.Run(Phone.Registration(company));
            // Registration runs first so the phone's tables exist; a TABLERECEIPT sequence of
            // 40000 makes the next AUTOINCREMENT row 40001, above the Int16 maximum of 32767.
            phone.Local("INSERT INTO sqlite_sequence (name, seq) VALUES ('TABLERECEIPT', 40000)");

            var screens = phone.SignedIn(company, new[] { "network off" }.Concat(Receipt("250.00", Bank)).Concat(new[] { "dialog Cancel", "back", "network on", "tap btnUpdate" }).ToArray());

            Assert.Contains("TOAST: Sync Done", screens[^2]);
            // The phone's CrLID 4 arrives as DrLID 4 beside CrLID 2001, and the server row also
            // carries STATE BANK and Collected.
            Assert.Equal("250|2001|4|BANK|445566|STATE BANK|Collected", company.Query("TESTCO",
                "select amount || '|' || CrLID || '|' || DrLID || '|' || TransType || '|' || ChequeNo || '|' || BankName || '|' || ChequeStatus from tblAndroidNotes where VchNo='C1'"));
            Assert.Equal(new System.DateTime(2025, 5, 20), ((System.DateTime)company.Query("TESTCO", "select ChequeDate from tblAndroidNotes where VchNo='C1'")).Date);
            Assert.Equal(0L, phone.Local("select count(*) from TABLERECEIPT"));
        }

        [Fact]
        public void OnlineReceiptsShowTheUsersVoucherTypeOnly()
        {
            using var company = new Company();
            using var phone = new Phone();
            // Seeds one receipt of voucher type 14 and one of type 15; only C7, the type 14 row,
            // may be listed.
            company.Query("TESTCO", "INSERT INTO tblAndroidNotes (VchId, VchNo, VchDate, CrLID, DrLID, amount, VchTypeID, TransType) VALUES " +
                "(1, 'C7', '2025-03-05', 2001, 4, 310, 14, 'BANK'), (2, 'X1', '2025-03-06', 2001, 4, 99, 15, 'CASH')");

            var screens = phone.SignedIn(company, "tap btnupload");

            Assert.Contains("txtHeading TextView \"ONLINE RECEIPT\"", screens[0]);
            Assert.Contains("lv ListView 1 rows", screens[0]);
            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: C7\" t21=\"Date: 05/03/2025\" t23=\"BillAmount:310\"", screens[0]);
        }
    }
}
