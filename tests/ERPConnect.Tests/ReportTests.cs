/*
 * Seeds uploaded sales and receipts on the server, opens the report screen and checks both the
 * on-screen lists and the PDF the fab button exports. Uploads gives each closing-report line a
 * known amount for today and for three days ago. Pdf turns pdf/Report.pdf in the phone's data
 * folder into one line of text. Online, tab 3 is the closing report and tab 4 stock on device;
 * offline, only Stock On Device and Summary On Device remain.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ERPConnect.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// Gives the dd-MM-yyyy form the date steps type; the screen then shows the date as
        /// dd-MMM-yyyy.
        /// </summary>
        static string Day(int days) => DateTime.Today.AddDays(days).ToString("dd-MM-yyyy");

        /// <summary>Uploaded cash and credit sales (today, and a cash sale 3 days ago) and cash receipts (today, and 3 days ago at this hour).</summary>
        static void Uploads(Company company)
        {
            company.Query("TESTCO", "INSERT INTO tblAndroidSales (InvId, InvNo, InvDate, MOP, VchTypeID, BillAmt) VALUES (1, 'B1', CONVERT(date, GETDATE()), 'CASH', 11, 120), (2, 'B2', CONVERT(date, GETDATE()), 'CREDIT', 11, 80), (3, 'B3', DATEADD(day, -3, CONVERT(date, GETDATE())), 'CASH', 11, 999)");
            // C0 keeps the current time three days back rather than midnight, so the closing
            // report has to count whole days to include it.
            company.Query("TESTCO", "INSERT INTO tblAndroidNotes (VchNo, VchDate, amount, VchTypeID, TransType) VALUES ('C1', CONVERT(date, GETDATE()), 300, 14, 'CASH'), ('C0', DATEADD(day, -3, GETDATE()), 500, 14, 'CASH')");
        }

        /// <summary>The exported pdf/Report.pdf as text, blanks collapsed.</summary>
        static string Pdf(Phone phone)
        {
            // pdftotext writes its text to standard output when the output file is given as -.
            var start = new ProcessStartInfo("pdftotext", "\"" + Path.Combine(phone.DataFolder, "sdcard", "pdf", "Report.pdf") + "\" -") { RedirectStandardOutput = true };
            using var process = Process.Start(start);
            // Standard output is read to the end before WaitForExit, so a full pipe cannot stall
            // pdftotext.
            string text = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // Collapsing all whitespace lets asserts match across the PDF's line breaks, such as
            // two table rows in one string.
            return Regex.Replace(text, @"\s+", " ");
        }

        [Fact]
        public void ItemSummaryAndClosingReportShowTheSalesOfTheRange()
        {
            using var company = new Company();
            using var phone = new Phone();
            Uploads(company);

            var screens = phone.SignedIn(company, "tap imgbtnreport", "pick idtab 3", "tap txtFromDate", "date txtFromDate " + Day(-3),
                "tap txtToDate", "date txtToDate " + Day(-3), "tap imgrefresh");

            // Rows O1 at 149.75 and S1 at 100 add to 249.75, the txttotal.
            Assert.Contains("ls ListView 2 rows\n  [0] t0=\"O1\" t3=\"1\" t2=\"149.75\"\n  [1] t0=\"S1\" t3=\"5\" t2=\"100\"\n", screens[0]);
            Assert.Contains("txttotal TextView \"249.75\"", screens[0]);
            Assert.Contains("tt1=\"CashSales\" tt4=\"120\"", screens[1]);
            Assert.Contains("tt1=\"CreditSales\" tt4=\"80\"", screens[1]);
            Assert.Contains("tt1=\"Cashreceipt\" tt4=\"300\"", screens[1]);
            // Total cash is cash sales plus cash receipts, 120 + 300 = 420; the credit sale of 80
            // is left out.
            Assert.Contains("txtParticulars TextView \"Total Cash  : \"\ntxttotal TextView \"420\"", screens[1]);
            Assert.Contains("txtToDate EditText \"" + DateTime.Today.AddDays(-3).ToString("dd-MMM-yyyy") + "\"", screens[5]);
            Assert.Contains("tt1=\"CashSales\" tt4=\"999\"", screens[6]);
            Assert.Contains("tt1=\"Cashreceipt\" tt4=\"500\"", screens[6]);
            // Three days ago the total is 999 + 500 = 1499.
            Assert.Contains("txttotal TextView \"1499\"", screens[6]);
        }

        [Fact]
        public void OfflineStockOnDeviceListsTheItemsInStockAndBackGoesHome()
        {
            using var company = new Company();
            using var phone = new Phone();
            phone.Run(Phone.Registration(company).Concat(Phone.SignIn).ToArray());

            // The first run registers and signs in; the second signs in offline, so screens[5]
            // follows imgbtnreport and screens[6] follows back.
            var screens = phone.Run(Phone.SignIn.Prepend("network off").Append("tap imgbtnreport").Append("back").ToArray());

            Assert.Contains("idtab TabLayout [0] \"Stock On Device\" | \"Summary On Device\"", screens[5]);
            Assert.Contains("ls ListView 2 rows\n  [0] t0=\"OIL\" t3=\"10\"\n  [1] t0=\"SALT\" t3=\"50\"\n", screens[5]);
            Assert.Contains("txtParticulars TextView \"Total Qty  : \"\ntxttotal TextView \"60\"", screens[5]);
            Assert.StartsWith("[headingactivity]", screens[6]);
        }

        [Fact]
        public void ItemSummaryPdfHoldsTheRowsAndTheirTotalQuantity()
        {
            using var company = new Company();
            using var phone = new Phone();

            var screens = phone.SignedIn(company, "tap imgbtnreport", "tap fab");

            Assert.Contains("SNACKBAR: Report Saved In Download Folder", screens[1]);
            string pdf = Pdf(phone);
            Assert.Contains("No ItemName Qty Amount", pdf);
            Assert.Contains("1 O1 1 149.75 2 S1 5 100", pdf);
            // TotalQty sums the quantities 1 and 5.
            Assert.Contains("TotalQty : 6", pdf);

            // The Stock On Device PDF sums its quantities (OIL 10, SALT 50).
            phone.SignedIn(company, "tap imgbtnreport", "pick idtab 4", "tap fab");
            Assert.Contains("TotalQty : 60", Pdf(phone));
        }

        [Fact]
        public void ClosingReportAndDeviceSummaryPdfsHoldTheirAmounts()
        {
            using var company = new Company();
            using var phone = new Phone();
            Uploads(company);

            var screens = phone.SignedIn(company, "tap imgbtnreport", "pick idtab 3", "tap fab");
            Assert.DoesNotContain("TOAST", screens[2]);
            Assert.Contains("SNACKBAR: Report Saved In Download Folder", screens[2]);
            // PDF rows are numbered, so the cash sale is row 3 and the cash receipt row 4.
            Assert.Contains("3 CashSales 120 4 Cashreceipt 300", Pdf(phone));

            // One local cash sale of 150 and no local receipts make the offline summary 150 and 0.
            phone.Local("INSERT INTO TABLESALES (InvNo, VchType, BillAmt, MOP) VALUES ('B1', 11, 150, 'CASH')");
            screens = phone.Run(Phone.SignIn.Prepend("network off").Concat(new[] { "tap imgbtnreport", "pick idtab 1", "tap fab" }).ToArray());
            Assert.Contains("SNACKBAR: Report Saved In Download Folder", screens[7]);
            Assert.Contains("CashSales 150 Cashreceipt 0", Pdf(phone));
        }
    }
}
