/*
 * Drives a simulated phone against a simulated company server through scripted steps and checks
 * the billing flows: online and offline sales, orders, sales returns, carts, customers, batch
 * rates, taxes and flood cess. Each test builds a fresh Company and Phone, both disposed when the
 * test ends, and passes them to SignedIn. SignedIn returns one screen dump per step, and s[i] is
 * the screen after the step at position i, so every asserted index follows its step list. Results
 * are read from screen text, from the server's TESTCO tables through company.Query, and from the
 * phone's own tables through phone.Local. Several tests seed ids or counters past 32767 to check
 * values that do not fit a 16-bit integer.
 */
using System.Linq;
using Xunit;

namespace ERPConnect.Tests
{
    public class BillingTests
    {
        [Fact]
        public void ASaleOfTwoItemsIsSavedUploadedAndListedOnline()
        {
            using var company = new Company();
            using var phone = new Phone();

            // Only the first ten of Phone.Sale's steps are taken, so a cash discount of 9.5 can be
            // typed and then cleared before Save; after the print prompt is cancelled, back and
            // btnsaveSale open the online sales list.
            var s = phone.SignedIn(company, Phone.Sale.Take(10).Concat(new[] { "type txtcashdisc 9.5", "type txtcashdisc", "tap btnSave", "dialog Cancel", "back", "tap btnsaveSale" }).ToArray());

            // On a fresh company the first sales number is B1.
            Assert.Contains("txtOrderNo TextView \"B1\"", s[8]);
            // 199.5 is OIL 1 x 150 + 5% (157.50) plus SALT 2 x 20 + 5% (42.00), the two lines the
            // printed bills show.
            Assert.Contains("txtNetAmtSave TextView \"199.5\"", s[9]);
            // The typed 9.5 cash discount lowers the net to 199.5 - 9.5 = 190.0, and clearing the
            // box at s[11] puts it back to 199.5. That is why the server row below is matched with
            // CashDiscount=0.
            Assert.Contains("txtNetAmtSave TextView \"190.0\"", s[10]);
            Assert.Contains("txtNetAmtSave TextView \"199.5\"", s[11]);
            Assert.Contains("Do you want to print? [Yes] [Cancel]", s[12]);
            Assert.Contains("TOAST: SAVED", s[13]);
            // Once the sale is saved, the cart is emptied.
            Assert.Contains("txtNoOfItems Button \"0   Items\"", s[13]);
            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: B1\"", s[15]);
            Assert.Contains("t23=\"BillAmount:199.5\"", s[15]);
            // MOP, LedgerID 2001 (MEENA STORES in tblLedger) and the zero cash discount all have
            // to match for the amount to be found.
            Assert.Equal(199.5, company.Query("TESTCO", "select BillAmt from tblAndroidSales where InvNo='B1' and MOP='CASH' and LedgerID=2001 and CashDiscount=0"));
            Assert.Equal(2, company.Query("TESTCO", "select count(*) from tblAndroidSalesItem i join tblAndroidSales s on s.InvId=i.InvID where s.InvNo='B1'"));
            // Stock on the phone falls by the quantities sold: SALT (item 21) from 50 to 48, and
            // OIL (item 22) from 10 to 9.
            Assert.Equal(48.0, phone.Local("select qoh from itemtable where ItemID=21"));
            Assert.Equal(9.0, phone.Local("select qoh from itemtable where ItemID=22"));
        }
    

