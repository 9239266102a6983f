-- Replacement for the company's SQL Server (not the real one): schema of a company catalog
-- (SQLite), applied when the stand-in first opens a catalog other than RALNEZOStartup.
-- Only the tables and columns the app's reachable statements use.
-- The ERP's views (vwItemsForMobApp, vwStockQty) are plain tables here. Text compares
-- case-insensitively (COLLATE NOCASE), as under SQL Server's default collation. Dates are
-- stored as 'yyyy-MM-dd HH:mm:ss' text in DATETIME columns and go out as datetime.
-- Integer columns go out as int, NUMERIC ones as float (the app parses both with ToString()).

-- users, read at sync; the app compares passwords locally (see sample.sql for the encoding)
CREATE TABLE tblUserMaster(
  UserID INTEGER, UserName TEXT COLLATE NOCASE, pwd TEXT COLLATE NOCASE, GroupID INTEGER,
  SalesVchtypeIDs TEXT COLLATE NOCASE, OrderVchtypeIDs TEXT COLLATE NOCASE,
  SalesReturnVchtypeIDs TEXT COLLATE NOCASE, AccountsVchtypeIDs TEXT COLLATE NOCASE,
  selectedccid TEXT COLLATE NOCASE);

CREATE TABLE tblCategories(CategoryID INTEGER, Category TEXT COLLATE NOCASE);

-- ledgers: customers have GroupName 'CUSTOMER'; banks blnBank 1
CREATE TABLE tblLedger(
  LID INTEGER, LName TEXT COLLATE NOCASE, Address TEXT COLLATE NOCASE, Phone TEXT COLLATE NOCASE,
  StateID INTEGER, Fax TEXT COLLATE NOCASE, GroupName TEXT COLLATE NOCASE, blnBank INTEGER,
  currentbalance NUMERIC, ActiveStatus INTEGER);

CREATE TABLE tblCompanyMaster(
  CompanyName TEXT COLLATE NOCASE, Address TEXT COLLATE NOCASE, City TEXT COLLATE NOCASE,
  StateOrProvince TEXT COLLATE NOCASE, PostalCode TEXT COLLATE NOCASE, Country TEXT COLLATE NOCASE,
  PhoneNumber TEXT COLLATE NOCASE, FaxNumber TEXT COLLATE NOCASE, kgst TEXT COLLATE NOCASE);

-- a view in the ERP: the items the phone sells, per cost centre (CCID)
CREATE TABLE vwItemsForMobApp(
  ItemID INTEGER, ItemName TEXT COLLATE NOCASE, ItemCode TEXT COLLATE NOCASE, CategoryID INTEGER,
  Srate NUMERIC, taxclassId INTEGER, IGSTTaxPer NUMERIC, QOH NUMERIC, CCID INTEGER,
  Rateinclusive INTEGER, batchcode TEXT COLLATE NOCASE, batchunique TEXT COLLATE NOCASE,
  mrp NUMERIC, FloodCessPer INTEGER, FloodCessInclusive INTEGER, hsncode TEXT COLLATE NOCASE);

CREATE TABLE tblImageData(TemplateID INTEGER, Picture BLOB);

-- voucher types: ParentID 1 sales, 3 sales return, 7 receipt, 14 order
CREATE TABLE tblVchType(
  VchTypeID INTEGER, VchType TEXT COLLATE NOCASE, ParentID INTEGER,
  PrimaryCCIDS TEXT COLLATE NOCASE, Prefix TEXT COLLATE NOCASE);

-- uploads from the phones
CREATE TABLE tblAndroidSales(
  InvId INTEGER PRIMARY KEY, InvNo TEXT COLLATE NOCASE, AutoNum INTEGER, InvDate DATETIME,
  billtime TEXT COLLATE NOCASE, VchType INTEGER, LedgerID INTEGER, party TEXT COLLATE NOCASE,
  partyPhone TEXT COLLATE NOCASE, partyAddress TEXT COLLATE NOCASE, StateId INTEGER,
  TaxAmt NUMERIC, BillAmt NUMERIC, PartyGSTIN TEXT COLLATE NOCASE, MOP TEXT COLLATE NOCASE,
  TaxType TEXT COLLATE NOCASE, GrossAmt NUMERIC, COMPUTERNAME TEXT COLLATE NOCASE,
  SalesMan TEXT COLLATE NOCASE, UserName TEXT COLLATE NOCASE, VchTypeID INTEGER,
  SaleAmount NUMERIC, Amount NUMERIC, NetAmount NUMERIC, CashDiscount NUMERIC, CCID INTEGER,
  CGSTTotal NUMERIC, SGSTTotal NUMERIC, IGSTTotal NUMERIC);

