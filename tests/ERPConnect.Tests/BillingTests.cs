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

            var s = phone.SignedIn(company, Phone.Sale.Concat(new[] { "dialog Cancel", "back", "tap btnsaveSale" }).ToArray());

            Assert.Contains("txtOrderNo TextView \"B1\"", s[8]);
            Assert.Contains("txtNetAmtSave TextView \"199.5\"", s[9]);
            Assert.Contains("Do you want to print? [Yes] [Cancel]", s[10]);
            Assert.Contains("TOAST: SAVED", s[11]);
            Assert.Contains("txtNoOfItems Button \"0   Items\"", s[11]);
            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: B1\"", s[13]);
            Assert.Contains("t23=\"BillAmount:199.5\"", s[13]);
            Assert.Equal(199.5, company.Query("TESTCO", "select BillAmt from tblAndroidSales where InvNo='B1' and MOP='CASH' and LedgerID=2001"));
            Assert.Equal(2, company.Query("TESTCO", "select count(*) from tblAndroidSalesItem i join tblAndroidSales s on s.InvId=i.InvID where s.InvNo='B1'"));
            Assert.Equal(48.0, phone.Local("select qoh from itemtable where ItemID=21"));
            Assert.Equal(9.0, phone.Local("select qoh from itemtable where ItemID=22"));
        }
    

        [Fact]
        public void ASaleSavedOfflineIsListedOpenedAndUploadedByUpdate()
        {
            using var company = new Company();
            using var phone = new Phone();

            var s = phone.SignedIn(company, new[] { "network off" }.Concat(Phone.Sale).Concat(new[] { "dialog Cancel", "back", "tap btnofflineSale", "pick lv 0" }).ToArray());
            // A second sale (B2) and an order (O1) go up with it: the order's number must not set the sales counter back.
            phone.SignedIn(company, new[] { "network off" }.Concat(Phone.Sale).Concat(new[] { "dialog Cancel", "back", "tap btnOrder", "tap txteditcustomername",
                "pick lv 1", "pick lv 1", "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "dialog Cancel" }).ToArray());
            var after = phone.SignedIn(company, new[] { "tap btnUpdate", "tap btnofflineSale", "back" }.Concat(Phone.Sale.Take(9)).ToArray());

            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: B1\"", s[14]);
            Assert.Contains("t23=\"BillAmount:199.5\"", s[14]);
            Assert.Contains("[0] t1=\"OIL\" t2=\"Qty: 1\"", s[15]);
            Assert.Contains("[1] t1=\"SALT\" t2=\"Qty: 2\"", s[15]);
            Assert.Contains("TOAST: Sync Done", after[0]);
            Assert.Contains("lv ListView 0 rows", after[1]);
            Assert.Contains("txtOrderNo TextView \"B3\"", after[11]);
            Assert.Equal(199.5, company.Query("TESTCO", "select BillAmt from tblAndroidSales where InvNo='B1'"));
            Assert.Equal(199.5, company.Query("TESTCO", "select BillAmt from tblAndroidSales where InvNo='B2'"));
            Assert.Equal(1.0, company.Query("TESTCO", "select qty from tblOrderAndtest where invno='O1' and itemid=21 and VchID=13"));
            Assert.Equal("2|1", phone.Local("select (select OrderNo from vouchertable where VchID='11') || '|' || (select OrderNo1 from vouchertable where VchID='13')"));
        }

        [Fact]
        public void AnOpenedOfflineSaleLosesADeletedLineAndTakesAnAddedItem()
        {
            using var company = new Company();
            using var phone = new Phone();
            phone.SignedIn(company, new[] { "network off" }.Concat(Phone.Sale).Append("dialog Cancel").ToArray());

            var s = phone.SignedIn(company, "network off", "tap btnofflineSale", "pick lv 0", "pick lv 0", "dialog Yes",
                "tap btnAdd", "pick tabs 1", "pick lv 0", "tap btnupdatecart");

            Assert.Contains("DIALOG \"EVSAVEL ERP CONNECT\": Are you sure you want to delete", s[3]);
            Assert.Contains("lv ListView 1 rows\n  [0] t1=\"SALT\"", s[4]);
            Assert.Contains("txtHeading TextView \"OFFLINE SALES\"", s[8]);
            Assert.Equal("PEN,SALT", phone.Local("select group_concat(ItemName) from (select ItemName from TABLESALESITEMTOSYNC where InvNo='B1' order by ItemName)"));
        }

        [Fact]
        public void AnOrderOfOneItemReachesTheServerAndTheOnlineOrderList()
        {
            using var company = new Company();
            using var phone = new Phone();

            var s = phone.SignedIn(company, "tap btnOrder", "tap txteditcustomername", "pick lv 1", "pick lv 1", "type txtqty 3", "tap btnupdatecart",
                "tap btnCart", "tap imgcartsave", "dialog Cancel", "back", "tap btnonlineOrder");

            Assert.Contains("txtBillAmount TextView \"60\"", s[6]);
            Assert.Contains("Do you want to print?", s[7]);
            Assert.Contains("TOAST: SAVED", s[8]);
            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: O1\"", s[10]);
            Assert.Contains("t23=\"BillAmount:60\"", s[10]);
            Assert.Equal(3.0, company.Query("TESTCO", "select qty from tblOrderAndtest where invno='O1' and itemid=21 and LID=2001 and VchID=13"));
            Assert.Equal(0L, phone.Local("select count(*) from OrderTable"));
        }

        [Fact]
        public void AnOrderSavedOfflineIsListedOpenedAndUploadedByUpdate()
        {
            using var company = new Company();
            using var phone = new Phone();

            var s = phone.SignedIn(company, "network off", "tap btnOrder", "tap txteditcustomername", "pick lv 1", "pick lv 1", "tap btnupdatecart",
                "tap btnCart", "tap imgcartsave", "dialog Cancel", "back", "tap btnofflineOrder", "pick lv 0");
            var after = phone.SignedIn(company, "tap btnUpdate", "tap btnofflineOrder");

            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: O1\"", s[10]);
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

            var s = phone.SignedIn(company, "network off", "tap btnSalesreturn", "tap txteditcustomername", "pick lv 1", "pick lv 1", "type txtqty 3",
                "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "tap btnSave", "dialog Cancel", "back", "tap btnofflineSaleReturn");
            var after = phone.SignedIn(company, "tap btnUpdate", "tap btnonlineSaleReturn");

            Assert.Contains("txtOrderNo TextView \"R1\"", s[7]);
            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: R1\"", s[12]);
            Assert.Equal(53.0, phone.Local("select qoh from itemtable where ItemID=21"));
            Assert.Contains("[0] t1=\"MEENA STORES\" t2=\"InvNo: R1\"", after[1]);
            Assert.Contains("t23=\"BillAmount:63\"", after[1]);
        }

        [Fact]
        public void TheSaveRefusesALineBeyondStockWithZeroStockAndCreditForTheGeneralCustomer()
        {
            using var company = new Company();
            using var phone = new Phone();

            var stock = phone.SignedIn(company, "tap btnSettings", "check switchzerostock", "tap btnSaveSetting", "tap btnsales", "tap txteditcustomername",
                "pick lv 1", "pick lv 0", "type txtqty 11", "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "tap btnSave");
            var credit = phone.SignedIn(company, "tap btnsales", "tap txteditcustomername", "pick lv 0", "pick lv 1", "tap btnupdatecart",
                "tap btnCart", "tap imgcartsave", "pick idspinnerMOP 1", "tap btnSave");

            Assert.Contains("TOAST: Insufficient stock for the Item :   <OIL> Please update stock", stock[11]);
            Assert.Contains("[0] t1=\"OIL\" t2=\"Qty: 11\"", stock[11]);
            Assert.Contains("TOAST: General Customers Cant Make Credit Transactions!", credit[8]);
            Assert.Equal(0L, phone.Local("select count(*) from TABLESALES"));
            Assert.Equal(10.0, phone.Local("select qoh from itemtable where ItemID=22"));
        }

        [Fact]
        public void ACartLineChangedAfterARestartKeepsItsTaxAndADeletedLineLeaves()
        {
            using var company = new Company();
            using var phone = new Phone();
            phone.SignedIn(company, Phone.Sale.Take(8).ToArray());

            var s = phone.SignedIn(company, "tap btnsales", "tap txteditcustomername", "pick lv 1", "tap btnCart", "pick lv 1", "type txtqty 4",
                "tap btnupdatecart", "tap btnCart", "pick lv 0", "tap btndelete", "dialog Yes", "tap btnCart");

            Assert.Contains("TOAST: Item is opening in editmode", s[4]);
            Assert.Contains("[1] t1=\"SALT\" t2=\"Qty: 4\" t21=\"Rate: 20\" t23=\"Total:84\"", s[7]);
            Assert.Contains("Are you sure you want to delete OIL", s[9]);
            Assert.Contains("lv ListView 1 rows\n  [0] t1=\"SALT\"", s[11]);
        }

        [Fact]
        public void ACustomerCreatedOnThePhoneIsChosenAndNotMadeTwice()
        {
            using var company = new Company();
            using var phone = new Phone();

            var s = phone.SignedIn(company, "tap btnsales", "tap btnAddUser", "type txtLedgername RAJ STORES", "type txtContact 9000000009", "tap imgsaveCustomer",
                "tap btnAddUser", "type txtLedgername RAJ STORES", "type txtContact 9000000009", "tap imgsaveCustomer");

            Assert.Contains("txteditcustomername EditText \"RAJ STORES\"", s[4]);
            Assert.DoesNotContain("DIALOG", s[4]);
            Assert.Contains("TOAST: User already exists", s[8]);
            Assert.Equal(1L, phone.Local("select count(*) from customertable where Lname='RAJ STORES' and LID=-200 and GroupName='CUSTOMER'"));
        }

        [Fact]
        public void TheOnlineListsNeedTheNetwork()
        {
            using var company = new Company();
            using var phone = new Phone();

            var s = phone.SignedIn(company, "network off", "tap btnsaveSale", "tap btnonlineSaleReturn", "tap btnonlineOrder");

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

            var s = phone.SignedIn(company, "tap btnsales", "type txteditItemname SALT", "tap Model6Pic", "tap close");

            Assert.Contains("[0] Model6Pic=(picture 1x1) Model6Name=\"SALT\"", s[1]);
            Assert.Contains("DIALOG \"\"\n  close ImageButton\n  Model6Pic ImageButton (picture 1x1)", s[2]);
            Assert.DoesNotContain("DIALOG", s[3]);
        }
    }
}
