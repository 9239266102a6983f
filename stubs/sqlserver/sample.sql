-- Replacement for the company's SQL Server (not the real one): sample data for trying the app.
--
-- Load it with the stand-in (it can be loaded again; each section empties its tables first):
--   dotnet run --project stubs/sqlserver -- 14330 data --load stubs/sqlserver/sample.sql
-- Then in the app: cloud name 127.0.0.1,14330   client ID 1001   company DEMO TRADERS (code DEMO)
--   users:  ADMIN / 1234     RAVI / ravi      (user names are case-insensitive)
--
-- Format: a line "-- catalog: NAME" starts the statements for catalog NAME (created from
-- startup.sql or company.sql if new). Statements end with ";" and are T-SQL, rewritten for
-- SQLite the same way as the app's.

-- catalog: RALNEZOStartup
DELETE FROM TBLCOMPANY WHERE CLIENTID = '1001';
INSERT INTO TBLCOMPANY (companyid, CLIENTID, COMPANYCODE, COMPANYNAME, applicationid)
VALUES (1, '1001', 'DEMO', 'DEMO TRADERS', 33);

-- catalog: DEMO
DELETE FROM tblUserMaster; DELETE FROM tblCategories; DELETE FROM tblLedger; DELETE FROM tblCompanyMaster;
DELETE FROM vwItemsForMobApp; DELETE FROM tblImageData; DELETE FROM tblVchType; DELETE FROM vwStockQty;
DELETE FROM tblAppSettings; DELETE FROM tblAndroidSettings; DELETE FROM tblItemMaster;
DELETE FROM tblSales; DELETE FROM tblSalesItem; DELETE FROM tblAndroidSales; DELETE FROM tblAndroidSalesItem;
DELETE FROM tblOrderAndtest; DELETE FROM tblAndroidNotes;

-- Users. For applicationid 33 the app upper-cases the typed password and compares the decimal
-- ASCII codes of its characters, written one after the other:
--   password 1234 -> '1','2','3','4' = 49 50 51 52 -> '49505152'
--   password ravi -> 'RAVI' = 82 65 86 73           -> '82658673'
-- (A typed password "admin" is compared as the text 'admin'.)
-- Voucher types assigned: sales 5, orders 8, sales returns 6, receipts 9; cost centre 1.
INSERT INTO tblUserMaster (UserID, UserName, pwd, GroupID, SalesVchtypeIDs, OrderVchtypeIDs, SalesReturnVchtypeIDs, AccountsVchtypeIDs, selectedccid) VALUES
 (1, 'ADMIN', '49505152', 1, '5', '8', '6', '9', '1'),
 (2, 'RAVI',  '82658673', 1, '5', '8', '6', '9', '1');

-- Voucher types: ParentID 1 sales, 3 sales return, 14 order, 7 receipt.
INSERT INTO tblVchType (VchTypeID, VchType, ParentID, PrimaryCCIDS, Prefix) VALUES
 (5, 'SALES', 1, '1', 'SI'),
 (6, 'SALES RETURN', 3, '1', 'SR'),
 (8, 'SALES ORDER', 14, '1', 'SO'),
 (9, 'RECEIPT', 7, '1', 'RC');

INSERT INTO tblAppSettings (ID, KeyName, ValueName) VALUES
 (1, 'APPTAXMODE', 'GST'),
 (2, 'INTIMPLEMENTINGSTATECODE', '32'),
 (3, 'BLNBATCHCODE', '0'),
 (4, 'BLNTaxEnabled', '1'),
 (5, 'BIZAMT', '2');

INSERT INTO tblCompanyMaster (CompanyName, Address, City, StateOrProvince, PostalCode, Country, PhoneNumber, FaxNumber, kgst) VALUES
 ('DEMO TRADERS', '12 MARKET ROAD', 'KOCHI', 'KERALA', '682001', 'INDIA', '0484 2000000', '32', '32ABCDE1234F1Z5');

INSERT INTO tblCategories (CategoryID, Category) VALUES
 (1, 'GROCERY'), (2, 'BEVERAGES'), (3, 'STATIONERY');