        [Fact]
        public void ASaleSavedOfflineIsListedOpenedAndUploadedByUpdate()
        {
            using var company = new Company();
            using var phone = new Phone();

            // The offline sale is opened after another offline list and a cart left unsaved, then a sales return is begun.
            var s = phone.SignedIn(company, new[] { "network off" }.Concat(Phone.Sale).Concat(new[] { "dialog Cancel", "back", "tap btnofflineSaleReturn", "back",
                "tap btnsales", "tap txteditcustomername", "pick lv 1", "pick lv 1", "tap btnupdatecart", "tap btnCart", "back",
                "tap btnofflineSale", "pick lv 0", "back", "tap btnSalesreturn", "tap txteditcustomername", "pick lv 1", "pick lv 1", "tap btnupdatecart", "tap btnCart" }).ToArray());
            // A second sale (B2) and an order (O1) go up with it: the order's number must not set the sales counter back.
            phone.SignedIn(company, new[] { "network off" }.Concat(Phone.Sale).Concat(new[] { "dialog Cancel", "back", "tap btnOrder", "tap txteditcustomername",
                "pick lv 1", "pick lv 1", "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "dialog Cancel" }).ToArray());
            // With the network back on, Update uploads both offline sales and the order. The
            // offline list then has no rows, and a new sale built from Phone.Sale's first nine
            // steps takes the next number.
            var after = phone.SignedIn(company, new[] { "tap btnUpdate", "tap btnofflineSale", "back" }.Concat(Phone.Sale.Take(9)).ToArray());

            // s[23] is the offline sales list, opened after the sales cart was left unsaved; it
            // still holds only B1.
            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: B1\"", s[23]);
            Assert.Contains("t23=\"BillAmount:199.5\"", s[23]);
            // Opening B1 shows the lines it was saved with.
            Assert.Contains("[0] t1=\"OIL\" t2=\"Qty: 1\"", s[24]);
            Assert.Contains("[1] t1=\"SALT\" t2=\"Qty: 2\"", s[24]);
            // The return is numbered from R1 and its cart has a single SALT row, so the sales cart
            // held for the same customer does not appear in it.
            Assert.Contains("txtOrderNo TextView \"R1\"", s[31]);
            Assert.Contains("lv ListView 1 rows\n  [0] t1=\"SALT\" t2=\"Qty: 1\"", s[31]);
            // after[0] is the Update step's screen, and after[1] is the offline list it has
            // emptied.
            Assert.Contains("TOAST: Sync Done", after[0]);
            Assert.Contains("lv ListView 0 rows", after[1]);
            Assert.Contains("txtOrderNo TextView \"B3\"", after[11]);
            // Both offline sales reach the server at the full 199.5.
            Assert.Equal(199.5, company.Query("TESTCO", "select BillAmt from tblAndroidSales where InvNo='B1'"));
            Assert.Equal(199.5, company.Query("TESTCO", "select BillAmt from tblAndroidSales where InvNo='B2'"));
            // The party's phone and address travel with the offline bill; || is SQLite string
            // concatenation.
            Assert.Equal("9000000001|KOCHI", company.Query("TESTCO", "select partyPhone || '|' || partyAddress from tblAndroidSales where InvNo='B1'"));
            // In tblOrderAndtest, VchID 13 marks the order's line.
            Assert.Equal(1.0, company.Query("TESTCO", "select qty from tblOrderAndtest where invno='O1' and itemid=21 and VchID=13"));
            // The sales counter (voucher 11) holds 2 after B1 and B2, and the order counter
            // (voucher 13) holds 1. Uploading O1 therefore did not set the sales number back, and
            // the next sale shows B3.
            Assert.Equal("2|1", phone.Local("select (select OrderNo from vouchertable where VchID='11') || '|' || (select OrderNo1 from vouchertable where VchID='13')"));
        }

        [Fact]
        public void AnOpenedOfflineSaleLosesADeletedLineAndTakesAnAddedItem()
        {
            using var company = new Company();
            using var phone = new Phone();
            // After the sale a SALT line is held in CASH SALE's cart (_Id 3).
            phone.SignedIn(company, new[] { "network off" }.Concat(Phone.Sale).Concat(new[] { "dialog Cancel", "tap txteditcustomername", "pick lv 0", "pick lv 1", "tap btnupdatecart" }).ToArray());

            // In the opened sale: OIL deleted, PEN added (line _Id 3), PEN added again with quantity 2 typed, and the sale saved.
            // Then OIL is added with its rate box cleared, which fails.
            var s = phone.SignedIn(company, "network off", "tap btnofflineSale", "pick lv 0", "pick lv 0", "dialog Yes", "tap btnAdd", "pick tabs 1", "pick lv 0", "tap btnupdatecart",
                "pick lv 0", "tap btnAdd", "pick tabs 1", "pick lv 0", "type txtqty 2", "tap btnupdatecart", "pick lv 0", "tap imgcartsave", "tap btnSave", "dialog Cancel",
                "pick lv 0", "tap btnAdd", "pick lv 0", "type txtRate", "tap btnupdatecart");
            // The local header is read from TABLESALES before the next sign-in runs Update.
            var local = phone.Local("select TaxAmt || '|' || GrossAmt || '|' || TaxableAmt || '|' || CGSTTotal || '|' || SGSTTotal || '|' || IGSTTotal || '|' || BillAmt from TABLESALES where InvNo='B1'");
            phone.SignedIn(company, "tap btnUpdate");

            // Picking OIL's line in the opened offline sale (s[3]) asks to delete it, and Yes at
            // s[4] leaves only SALT.
            Assert.Contains("DIALOG \"EVSAVEL ERP CONNECT\": Are you sure you want to delete OIL [Yes] [Cancel]", s[3]);
            Assert.Contains("lv ListView 1 rows\n  [0] t1=\"SALT\"", s[4]);
            // After an item is added, the app returns to the opened sale, still headed OFFLINE
            // SALES.
            Assert.Contains("txtHeading TextView \"OFFLINE SALES\"", s[8]);
            // After PEN is added twice, the cart holds one PEN line of 2, not two lines. 22.4 is 2
            // x 10 + 12%.
            Assert.Contains("lv ListView 2 rows\n  [0] t1=\"PEN\" t2=\"Qty: 2\" t21=\"Rate: 10\" t23=\"Total:22.4\"\n  [1] t1=\"SALT\" t2=\"Qty: 2\"", s[15]);
            // 64.4 is SALT's 42 plus PEN's 22.4.
            Assert.Contains("txtNetAmtSave TextView \"64.4\"", s[16]);
            // The last add, with the rate box cleared, fails and leaves B1 as the only offline
            // sale.
            Assert.Contains("lv ListView 1 rows\n  [0] t1=\"MEENA STORES\" t2=\"InvNo: B1\"", s[23]);
            // SALT 2 x 20 + 5% = 42, PEN 2 x 10 + 12% = 22.40: the header is 60 + 4.40 tax = 64.40.
            Assert.Equal("4.4|60.0|60.0|2.2|2.2|0.0|64.4", local);
            // CASH SALE's held SALT cart line (LID 100) shares _Id 3 with the PEN line added to
            // B1. It must still exist after B1 is edited and saved.
            Assert.Equal(1L, phone.Local("select count(*) from TABLESALESITEM where LID=100 and ItemName='SALT'"));
            // After Update the server header carries the same 64.4, the 4.4 tax and its even
            // CGST/SGST split of 2.2 each.
            Assert.Equal("64.4|4.4|60|2.2|2.2", company.Query("TESTCO", "select BillAmt || '|' || TaxAmt || '|' || GrossAmt || '|' || CGSTTotal || '|' || SGSTTotal from tblAndroidSales where InvNo='B1'"));
            // Each line keeps its own MRP: SALT 22, PEN 12.
            Assert.Equal("21:2:22|23:2:12", company.Query("TESTCO", "select group_concat(ItemId || ':' || Qty || ':' || mrp, '|') from (select ItemId, Qty, mrp from tblAndroidSalesItem order by ItemId)"));
        }

        [Fact]
        public void ALineTakesItsBatchRateAFractionalCessAndDiscountAndTheBillNumberPasses32767()
        {
            using var company = new Company();
            using var phone = new Phone();
            // ValueName '1' for BLNBATCHCODE turns batch codes on for the phone.
            company.Query("TESTCO", "UPDATE tblAppSettings SET ValueName='1' WHERE KeyName='BLNBATCHCODE'");
            // An existing server sale with AutoNum 40000 makes the next sales number B40001, past
            // the 32767 a 16-bit integer can hold.
            company.Query("TESTCO", "INSERT INTO tblAndroidSales (InvNo, AutoNum, VchType) VALUES ('B40000', 40000, 11)");
            // Batch codes on. SOAP's rows come between other items' rows, so all are kept: batch A (A1 at 30, A2 at 32) and
            // batch B (B1 at 35). PENCIL has no batch code and a flood cess of 1.5%, which CASH SALE (no GSTIN) pays.
            company.Query("TESTCO", "INSERT INTO vwItemsForMobApp (ItemID, ItemName, CategoryID, Srate, taxclassId, IGSTTaxPer, QOH, CCID, Rateinclusive, batchcode, batchunique, mrp, FloodCessPer, FloodCessInclusive) VALUES " +
                "(25, 'SOAP', 1, 30, 1, 5, 5, 1, 0, 'A', 'A1', 33, 0, 0), (26, 'PENCIL', 2, 20, 2, 12, 5, 1, 0, '', '', 22, 1.5, 0), (25, 'SOAP', 1, 32, 1, 5, 5, 1, 0, 'A', 'A2', 34, 0, 0), " +
                "(27, 'INK', 9, 5, 2, 12, 5, 1, 0, '', '', 6, 0, 0), (25, 'SOAP', 1, 35, 1, 5, 5, 1, 0, 'B', 'B1', 36, 0, 0)");

            // Customer lv 0 takes the item at lv 2 from its second batch entry, then PENCIL from
            // the second tab at 2.5% discount. The sale is then saved offline.
            var s = phone.SignedIn(company, "tap btnsales", "tap txteditcustomername", "pick lv 0", "pick lv 2", "pick spinnerbatch 1", "tap btnupdatecart",
                "pick tabs 1", "pick lv 1", "type txtdiscper 2.5", "tap btnupdatecart", "tap btnCart", "network off", "tap imgcartsave", "tap btnSave", "dialog Cancel");

            // The second batch entry sets the line's rate to batch B's 35.
            Assert.Contains("txtRate EditText \"35\"", s[4]);
            // PENCIL: 20 less 2.5% = 19.50, cess 1.5% 0.29, tax 12% 2.34: 22.13.
            Assert.Contains("txtOrderNo TextView \"B40001\"", s[10]);
            // SOAP's 36.75 is 35 + 5%.
            Assert.Contains("[0] t1=\"PENCIL\" t2=\"Qty: 1\" t21=\"Rate: 20\" t23=\"Total:22.13\"\n  [1] t1=\"SOAP\" t2=\"Qty: 1\" t21=\"Rate: 35\" t23=\"Total:36.75\"", s[10]);
            // The saved bill keeps the cart line's fractions.
            Assert.Equal("2.5|1.5|0.2925", phone.Local("select ItemDiscountPer || '|' || FloodCessPer || '|' || KFCAmt from TABLESALESITEMTOSYNC where ItemId=26 and InvNo='B40001'"));
        }

        [Fact]
        public void AnOrderOfOneItemReachesTheServerAndTheOnlineOrderList()
        {
            using var company = new Company();
            using var phone = new Phone();

            // An order of 3 SALT for MEENA STORES, saved online, followed by the online order
            // list.
            var s = phone.SignedIn(company, "tap btnOrder", "tap txteditcustomername", "pick lv 1", "pick lv 1", "type txtqty 3", "tap btnupdatecart",
                "tap btnCart", "tap imgcartsave", "dialog Cancel", "back", "tap btnonlineOrder");

            // 60 is 3 x 20; an order's amount carries no tax, whereas a return of the same 3 SALT
            // comes to 63.
            Assert.Contains("txtBillAmount TextView \"60\"", s[6]);
            Assert.Contains("Do you want to print?", s[7]);
            Assert.Contains("TOAST: SAVED", s[8]);
            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: O1\"", s[10]);
            Assert.Contains("t23=\"BillAmount:60\"", s[10]);
            // LID 2001 and VchID 13 tie the uploaded line to MEENA STORES and to the order
            // voucher.
            Assert.Equal(3.0, company.Query("TESTCO", "select qty from tblOrderAndtest where invno='O1' and itemid=21 and LID=2001 and VchID=13"));
            // An order saved online leaves no rows in the phone's OrderTable.
            Assert.Equal(0L, phone.Local("select count(*) from OrderTable"));
        }

        [Fact]
        public void AnOrderSavedOfflineIsListedOpenedAndUploadedByUpdate()
        {
            using var company = new Company();
            using var phone = new Phone();
            // The phone has held 40000 order lines before, so the new line's _Id is past the Int16 range.
            phone.Run(Phone.Registration(company));
            // Registration runs first so that OrderTable exists. SQLite then gives the next
            // AUTOINCREMENT row the seeded seq + 1, which is 40001.
            phone.Local("INSERT INTO sqlite_sequence (name, seq) VALUES ('OrderTable', 40000)");

            var s = phone.SignedIn(company, "network off", "tap btnOrder", "tap txteditcustomername", "pick lv 1", "pick lv 1", "tap btnupdatecart",
                "tap btnCart", "tap imgcartsave", "dialog Cancel", "back", "tap btnofflineOrder", "pick lv 0");
            // Signed in again with the network on, Update uploads the order, and the offline order
            // list then shows no rows.
            var after = phone.SignedIn(company, "tap btnUpdate", "tap btnofflineOrder");

            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: O1\"", s[10]);
            // 20 is one SALT at 20, without tax.
            Assert.Contains("t23=\"BillAmount:20\"", s[10]);
            Assert.Contains("[0] t1=\"SALT\" t2=\"Qty: 1\"", s[11]);
            Assert.Contains("lv ListView 0 rows", after[1]);
            Assert.Equal(1.0, company.Query("TESTCO", "select qty from tblOrderAndtest where invno='O1' and itemid=21"));
        }

