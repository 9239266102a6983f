-- Test data: one client (2002) with one company (code TESTCO) on the SQL Server replacement.
-- User SALES, password "pass" (stored as the ASCII codes of "PASS"), voucher types 11 sales,
-- 12 returns, 13 orders, 14 receipts, cost centre 1.
-- catalog: RALNEZOStartup
INSERT INTO TBLCOMPANY (companyid, CLIENTID, COMPANYCODE, COMPANYNAME, applicationid) VALUES (7, '2002', 'TESTCO', 'TEST COMPANY', 33);
-- catalog: TESTCO
INSERT INTO tblUserMaster (UserID, UserName, pwd, GroupID, SalesVchtypeIDs, OrderVchtypeIDs, SalesReturnVchtypeIDs, AccountsVchtypeIDs, selectedccid) VALUES
 (3, 'SALES', '80658383', 1, '11', '13', '12', '14', '1');
INSERT INTO tblVchType (VchTypeID, VchType, ParentID, PrimaryCCIDS, Prefix) VALUES
 (11, 'SALE', 1, '1', 'B'), (12, 'RETURN', 3, '1', 'R'), (13, 'ORDER', 14, '1', 'O'), (14, 'RECEIPT', 7, '1', 'C');
INSERT INTO tblAppSettings (ID, KeyName, ValueName) VALUES
 (1, 'APPTAXMODE', 'GST'), (2, 'INTIMPLEMENTINGSTATECODE', '32'), (3, 'BLNBATCHCODE', '0'), (4, 'BLNTaxEnabled', '1'), (5, 'BIZAMT', '2');
INSERT INTO tblCompanyMaster (CompanyName, Address, City, StateOrProvince, PostalCode, Country, PhoneNumber, FaxNumber, kgst) VALUES
 ('TEST COMPANY', '1 TEST STREET', 'KOCHI', 'KERALA', '682011', 'INDIA', '0484 1000000', '32', '32TESTC0000T1Z1');
INSERT INTO tblCategories (CategoryID, Category) VALUES (1, 'FOOD'), (2, 'PAPER');
INSERT INTO tblLedger (LID, LName, Address, Phone, StateID, Fax, GroupName, blnBank, currentbalance, ActiveStatus) VALUES
 (4, 'STATE BANK', 'KOCHI', '', 32, '', 'BANK', 1, 0, 1),
 (100, 'CASH SALE', '', '', 32, '', 'CUSTOMER', 0, 0, 1),
 (2001, 'MEENA STORES', 'KOCHI', '9000000001', 32, '32MEENA0000M1Z1', 'CUSTOMER', 0, 100, 1);
INSERT INTO vwItemsForMobApp (ItemID, ItemName, ItemCode, CategoryID, Srate, taxclassId, IGSTTaxPer, QOH, CCID, Rateinclusive, batchcode, batchunique, mrp, FloodCessPer, FloodCessInclusive, hsncode) VALUES
 (21, 'SALT', 'S1', 1, 20, 1, 5, 50, 1, 0, '', '', 22, 0, 0, '2501'),
 (22, 'OIL', 'O1', 1, 150, 1, 5, 10, 1, 0, '', '', 160, 0, 0, '1512'),
 (23, 'PEN', 'P1', 2, 10, 2, 12, 0, 1, 0, '', '', 12, 0, 0, '9608');
INSERT INTO vwStockQty (taxclassid, categoryid, active, cessper, cgsttaxper, sgsttaxper, igsttaxper, cessper1, gstcesssale, itemmrp, blnexpiryitem, ccid, itemid, activestatus, batchcode, expiry, srate, prate, mrp, qoh, itemname, itemcode, FloodCessPer, FloodCessInclusive, RateInclusive, gstper, cstper, blncessontax, crate) VALUES
 (1, 1, 1, 0, 2.5, 2.5, 5, 0, 0, 22, 0, 1, 21, 1, '', NULL, 20, 15, 22, 50, 'SALT', 'S1', 0, 0, 0, 5, 0, 0, 20),
 (1, 1, 1, 0, 2.5, 2.5, 5, 0, 0, 160, 0, 1, 22, 1, '', NULL, 150, 120, 160, 10, 'OIL', 'O1', 0, 0, 0, 5, 0, 0, 150);
-- Reports: the ERP's posted sales, two dated today (SALT 3 for 60 and 2 for 40, OIL 1 for 149.75, bill rounded off by 0.25 to 210) and one cancelled.
INSERT INTO tblItemMaster (ItemID, ItemCode, ItemName, CategoryID, Srate) VALUES (21, 'S1', 'SALT', 1, 20), (22, 'O1', 'OIL', 1, 150), (23, 'P1', 'PEN', 2, 10);
INSERT INTO tblSales (InvId, InvNo, InvDate, Cancelled, CashDiscount, RoundOff, BillAmt) VALUES
 (1, 'B1', CONVERT(date, GETDATE()), 0, 0, 0.25, 210), (2, 'B2', CONVERT(date, GETDATE()), 0, 0, 0, 40), (3, 'B3', CONVERT(date, GETDATE()), 1, 0, 0, 10);
INSERT INTO tblSalesItem (InvID, ItemId, Qty, INetAmount) VALUES (1, 21, 3, 60), (1, 22, 1, 149.75), (2, 21, 2, 40), (3, 23, 1, 10);
-- Billing: a 1x1 PNG for SALT (the item picture).
INSERT INTO tblImageData (TemplateID, Picture) VALUES (21, 0x89504E470D0A1A0A0000000D4948445200000001000000010802000000907753DE0000000C49444154789C633890A000000324014149D4C9250000000049454E44AE426082);