-- Ledgers. LID 100 and 102 are the general (walk-in) customers: the app refuses credit sales to them.
-- LID 4 always shows in the bank list.
INSERT INTO tblLedger (LID, LName, Address, Phone, StateID, Fax, GroupName, blnBank, currentbalance, ActiveStatus) VALUES
 (4,    'BANK ACCOUNT',     'MG ROAD, KOCHI',       '0484 2111111', 32, '',                'BANK',     1, 0,    1),
 (100,  'CASH CUSTOMER',    '',                     '',             32, '',                'CUSTOMER', 0, 0,    1),
 (102,  'WALK-IN CUSTOMER', '',                     '',             32, '',                'CUSTOMER', 0, 0,    1),
 (1001, 'ANAND STORES',     'BROADWAY, KOCHI',      '9847000001',   32, '32AAAPA1111A1Z1', 'CUSTOMER', 0, 1500, 1),
 (1002, 'BHARAT TRADERS',   'MAIN ROAD, THRISSUR',  '9847000002',   32, '32AAAPB2222B1Z2', 'CUSTOMER', 0, 0,    1),
 (1003, 'CITY MART',        'ANNA SALAI, CHENNAI',  '9847000003',   33, '33AAAPC3333C1Z3', 'CUSTOMER', 0, 250,  1);

-- Items for cost centre 1. Tax classes: 1 = 5%, 2 = 12%, 3 = 18%.
INSERT INTO vwItemsForMobApp (ItemID, ItemName, ItemCode, CategoryID, Srate, taxclassId, IGSTTaxPer, QOH, CCID, Rateinclusive, batchcode, batchunique, mrp, FloodCessPer, FloodCessInclusive, hsncode) VALUES
 (1, 'SUGAR 1KG',   'SUG1',   1, 45,  1, 5,  100, 1, 0, '', '', 48,  0, 0, '1701'),
 (2, 'RICE 5KG',    'RIC5',   1, 260, 1, 5,  40,  1, 0, '', '', 275, 0, 0, '1006'),
 (3, 'TEA 250G',    'TEA250', 2, 120, 1, 5,  60,  1, 0, '', '', 130, 0, 0, '0902'),
 (4, 'COFFEE 200G', 'COF200', 2, 180, 3, 18, 0,   1, 0, '', '', 195, 0, 0, '0901'),
 (5, 'NOTEBOOK',    'NB100',  3, 40,  2, 12, 200, 1, 0, '', '', 45,  0, 0, '4820');

-- One item picture (a 1x1 PNG), shown in the item list and enlarged by a tap on it.
INSERT INTO tblImageData (TemplateID, Picture) VALUES
 (3, 0x89504E470D0A1A0A0000000D4948445200000001000000010802000000907753DE0000000C49444154789C633890A000000324014149D4C9250000000049454E44AE426082);

INSERT INTO tblItemMaster (ItemID, ItemCode, ItemName, CategoryID, Srate) VALUES
 (1, 'SUG1', 'SUGAR 1KG', 1, 45), (2, 'RIC5', 'RICE 5KG', 1, 260), (3, 'TEA250', 'TEA 250G', 2, 120),
 (4, 'COF200', 'COFFEE 200G', 2, 180), (5, 'NB100', 'NOTEBOOK', 3, 40);

INSERT INTO vwStockQty (taxclassid, categoryid, active, cessper, cgsttaxper, sgsttaxper, igsttaxper, cessper1, gstcesssale, itemmrp, blnexpiryitem, ccid, itemid, activestatus, batchcode, expiry, srate, prate, mrp, qoh, itemname, itemcode, FloodCessPer, FloodCessInclusive, RateInclusive, gstper, cstper, blncessontax, crate) VALUES
 (1, 1, 1, 0, 2.5, 2.5, 5,  0, 0, 48,  0, 1, 1, 1, '', NULL, 45,  40,  48,  100, 'SUGAR 1KG', 'SUG1',   0, 0, 0, 5,  0, 0, 45),
 (1, 1, 1, 0, 2.5, 2.5, 5,  0, 0, 275, 0, 1, 2, 1, '', NULL, 260, 240, 275, 40,  'RICE 5KG',  'RIC5',   0, 0, 0, 5,  0, 0, 260),
 (1, 2, 1, 0, 2.5, 2.5, 5,  0, 0, 130, 0, 1, 3, 1, '', NULL, 120, 100, 130, 60,  'TEA 250G',  'TEA250', 0, 0, 0, 5,  0, 0, 120),
 (2, 3, 1, 0, 6,   6,   12, 0, 0, 45,  0, 1, 5, 1, '', NULL, 40,  30,  45,  200, 'NOTEBOOK',  'NB100',  0, 0, 0, 12, 0, 0, 40);