CREATE TABLE tblAndroidSalesItem(
  InvID INTEGER, ItemId INTEGER, Qty NUMERIC, Rate NUMERIC, TaxPer NUMERIC, TaxAmount NUMERIC,
  Amount NUMERIC, BatchCode TEXT COLLATE NOCASE, OriginalRate NUMERIC, IRateDiscPer NUMERIC,
  IRateDiscount NUMERIC, RateInclusive INTEGER, ITaxableAmount NUMERIC, INetAmount NUMERIC,
  TaxClassID INTEGER, CGSTTaxPer NUMERIC, CGSTTaxAmt NUMERIC, SGSTTaxPer NUMERIC,
  SGSTTaxAmt NUMERIC, IGSTTaxPer NUMERIC, IGSTTaxAmt NUMERIC, BatchUnique TEXT COLLATE NOCASE,
  iFloodCessAmt NUMERIC, iFloodCessPer NUMERIC, mrp NUMERIC);

CREATE TABLE tblOrderAndtest(
  ID INTEGER PRIMARY KEY AUTOINCREMENT, itemid INTEGER, rate NUMERIC, qty NUMERIC, status INTEGER,
  orderno INTEGER, LID INTEGER, date DATETIME, username TEXT COLLATE NOCASE, CCID INTEGER,
  VchID INTEGER, invno TEXT COLLATE NOCASE);

CREATE TABLE tblAndroidNotes(
  ID INTEGER PRIMARY KEY AUTOINCREMENT, VchId INTEGER, VchNo TEXT COLLATE NOCASE, VchDate DATETIME,
  CrLID INTEGER, DrLID INTEGER, amount NUMERIC, SalesManID INTEGER, Narration TEXT COLLATE NOCASE,
  DrCr TEXT COLLATE NOCASE, VchType TEXT COLLATE NOCASE, VchTypeID INTEGER,
  ChequeNo TEXT COLLATE NOCASE, ChequeDate DATETIME, BankName TEXT COLLATE NOCASE, ccid INTEGER,
  TransType TEXT COLLATE NOCASE, ChequeStatus TEXT COLLATE NOCASE);

-- a view in the ERP: stock per item and batch
CREATE TABLE vwStockQty(
  taxclassid INTEGER, categoryid INTEGER, active INTEGER, cessper NUMERIC, cgsttaxper NUMERIC,
  sgsttaxper NUMERIC, igsttaxper NUMERIC, cessper1 NUMERIC, gstcesssale NUMERIC, itemmrp NUMERIC,
  blnexpiryitem INTEGER, ccid INTEGER, itemid INTEGER, activestatus INTEGER,
  batchcode TEXT COLLATE NOCASE, expiry DATETIME, srate NUMERIC, prate NUMERIC, mrp NUMERIC,
  qoh NUMERIC, itemname TEXT COLLATE NOCASE, itemcode TEXT COLLATE NOCASE, FloodCessPer INTEGER,
  FloodCessInclusive INTEGER, RateInclusive INTEGER, gstper NUMERIC, cstper NUMERIC,
  blncessontax INTEGER, crate NUMERIC);

CREATE TABLE tblAppSettings(ID INTEGER PRIMARY KEY, KeyName TEXT COLLATE NOCASE, ValueName TEXT COLLATE NOCASE);

-- per-device print and screen settings; the app also tries to create it (that fails harmlessly)
CREATE TABLE tblAndroidSettings(
  PrintCopies TEXT COLLATE NOCASE, PrintScheme TEXT COLLATE NOCASE, ZeroStock TEXT COLLATE NOCASE,
  barcodescaner TEXT COLLATE NOCASE, fingerscaner TEXT COLLATE NOCASE, locationScaner TEXT COLLATE NOCASE,
  PrintSchemeReturn TEXT COLLATE NOCASE, PrintSchemeOrder TEXT COLLATE NOCASE,
  PrintSchemeReceipt TEXT COLLATE NOCASE, CompanyName TEXT COLLATE NOCASE, Address TEXT COLLATE NOCASE,
  Phone TEXT COLLATE NOCASE, Footer TEXT COLLATE NOCASE, SalesMan TEXT COLLATE NOCASE,
  IMEI TEXT COLLATE NOCASE, ItemNameSearch TEXT COLLATE NOCASE);

-- the ERP's own posted sales, read by the reports
CREATE TABLE tblSales(
  InvId INTEGER, InvNo TEXT COLLATE NOCASE, InvDate DATETIME, Cancelled INTEGER,
  CashDiscount NUMERIC, RoundOff NUMERIC, BillAmt NUMERIC);

CREATE TABLE tblSalesItem(InvID INTEGER, ItemId INTEGER, Qty NUMERIC, INetAmount NUMERIC);

CREATE TABLE tblItemMaster(
  ItemID INTEGER, ItemCode TEXT COLLATE NOCASE, ItemName TEXT COLLATE NOCASE, CategoryID INTEGER, Srate NUMERIC);
