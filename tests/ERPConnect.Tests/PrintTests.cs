/*
 * Checks what bills and reports get printed, reading the text the phone wrote for each printer
 * through phone.Printed. Settings builds the steps that fill in the company heading and the print
 * tab, and each test runs them before the sale, return, order or receipt it prints. The scheme
 * chosen decides both the layout and the printer: most output goes to the Bluetooth file, the
 * Palmtec scheme to its own, and a printer never used has no file. Bills are told apart either by
 * counting a fixed text with Count or by splitting on the escape sequence that opens each bill's
 * heading.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ERPConnect.Tests
{
    public class PrintTests
    {
        /// <summary>
        /// The names of the two printers' output files under phone.DataFolder.
        /// </summary>
        const string Bluetooth = "bluetooth-printer.txt", Palmtec = "palmtec-printer.txt";

        /// <summary>Settings' print tab: the copies and each spinner's item given (sales, return, order, receipt; -1 keeps it).</summary>
        static string[] Settings(string copies, int sales, int ret, int order, int receipt) =>
            new[] { "tap btnSettings", "type txtcompanyname MY SHOP", "type txtAddress 1 MAIN ROAD", "type txtphone 0484 222",
                "pick tabLayout 1", "type txtPrintCopies " + copies }
            .Concat(new[] { ("spnsalesprint", sales), ("spnreturnprint", ret), ("spnorderprint", order), ("spnReceiptprint", receipt) }
                .Where(s => s.Item2 >= 0).Select(s => "pick " + s.Item1 + " " + s.Item2))
            .Append("tap btnSaveSetting").ToArray();

        /// <summary>
        /// Counts non-overlapping literal matches; Regex.Escape stops characters such as '(' or '!'
        /// from acting as regex syntax.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void ASaleAnsweredYesPrintsTwoCopiesOfThe3InchBillOnTheBluetoothPrinter()
        {
            using var company = new Company();
            using var phone = new Phone();

            // Sales spinner index 2 is Scheme2(3 Inch), as the settings screen in HomeTests shows,
            // with two copies; Yes at the prompt prints.
            phone.SignedIn(company, Settings("2", 2, -1, -1, -1).Concat(Phone.Sale).Append("dialog Yes").ToArray());

            string printed = phone.Printed(Bluetooth);
            // Each block appears exactly twice, so both copies are whole. The shop name between
            // the two ESC ! sequences comes from Settings.
            Assert.Equal(2, Count(printed, "\u001B! \n\n MY SHOP\n\u001B!\0"));
            Assert.Equal(2, Count(printed, "     1 MAIN ROAD\n     0484 222\n"));
            Assert.Equal(2, Count(printed, "InvNo     : B1\n"));
            Assert.Equal(2, Count(printed, "Phone     : 9000000001\n      TAX INVOICE\n____"));
            // 157.50 is 150 + 5%, and 42.00 is 2 x 20 + 5%.
            Assert.Equal(2, Count(printed, " 1 OIL                  1  150.00    157.50\n"));
            Assert.Equal(2, Count(printed, " 2 SALT                 2  20.00     42.00\n"));
            Assert.Equal(2, Count(printed, "\n   Bill Amt :  199.50\n"));
            // A 3-inch bill never creates the Palmtec file.
            Assert.False(File.Exists(Path.Combine(phone.DataFolder, Palmtec)));
        }

        [Fact]
        public void WithThePalmtecSchemeTheBillGoesToThePalmtecPrinter()
        {
            using var company = new Company();
            using var phone = new Phone();

            // Sales spinner index 3 sends the bill, one copy, to the Palmtec printer.
            phone.SignedIn(company, Settings("1", 3, -1, -1, -1).Concat(Phone.Sale).Append("dialog Yes").ToArray());

            string printed = phone.Printed(Palmtec);
            Assert.Equal(1, Count(printed, " MY SHOP\n"));
            Assert.Contains("InvNo : B1\n", printed);
            // The Palmtec layout prints quantity and amount, with no rate column.
            Assert.Contains(" 1 OIL      1 157.50\n\n 2 SALT     2 42.00\n", printed);
            Assert.Contains("BillAmt  :199.50", printed);
            Assert.False(File.Exists(Path.Combine(phone.DataFolder, Bluetooth)));
        }

        [Fact]
        public void AReturnAndAnOrderSavedOnlinePrintWithTheirSchemesAndOwnNumbers()
        {
            using var company = new Company();
            using var phone = new Phone();

            // The return's item is the first tapped after the start: its MRP and HSN code must be its own.
            // The order (2 SALT at 20.00, 1 OIL at 150.00) prints under Scheme1(2 Inch With Rate).
            phone.SignedIn(company, Settings("1", -1, 4, 1, -1).Concat(new[] {
                "tap btnSalesreturn", "tap txteditcustomername", "pick lv 1", "pick lv 1", "type txtqty 3", "tap btnupdatecart",
                "tap btnCart", "tap imgcartsave", "tap btnSave", "dialog Yes", "back",
                "tap btnOrder", "tap txteditcustomername", "pick lv 1", "pick lv 1", "type txtqty 2", "tap btnupdatecart",
                "pick lv 0", "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "dialog Yes" }).ToArray());

            // Splitting on ESC ! leaves the text before the first bill at index 0, so two bills
            // give three parts.
            string[] bills = phone.Printed(Bluetooth).Split("\u001B! ");
            Assert.Equal(3, bills.Length);
            Assert.Contains("InvNo     : R1\n", bills[1]);
            Assert.Contains("\n      SALES RETURN\n", bills[1]);
            // 63.00 is 3 x 20.00 + 5%, shown beside SALT's own MRP of 22.00.
            Assert.Contains(" 1 SALT\n   2501       5     22.00  3   20.00  63.00\n", bills[1]);
            // After the online save the order's number in bll is the server's row number ("1").
            Assert.Contains("InvNo     : O1\n", bills[2]);
            Assert.Contains("\n  SALES ORDER\n", bills[2]);
            // Order lines carry no tax: 2 x 20.00 = 40.00 and 1 x 150.00 = 150.00. The quantity
            // total is 2 + 1 = 3.
            Assert.Contains(" 1             2 20.00  40.00\n\n 2             1 150.00 150.00\n", bills[2]);
            // BillAmt is the sum of the line amounts (40.00 + 150.00), not of the rates.
            Assert.Contains("\n                  3     190.00\n", bills[2]);
            // The order's BillAmt is 190.00, with no tax line.
            Assert.Contains("\n====================================\nBillAmt :190.00\n", bills[2]);
        }

        [Fact]
        public void ABankReceiptSavedOnlinePrintsItsNumberCustomerAndAmount()
        {
            using var company = new Company();
            using var phone = new Phone();

            // Receipt spinner index 1 is chosen. The customer at lv 1 pays 250 by the second
            // payment mode, with a cheque number.
            phone.SignedIn(company, Settings("1", -1, -1, -1, 1).Concat(new[] {
                "tap btnReceipt", "tap txtCustomerSearchReceipt", "pick lv 1", "pick MOPpinner 1", "type txtChecqueNo 445566",
                "type txtReceiptAmount 250", "tap imgcartsave", "dialog Yes" }).ToArray());

            string printed = phone.Printed(Bluetooth);
            // Receipts are numbered from C1.
            Assert.Contains("InvNo : C1\n", printed);
            Assert.Contains("\n       RECEIPT\n", printed);
            Assert.Contains("MEENA STORES                     250\n", printed);
        }

        [Fact]
        public void WithNoSchemeSavedASaleAndItsReopeningPrintOnThe2InchBillWithItsNumber()
        {
            using var company = new Company();
            using var phone = new Phone();

            // No Settings step runs, so no scheme is saved and the 2-inch layout is used.
            phone.SignedIn(company, new[] { "network off" }.Concat(Phone.Sale).Append("dialog Yes").ToArray());
            // The offline sale is reopened in a fresh sign-in, saved again and printed a second
            // time.
            var s = phone.Run(Phone.SignIn.Concat(new[] { "network off", "tap btnofflineSale", "pick lv 0", "tap imgcartsave", "tap btnSave", "dialog Yes" }).ToArray());

            Assert.Contains("Do you want to print?", s[8]);
            string[] bills = phone.Printed(Bluetooth).Split("\u001B! ");
            // Two bills: the first save and the reprint of the reopened sale, both numbered B1.
            Assert.Equal(3, bills.Length);
            Assert.Contains("\n  TAX INVOICE\n", bills[1]);
            Assert.Contains(" 1 OIL              1  157.50\n\n\n 2 SALT             2   42.00\n", bills[1]);
            // Taxable 40.00 + 150.00 and tax 2.00 + 7.50, each on its own line; BillAmt 190.00 + 9.50.
            Assert.Contains("\n                    3  199.50\n", bills[1]);
            Assert.Contains("\n   Taxable :           190.00\n          Tax :             9.50\n===============================\nBillAmt :199.50\n", bills[1]);
            // The reprint keeps the bill number and both lines.
            Assert.Contains("InvNo     : B1\n", bills[2]);
            Assert.Contains(" 1 OIL", bills[2]);
            Assert.Contains(" 2 SALT", bills[2]);
        }

        [Fact]
        public void ALongItemNameAndAFractionalQuantityPrintWholeOnThe2InchBillAndTheOrdersItemsEachEndTheirRowOnThe3InchBill()
        {
            using var company = new Company();
            using var phone = new Phone();
            company.Query("TESTCO", "UPDATE vwItemsForMobApp SET ItemName='SALT IODISED FREE FLOWING CRYSTALS FROM THE WEST COAST PACK' WHERE ItemID=21");

            // The sale (1.5 SALT, 1 OIL) prints with no scheme saved (2 inch, 14 characters a line); the order (2 SALT, 1 OIL) under Scheme2(3 Inch), 18 a line.
            phone.SignedIn(company, new[] { "network off", "tap btnsales", "tap txteditcustomername", "pick lv 1", "pick lv 1", "type txtqty 1.5", "tap btnupdatecart",
                "pick lv 0", "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "tap btnSave", "dialog Yes", "back" }.Concat(Settings("1", -1, -1, 2, -1))
                .Concat(new[] { "tap btnOrder", "tap txteditcustomername", "pick lv 1", "pick lv 1", "type txtqty 2", "tap btnupdatecart",
                "pick lv 0", "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "dialog Yes" }).ToArray());

            string[] bills = phone.Printed(Bluetooth).Split("\u001B! ");
            Assert.Equal(3, bills.Length);
            // The 2-inch layout cuts the long name every 14 characters and indents each following
            // piece by 3 spaces. The last piece ends with the quantity 1.5 and 31.50, which is 1.5
            // x 20 + 5%.
            Assert.Contains(" 2 SALT IODISED F\n   REE FLOWING CR\n   YSTALS FROM TH\n   E WEST COAST P\n   ACK              1.5  31.50\n", bills[1]);
            // The quantity total is 1.5 + 1 = 2.5, and 189.00 is 31.50 + 157.50.
            Assert.Contains("\n                    2.5  189.00\n", bills[1]);
            Assert.Contains("\nBillAmt :189.00\n", bills[1]);
            // The 3-inch order layout cuts the name every 18 characters, and each line ends its
            // row with its amount before the next item starts.
            Assert.Contains(" 1 SALT IODISED FREE \n   FLOWING CRYSTALS F\n   ROM THE WEST COAST\n    PACK                2  20.00     40.00\n 2 OIL                  1  150.00    150.00\n", bills[2]);
        }

        [Fact]
        public void ReportPrintReachesTheBluetoothPrinterWithTheDeviceSummaryAmounts()
        {
            using var company = new Company();
            using var phone = new Phone();

            // The report is printed twice, first from its opening tab and then from tab 1.
            phone.SignedIn(company, new[] { "network off" }.Concat(Phone.Sale).Concat(new[] { "dialog Cancel", "back",
                "tap imgbtnreport", "tap btnPrint", "pick idtab 1", "tap btnPrint" }).ToArray());

            // Each report ends with the thank-you line, so splitting on it gives one part per
            // report.
            string[] reports = phone.Printed(Bluetooth).Split("***!Thank You!***");
            // The stock report shows the offline sale's effect: OIL 9 and SALT 48.
            Assert.Contains("1  OIL                              9\n\n2  SALT                             48\n", reports[0]);
            // The summary report's cash sales and total are the sale's 199.5.
            Assert.Contains(" CashSales                    199.5\n", reports[1]);
            Assert.Contains("Total :  199.5", reports[1]);
        }
    }
}