-- The ERP's posted sales (for Reports: From yesterday To today by default).
INSERT INTO tblSales (InvId, InvNo, InvDate, Cancelled, CashDiscount, RoundOff, BillAmt) VALUES
 (1, 'S1', CONVERT(date, GETDATE()), 0, 0, 0.50, 368),
 (2, 'S2', DATEADD(day, -1, CONVERT(date, GETDATE())), 0, 0, 0, 602),
 (3, 'S3', CONVERT(date, GETDATE()), 0, 0, -0.40, 212);
INSERT INTO tblSalesItem (InvID, ItemId, Qty, INetAmount) VALUES
 (1, 1, 2, 94.50), (1, 2, 1, 273.00),
 (2, 3, 3, 378.00), (2, 5, 5, 224.00),
 (3, 4, 1, 212.40);

-- One sale, one order and one receipt already uploaded from a phone (the online views).
INSERT INTO tblAndroidSales (InvId, InvNo, AutoNum, InvDate, billtime, VchType, LedgerID, party, partyPhone, partyAddress, StateId, TaxAmt, BillAmt, PartyGSTIN, MOP, TaxType, GrossAmt, COMPUTERNAME, SalesMan, UserName, VchTypeID, SaleAmount, Amount, NetAmount, CashDiscount, CCID, CGSTTotal, SGSTTotal, IGSTTotal) VALUES
 (1, 'SI1', 1, CONVERT(date, GETDATE()), '10:15:00', 5, 1001, 'ANAND STORES', '9847000001', 'BROADWAY, KOCHI', 32, 4.50, 94.50, '32AAAPA1111A1Z1', 'CASH', 'GST', 90, 'SAMPLE', 'SALES MAN', 'ADMIN', 5, 94.50, 90, 94.50, 0, 1, 2.25, 2.25, 0);
INSERT INTO tblAndroidSalesItem (InvID, ItemId, Qty, Rate, TaxPer, TaxAmount, Amount, BatchCode, OriginalRate, IRateDiscPer, IRateDiscount, RateInclusive, ITaxableAmount, INetAmount, TaxClassID, CGSTTaxPer, CGSTTaxAmt, SGSTTaxPer, SGSTTaxAmt, IGSTTaxPer, IGSTTaxAmt, BatchUnique, iFloodCessAmt, iFloodCessPer, mrp) VALUES
 (1, 1, 2, 45, 5, 4.50, 90, '', 45, 0, 0, 0, 90, 94.50, 1, 2.5, 2.25, 2.5, 2.25, 0, 0, '', 0, 0, 48);
INSERT INTO tblOrderAndtest (itemid, rate, qty, status, orderno, LID, date, username, CCID, VchID, invno) VALUES
 (3, 120, 10, 0, 1, 1002, CONVERT(date, GETDATE()), 'ADMIN', 1, 8, 'SO1'),
 (5, 40, 20, 0, 1, 1002, CONVERT(date, GETDATE()), 'ADMIN', 1, 8, 'SO1');
INSERT INTO tblAndroidNotes (VchId, VchNo, VchDate, CrLID, DrLID, amount, SalesManID, Narration, DrCr, VchType, VchTypeID, ChequeNo, ChequeDate, BankName, ccid, TransType, ChequeStatus) VALUES
 (1, 'RC1', CONVERT(date, GETDATE()), 1001, 100, 500, 1, 'PART PAYMENT', 'Cr', 'RECEIPT', 9, '', CONVERT(date, GETDATE()), '', 1, 'CASH', '');