        [Fact]
        public void ASalesReturnRaisesStockAndMovesFromTheOfflineToTheOnlineList()
        {
            using var company = new Company();
            using var phone = new Phone();

            // A return of 3 SALT for MEENA STORES, saved offline, followed by the offline return
            // list.
            var s = phone.SignedIn(company, "network off", "tap btnSalesreturn", "tap txteditcustomername", "pick lv 1", "pick lv 1", "type txtqty 3",
                "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "tap btnSave", "dialog Cancel", "back", "tap btnofflineSaleReturn");
            var after = phone.SignedIn(company, "tap btnUpdate", "tap btnonlineSaleReturn");

            // Returns have their own numbering, starting at R1.
            Assert.Contains("txtOrderNo TextView \"R1\"", s[7]);
            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: R1\"", s[12]);
            // SALT's stock on the phone rises by the 3 returned, from 50 to 53, while the return
            // is still offline.
            Assert.Equal(53.0, phone.Local("select qoh from itemtable where ItemID=21"));
            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: R1\"", after[1]);
            // 63 is 3 x 20 + 5%.
            Assert.Contains("t23=\"BillAmount:63\"", after[1]);
        }

        [Fact]
        public void TheSaveRefusesALineBeyondStockWithZeroStockAndCreditForTheGeneralCustomer()
        {
            using var company = new Company();
            using var phone = new Phone();

            // With the zero-stock switch on, 11 OIL is tried against the 10 in stock.
            var stock = phone.SignedIn(company, "tap btnSettings", "check switchzerostock", "tap btnSaveSetting", "tap btnsales", "tap txteditcustomername",
                "pick lv 1", "pick lv 0", "type txtqty 11", "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "tap btnSave");
            var credit = phone.SignedIn(company, "tap btnsales", "tap txteditcustomername", "pick lv 0", "pick lv 1", "tap btnupdatecart",
                "tap btnCart", "tap imgcartsave", "pick idspinnerMOP 1", "tap btnSave", "pick idspinnerMOP 0", "tap btnSave", "dialog Cancel");

            // The save is refused, and the cart line of 11 stays.
            Assert.Contains("TOAST: Insufficient stock for the Item :   <OIL> Please update stock", stock[11]);
            Assert.Contains("[0] t1=\"OIL\" t2=\"Qty: 11\"", stock[11]);
            // For the general customer (lv 0), the second payment mode is refused at Save; picking
            // the first mode again lets the save at credit[10] go through.
            Assert.Contains("TOAST: General Customers Cant Make Credit Transactions!", credit[8]);
            // After the refusal CASH is chosen and Save saves the sale (SALT 20 + 5%).
            Assert.Contains("Do you want to print? [Yes] [Cancel]", credit[10]);
            Assert.Equal("CASH|21", company.Query("TESTCO", "select group_concat(MOP || '|' || BillAmt) from tblAndroidSales where LedgerID=100"));
            // The online sale leaves nothing in the phone's TABLESALES, and the refused OIL sale
            // leaves OIL's stock at 10.
            Assert.Equal(0L, phone.Local("select count(*) from TABLESALES"));
            Assert.Equal(10.0, phone.Local("select qoh from itemtable where ItemID=22"));
        }

        [Fact]
        public void AFractionalQuantityOfOneBatchIsSavedUnderTheZeroStockRuleOnAPhoneOf32767Sales()
        {
            using var company = new Company();
            using var phone = new Phone();
            // Batch codes on; SALT in batch A (50) and, listed after the other items, batch B (20).
            company.Query("TESTCO", "UPDATE tblAppSettings SET ValueName='1' WHERE KeyName='BLNBATCHCODE'");
            company.Query("TESTCO", "UPDATE vwItemsForMobApp SET batchcode='A', batchunique='A1' WHERE ItemID=21");
            // This copies SALT's row with QOH 20 and batch B/B1, so item 21 has two batch rows.
            // The INSERT has no column list, so the SELECT's columns must follow the view's own
            // order.
            company.Query("TESTCO", "INSERT INTO vwItemsForMobApp SELECT ItemID, ItemName, ItemCode, CategoryID, Srate, taxclassId, IGSTTaxPer, 20, CCID, Rateinclusive, 'B', 'B1', mrp, FloodCessPer, FloodCessInclusive, hsncode FROM vwItemsForMobApp WHERE ItemID=21");
            // The zero-stock switch is saved before the sale, so the sale below is checked against
            // stock.
            phone.SignedIn(company, "tap btnSettings", "check switchzerostock", "tap btnSaveSetting");
            // The next TABLESALES _Id becomes 32768, one past the 16-bit limit.
            phone.Local("INSERT INTO sqlite_sequence (name, seq) VALUES ('TABLESALES', 32767)");

            // One and a half SALT from the second batch, saved offline after the cart line is
            // opened and cancelled once.
            var s = phone.SignedIn(company, "network off", "tap btnsales", "tap txteditcustomername", "pick lv 1", "pick lv 1", "pick spinnerbatch 1", "type txtqty 1.5",
                "tap btnupdatecart", "tap btnCart", "pick lv 0", "tap btnCancel", "tap btnCart", "tap imgcartsave", "tap btnSave", "dialog Cancel");

            // The cart line opens with its fractional quantity.
            Assert.Contains("txtqty EditText \"1.5\"", s[9]);
            // The save passes the zero-stock rule because 1.5 is within batch B's 20.
            Assert.Contains("Do you want to print? [Yes] [Cancel]", s[13]);
            // 31.5 is 1.5 x 20 + 5%.
            Assert.Equal("32768|31.5", phone.Local("select _Id || '|' || BillAmt from TABLESALES where InvNo='B1'"));
            // Only batch B's stock falls, from 20 to 18.5; batch A keeps 50.
            Assert.Equal("A:50.0|B:18.5", phone.Local("select group_concat(BatchCode || ':' || qoh, '|') from (select BatchCode, qoh from itemtable where ItemID=21 order by BatchCode)"));
        }

        [Fact]
        public void ACartLineChangedAfterARestartKeepsItsTaxAndADeletedLineLeaves()
        {
            using var company = new Company();
            using var phone = new Phone();
            // MEENA STORES also has OIL in a sales return's cart; the phone's line ids have passed 32767.
            phone.SignedIn(company, Phone.Sale.Take(8).Concat(new[] { "back", "tap btnSalesreturn", "tap txteditcustomername", "pick lv 1", "pick lv 0", "tap btnupdatecart" }).ToArray());
            // Every held cart line's _Id moves up by 40000, past 32767, before the next sign-in
            // reopens them.
            phone.Local("UPDATE TABLESALESITEM SET _Id=_Id+40000");

            var s = phone.SignedIn(company, "tap btnsales", "tap txteditcustomername", "pick lv 1", "tap btnCart", "pick lv 1", "type txtqty 4",
                "tap btnupdatecart", "tap btnCart", "pick lv 0", "tap btndelete", "dialog Yes", "tap btnCart");

            // Opening the held SALT line (lv 1) from the cart reports edit mode.
            Assert.Contains("TOAST: Item is opening in editmode", s[4]);
            // 84 is 4 x 20 + 5%, so the edited line keeps its tax.
            Assert.Contains("[1] t1=\"SALT\" t2=\"Qty: 4\" t21=\"Rate: 20\" t23=\"Total:84\"", s[7]);
            // OIL is the cart's first line, and deleting it asks first.
            Assert.Contains("Are you sure you want to delete OIL", s[9]);
            Assert.Contains("lv ListView 1 rows\n  [0] t1=\"SALT\"", s[11]);
            // The OIL line in the sales return's cart (VchID 12) survives the deletion of OIL from
            // the sales cart.
            Assert.Equal(1L, phone.Local("select count(*) from TABLESALESITEM where ItemId=22 and VchID=12"));
        }

        [Fact]
        public void AnInterstateBillIsAllIgstAndAnOrdersDiscountAndLineEditKeepItsTotal()
        {
            using var company = new Company();
            using var phone = new Phone();
            // With MEENA STORES moved to state 33, its bills are taxed wholly as IGST, as the
            // asserts below show.
            company.Query("TESTCO", "UPDATE tblLedger SET StateID=33 WHERE LID=2001");

            // An order: SALT 5 x 20 at 10% (90), OIL 2 x 150 (300); the OIL line edited to 3 (450). Then the sale.
            var s = phone.SignedIn(company, new[] { "tap btnOrder", "tap txteditcustomername", "pick lv 1", "pick lv 1", "type txtqty 5", "type txtdiscper 10",
                "tap btnupdatecart", "pick lv 0", "type txtqty 2", "tap btnupdatecart", "tap btnCart", "pick lv 1", "type txtqty 3", "tap btnupdatecart", "tap btnCart",
                "tap imgcartsave", "dialog Cancel", "back" }.Concat(Phone.Sale).Append("dialog Cancel").ToArray());

            // With both lines in, the total is 90 + 300 = 390.
            Assert.Contains("txtBillAmount TextView \"390\"", s[10]);
            // Opening the OIL line again shows its quantity of 2, with no toast.
            Assert.Contains("txtqty EditText \"2\"", s[11]);
            Assert.DoesNotContain("TOAST", s[11]);
            // The edit replaces 2 OIL with 3, giving 90 + 450 = 540.
            Assert.Contains("txtBillAmount TextView \"540\"", s[14]);
            Assert.Contains("[1] t1=\"OIL\" t2=\"Qty: 3\"", s[14]);
            Assert.Equal(3.0, company.Query("TESTCO", "select qty from tblOrderAndtest where invno='O1' and itemid=22"));
            // The sale to MEENA STORES, now of state 33: SALT 40 and OIL 150, both lines IGST 5%.
            Assert.Contains("txttotalrateDisc TextView \"0\"", s[27]);
            Assert.Contains("txtcgst TextView \"0\"", s[27]);
            // 9.5 is 5% of SALT's 40 (2) plus 5% of OIL's 150 (7.5), all of it IGST; the bill
            // stays at 199.5.
            Assert.Contains("txtigst TextView \"9.5\"", s[27]);
            Assert.Equal("9.5|0|0|199.5", company.Query("TESTCO", "select IGSTTotal || '|' || CGSTTotal || '|' || SGSTTotal || '|' || BillAmt from tblAndroidSales where InvNo='B1'"));
            // In ItemId order: SALT (21) 2, then OIL (22) 7.5.
            Assert.Equal("2|7.5", company.Query("TESTCO", "select group_concat(IGSTTaxAmt, '|') from (select IGSTTaxAmt from tblAndroidSalesItem where CGSTTaxAmt=0 and IGSTTaxPer=5 order by ItemId)"));
        }

        [Fact]
        public void CartLinesTakeTheItemsRulesAndAnEmptiedOfflineSaleHidesNoOther()
        {
            using var company = new Company();
            using var phone = new Phone();
            // SALT's rate includes its 5% tax and it carries 1% flood cess; the order cart's ids have passed 32767.
            company.Query("TESTCO", "UPDATE vwItemsForMobApp SET Rateinclusive=1, FloodCessPer=1 WHERE ItemID=21");
            phone.Run(Phone.Registration(company));
            // temptable's next _Id becomes 40001.
            phone.Local("insert into sqlite_sequence(name, seq) values('temptable', 40000)");
            // These steps open the customer list, choose lv 1, search for SALT and pick it; they
            // are reused for each cart.
            string[] salt = { "tap txteditcustomername", "pick lv 1", "type txteditItemname SALT", "pick lv 0" };

            // Offline sales B1 (SALT at a typed rate of 50) and B2; B1's only line is deleted. Then a return and an order of SALT.
            var s = phone.SignedIn(company, new[] { "network off", "tap btnsales" }.Concat(salt).Concat(new[] { "type txtRate 50", "tap btnupdatecart", "tap btnCart", "tap imgcartsave",
                "tap btnSave", "dialog Cancel", "back", "tap btnsales" }).Concat(salt).Concat(new[] { "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "tap btnSave", "dialog Cancel", "back",
                "tap btnofflineSale", "pick lv 1", "pick lv 0", "dialog Yes", "back", "tap btnofflineSale", "back", "tap btnSalesreturn" }).Concat(salt).Concat(new[] { "tap btnupdatecart",
                "tap btnCart", "back", "tap btnOrder" }).Concat(salt).Concat(new[] { "type txtqty 2", "type txtdiscper 2.5", "tap btnupdatecart", "type txteditItemname SALT", "pick lv 0",
                "type txtqty 4", "tap btnupdatecart", "tap btnCart" }).ToArray());

            // B1's cess: 50 / (100 + 5) x 1 = 0.48.
            Assert.Contains("txttotalKFC TextView \"0.48\"", s[9]);
            // With B1's only line deleted, the offline list shows B2 alone, so emptying B1 does
            // not hide B2.
            Assert.Contains("lv ListView 1 rows\n  [0] t1=\"MEENA STORES\" t2=\"InvNo: B2\"", s[29]);
            // The return's SALT line is 20 with its tax in it.
            Assert.Contains("[0] t1=\"SALT\" t2=\"Qty: 1\" t21=\"Rate: 20\" t23=\"Total:20\"", s[37]);
            // The order line at 2.5% is added, and then replaced by the one of 4.
            Assert.Contains("txtNoOfItems Button \"1   Items\"", s[46]);
            // Adding SALT again with 4 replaces the 2.5% line rather than adding a second one. 80
            // is 4 x 20, with the tax inside the rate.
            Assert.Contains("lv ListView 1 rows\n  [0] t1=\"SALT\" t2=\"Qty: 4\" t21=\"Rate: 20\" t23=\"Total:80\"", s[51]);
        }

        [Fact]
        public void ACustomerCreatedOnThePhoneIsChosenAndNotMadeTwice()
        {
            using var company = new Company();
            using var phone = new Phone();
            // ZEN STORES' LID 40001 is past 32767, and its current balance of 100 shows when it is
            // chosen.
            company.Query("TESTCO", "INSERT INTO tblLedger (LID, LName, Address, Phone, StateID, Fax, GroupName, blnBank, currentbalance, ActiveStatus) VALUES (40001, 'ZEN STORES', '', '', 32, '', 'CUSTOMER', 0, 100, 1)");

            // ZEN STORES (code 40001, balance 100) is picked first; RAJ STORES' phone has a leading zero and a sale to it is saved offline.
            var s = phone.SignedIn(company, "network off", "tap btnsales", "tap txteditcustomername", "pick lv 2", "tap btnAddUser", "type txtLedgername RAJ STORES", "type txtContact 09000000009",
                "tap imgsaveCustomer", "tap btnAddUser", "type txtLedgername RAJ STORES", "type txtContact 09000000009", "tap imgsaveCustomer",
                "pick lv 1", "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "tap btnSave", "dialog Cancel");

            Assert.Contains("txtpend EditText \"Current Balance : 100\"", s[3]);
            // A customer saved on the phone is chosen at once, with a balance of 0 and no prompt.
            Assert.Contains("txteditcustomername EditText \"RAJ STORES\"", s[7]);
            Assert.Contains("txtpend EditText \"Current Balance : 0\"", s[7]);
            Assert.DoesNotContain("DIALOG", s[7]);
            // Saving RAJ STORES a second time is refused.
            Assert.Contains("TOAST: User already exists", s[11]);
            // The phone keeps a single RAJ STORES row, under the local LID -200.
            Assert.Equal(1L, phone.Local("select count(*) from customertable where Lname='RAJ STORES' and LID=-200 and GroupName='CUSTOMER' and blnBank='0'"));
            // The phone number keeps its leading zero in the saved bill.
            Assert.Equal("09000000009", phone.Local("select partyPhone from TABLESALES where partyName='RAJ STORES'"));

            // A sale to ZEN STORES keeps its code 40001 in the bill and its line.
            phone.SignedIn(company, "network off", "tap btnsales", "tap txteditcustomername", "pick lv 2", "pick lv 1", "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "tap btnSave", "dialog Cancel");
            Assert.Equal("40001|40001", phone.Local("select s.LedgerID || '|' || i.LID from TABLESALES s join TABLESALESITEMTOSYNC i on i.InvID=s._Id where s.partyName='ZEN STORES'"));
        }

        [Fact]
        public void TheOnlineListsNeedTheNetwork()
        {
            using var company = new Company();
            using var phone = new Phone();

            var s = phone.SignedIn(company, "network off", "tap btnsaveSale", "tap btnonlineSaleReturn", "tap btnonlineOrder");

            // s[0] is the network-off step. The three screens after it are the three online lists,
            // each refused while staying on the home screen.
            foreach (var screen in s.Skip(1).Take(3))
            {
                Assert.StartsWith("[headingactivity]", screen);
                Assert.Contains("TOAST: Server Disconnected.Connect And Try Again", screen);
            }
        }

        [Fact]
        public void AnItemsPictureOpensLargeAndCloses()
        {
            using var company = new Company();
            using var phone = new Phone();

            var s = phone.SignedIn(company, "tap btnsales", "type txteditItemname SALT", "tap Model6Pic", "tap close", "tap Model6Pic", "back", "tap Model6Pic");

            // The item search lists SALT with its 1x1 picture.
            Assert.Contains("[0] Model6Pic=(picture 1x1) Model6Name=\"SALT\"", s[1]);
            // Tapping the picture opens it large in a dialog that has a close button.
            Assert.Contains("DIALOG \"\"\n  close ImageButton\n  Model6Pic ImageButton (picture 1x1)", s[2]);
            // Close dismisses the dialog.
            Assert.DoesNotContain("DIALOG", s[3]);
            // Closed with the back key, it opens again.
            Assert.DoesNotContain("DIALOG", s[5]);
            Assert.Contains("DIALOG \"\"\n  close ImageButton\n  Model6Pic ImageButton (picture 1x1)", s[6]);
        }
    }
}
