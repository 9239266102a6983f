/*
 * Copies master data from a remote SQL Server company database into local SQLite tables on the
 * device, and pushes locally captured sales, orders and receipts back to the server. Each create
 * method gets a server reader from the bll object, empties its local table, then inserts every
 * server row, opening and closing the shared bll.connection around each statement; some also keep
 * counts in shared preferences. The sync methods read local rows and write them to server tables,
 * one transaction per document. They then delete the local rows that went through and call
 * maxorderno to record the last used number in vouchertable. The remaining methods read
 * TABLEAPPSETTINGS into static bll fields, list batch codes for an item, and turn a string into
 * Triple DES ciphertext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Mono.Data.Sqlite;
using System.Data.SqlClient;
using SQLite;
using System.IO;
using Android.App;
using Android.Runtime;
using Android.Locations;
using Android.Content;
using Android.OS;
using Android.Preferences;
using System.Security.Cryptography;

namespace ERP_CONNECT
{
    /// <summary>
    /// Keeps only three fields of its own; nearly all working state (the SQLite connection, server
    /// and database names, counters, tax and batch flags) lives in static members of bll, so every
    /// method here reads and changes values the rest of the app also sees.
    /// </summary>
    class sqconnection
    {
        /// <summary>
        /// Source of the server readers used by the create methods (insertusermaster, viewcategory,
        /// viewcustomer and others), and owner of the sdata list that getbatchcode fills and
        /// returns.
        /// </summary>
        bll obj = new bll();
        /// <summary>
        /// Shared Triple DES provider; Encrypt calls InitializeKey before every use, so its Key and
        /// IV are always re-derived just before encrypting.
        /// </summary>
        TripleDESCryptoServiceProvider TripleDes = new TripleDESCryptoServiceProvider();
        /// <summary>
        /// The app's default shared preferences, written with item and ledger counts after a reload
        /// and read by savesettings for the device's settings values.
        /// </summary>
        ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context);
        /// <summary>
        /// Replaces the local usertable with the server's user rows for the server and database
        /// named in bll.mCloudName and bll.mCompanyCode. Any exception is caught at the end, so the
        /// table may be left emptied or only partly refilled.
        /// </summary>
        public void createusertable(string cloud, string code)
        {
            // Every step below sits in one try, so the first failure stops the reload and the
            // remaining steps are skipped.
            try
            {
                //create usertable
                bll.connection.Close();
                // One command object serves every statement; only its CommandText and parameters
                // change, and the connection is opened just before and closed just after each
                // statement.
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    // The server reader is fetched before the local table is cleared, so when this
                    // call throws, the catch is reached with the old local rows still in place.
                    SqlDataReader reader = obj.insertusermaster(bll.mCloudName, bll.mCompanyCode);

                    // check count
                    bll.connection.Open();
                    cmd.CommandText = "SELECT count(_Id) as count from usertable";
                    SqliteDataReader readercnt = cmd.ExecuteReader();
                    int i = Convert.ToInt32(readercnt["count"].ToString());
                    cmd.Dispose();
                    bll.connection.Close();

                    bll.connection.Open();
                    // Empties the table so it holds only the rows of this download; repeated
                    // reloads never pile up duplicates.
                    cmd.CommandText = "delete from usertable";
                    SqliteDataReader readerDel = cmd.ExecuteReader();
                    cmd.Dispose();
                    bll.connection.Close();

                    // One insert per server row, each on its own open and close of the connection
                    // and with no transaction, so rows inserted before a failure remain.
                    while (reader.Read())
                    {
                        bll.connection.Open();
                        string username = reader["UserName"].ToString();
                        // User names are stored in upper case, e.g. "abc" becomes "ABC".
                        username = username.ToUpper();
                        cmd.CommandText = "insert into usertable(UserID,UserName,pwd,GroupID,SalesVchTypeIDs,OrderVchTypeIDs,SalesReturnVchtypeIDs,AccountsVchtypeIDs,selectedccid)values(@UserID,@UserName,@pwd,@GroupID,@SalesVchTypeIDs,@OrderVchTypeIDs,@SalesReturnVchtypeIDs,@AccountsVchtypeIDs,@selectedccid)";
                        // Clearing is needed because the same command is reused; without it
                        // AddWithValue would add a second set of parameters with the same names.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@UserID", reader["UserID"].ToString());
                        cmd.Parameters.AddWithValue("@UserName", username);
                        cmd.Parameters.AddWithValue("@pwd", reader["pwd"].ToString());
                        cmd.Parameters.AddWithValue("@GroupID", reader["GroupID"].ToString());
                        cmd.Parameters.AddWithValue("@SalesVchTypeIDs", reader["SalesVchTypeIDs"].ToString());
                        cmd.Parameters.AddWithValue("@OrderVchTypeIDs", reader["OrderVchTypeIDs"].ToString());
                        cmd.Parameters.AddWithValue("@SalesReturnVchtypeIDs", reader["SalesReturnVchtypeIDs"].ToString());
                        cmd.Parameters.AddWithValue("@AccountsVchtypeIDs", reader["AccountsVchtypeIDs"].ToString());
                        cmd.Parameters.AddWithValue("@selectedccid", reader["selectedccid"].ToString());
                        cmd.ExecuteNonQuery();
                        bll.connection.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                String error = ex.Message;
            }
        }
        /// <summary>
        /// Replaces the local categorytable with the server's categories, mapping Category to
        /// categoryname and CategoryID to cid; it follows the same fetch, clear and insert order as
        /// createusertable.
        /// </summary>
        public void createcategorytable(string cloud, string code)
        {
            try
            {
                bll.connection.Close();
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    // Fetched before the delete, so a failure here leaves the old categories
                    // untouched.
                    SqlDataReader readercat = obj.viewcategory(bll.mCloudName, bll.mCompanyCode);

                    // check count
                    bll.connection.Open();
                    cmd.CommandText = "SELECT count(_Id) as count from categorytable";
                    SqliteDataReader readercnt = cmd.ExecuteReader();
                    int i = Convert.ToInt32(readercnt["count"].ToString());
                    cmd.Dispose();
                    bll.connection.Close();

                    bll.connection.Open();
                    // Clears every category before the reload.
                    cmd.CommandText = "delete from categorytable";
                    SqliteDataReader readerDel = cmd.ExecuteReader();
                    cmd.Dispose();
                    bll.connection.Close();

                    // Each category row is inserted on its own connection open and close, with no
                    // transaction.
                    while (readercat.Read())
                    {
                        bll.connection.Open();
                        cmd.CommandText = "insert into categorytable(categoryname,cid)values(@categoryname,@cid)";
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@categoryname", readercat["Category"].ToString());
                        cmd.Parameters.AddWithValue("@cid", readercat["CategoryID"].ToString());

                        cmd.ExecuteNonQuery();
                       
                        bll.connection.Close();

                    }
                }

            }
            catch (Exception ex)
            { String error = ex.Message; }
        }
        /// <summary>
        /// Replaces the local customertable with the server's ledger rows and stores how many rows
        /// were read under the preference key TotalLedger.
        /// </summary>
        public void createcustomerTable(string cloud, string code)
        {
            try
            {
                //create customertable
                bll.connection.Close();
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    // The server reader is obtained before anything local changes.
                    SqlDataReader readerLedger = obj.viewcustomer(bll.mCloudName, bll.mCompanyCode, "");

                    // check count
                    bll.connection.Open();
                    cmd.CommandText = "SELECT count(_Id) as count from customertable";
                    SqliteDataReader readercnt = cmd.ExecuteReader();
                    int i = Convert.ToInt32(readercnt["count"].ToString());
                    cmd.Dispose();
                    bll.connection.Close();

                    bll.connection.Open();
                    // Clears all customers before the reload.
                    cmd.CommandText = "delete from customertable";
                    SqliteDataReader readerDel = cmd.ExecuteReader();
                    cmd.Dispose();
                    bll.connection.Close();

                    // bll.mLedger is reset here and then counts every server row read, e.g. 250
                    // rows leave it at 250.
                    bll.mLedger = 0;
                    while (readerLedger.Read())
                    {
                        bll.mLedger = bll.mLedger + 1;
                        bll.connection.Open();
                        cmd.CommandText = "insert into customertable(Lname,Address,Phone,LID,StateID,GSTIN,GroupName,blnBank,currentbalance)values(@Lname,@Address,@Phone,@LID,@StateID,@GSTIN,@GroupName,@blnBank,@currentbalance)";
                        cmd.Parameters.Clear();
                        // Apostrophes are stripped from name, address and group name, so "A'B" is
                        // stored as "AB"; other columns are copied as text unchanged.
                        cmd.Parameters.AddWithValue("@Lname", readerLedger["Lname"].ToString().Replace("'", string.Empty));
                        cmd.Parameters.AddWithValue("@Address", readerLedger["Address"].ToString().Replace("'", string.Empty));
                        cmd.Parameters.AddWithValue("@Phone", readerLedger["Phone"].ToString());
                        cmd.Parameters.AddWithValue("@LID", readerLedger["LID"].ToString());
                        cmd.Parameters.AddWithValue("@StateID", readerLedger["StateID"].ToString());
                        // The local GSTIN column is filled from the server's Fax column.
                        cmd.Parameters.AddWithValue("@GSTIN", readerLedger["Fax"].ToString());
                        cmd.Parameters.AddWithValue("@GroupName", readerLedger["GroupName"].ToString().Replace("'", string.Empty));
                        cmd.Parameters.AddWithValue("@blnBank", readerLedger["blnBank"].ToString());
                        cmd.Parameters.AddWithValue("@currentbalance", readerLedger["currentbalance"].ToString());
                        cmd.ExecuteNonQuery();
                       
                        bll.connection.Close();

                    }
                    // Written only after the loop finishes, so an exception during the inserts
                    // leaves the earlier TotalLedger value in place.
                    prefs.Edit().PutString("TotalLedger", bll.mLedger.ToString()).Commit();
                }

            }
            catch (Exception ex)
            { String error = ex.Message; }
        }
        /// <summary>
        /// Replaces the local TABLECOMPANY rows with the server's company record, renaming server
        /// columns to local ones on the way.
        /// </summary>
        public void createCompanyTable(string cloud, string code)
        {
            try
            {
                bll.connection.Close();
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    // Server reader fetched before the local delete.
                    SqlDataReader readerCompany = obj.viewcompanymaster(bll.mCloudName, bll.mCompanyCode);

                    // check count
                    bll.connection.Open();
                    cmd.CommandText = "SELECT count(_Id) as count from TABLECOMPANY";
                    SqliteDataReader readercnt = cmd.ExecuteReader();
                    int i = Convert.ToInt32(readercnt["count"].ToString());
                    cmd.Dispose();
                    bll.connection.Close();

                    bll.connection.Open();
                    // Clears every company row before the reload.
                    cmd.CommandText = "delete from TABLECOMPANY";
                    SqliteDataReader readerDel = cmd.ExecuteReader();
                    cmd.Dispose();
                    bll.connection.Close();

                    while (readerCompany.Read())
                    {
                        bll.connection.Open();
                        cmd.CommandText = "insert into TABLECOMPANY(CompanyName,Address,City,State,PIN,Country,Phone,StateID,KGST)values(@CompanyName,@Address,@City,@State,@PIN,@Country,@Phone,@StateID,@KGST)";
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@CompanyName", readerCompany["CompanyName"].ToString());
                        cmd.Parameters.AddWithValue("@Address", readerCompany["Address"].ToString());
                        cmd.Parameters.AddWithValue("@City", readerCompany["City"].ToString());
                        // StateOrProvince goes to State, PostalCode to PIN and PhoneNumber to
                        // Phone.
                        cmd.Parameters.AddWithValue("@State", readerCompany["StateOrProvince"].ToString());
                        cmd.Parameters.AddWithValue("@PIN", readerCompany["PostalCode"].ToString());
                        cmd.Parameters.AddWithValue("@Country", readerCompany["Country"].ToString());
                        cmd.Parameters.AddWithValue("@Phone", readerCompany["PhoneNumber"].ToString());
                        // The local StateID column is taken from the server's FaxNumber column.
                        cmd.Parameters.AddWithValue("@StateID", readerCompany["FaxNumber"].ToString());
                        cmd.Parameters.AddWithValue("@KGST", readerCompany["kgst"].ToString());
                        cmd.ExecuteNonQuery();
                       
                        bll.connection.Close();

                    }
                }

            }
            catch (Exception ex)
            { String error = ex.Message; }
        }
        /// <summary>
        /// Replaces the local itemtable with the server's item rows and records three counts in
        /// preferences: all rows read, rows with stock above zero, and rows with zero or less.
        /// </summary>
        public void createItemTable(string cloud, string code)
        {
            try
            {
                // Two connections are used: bll.connection for the count and delete, and a
                // separate sqlite-net connection on bll.dbPath for the inserts.
                bll.connection.Close();
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    // Server item reader fetched before the local table is cleared.
                    SqlDataReader readerItem = obj.insertitem(bll.mCloudName, bll.mCompanyCode);

                    // check count
                    bll.connection.Open();
                    cmd.CommandText = "SELECT count(_Id) as count from itemtable";
                    SqliteDataReader readercnt = cmd.ExecuteReader();
                    int i = Convert.ToInt32(readercnt["count"].ToString());
                    cmd.Dispose();
                    bll.connection.Close();

                    bll.connection.Open();
                    // Clears every item before the reload.
                    cmd.CommandText = "delete from itemtable";
                    SqliteDataReader readerDel = cmd.ExecuteReader();
                    cmd.Dispose();
                    bll.connection.Close();


                    // Opened after bll.connection has been closed; db.Insert maps the itemtable
                    // object's properties onto the table's columns.
                    var db = new SQLiteConnection(bll.dbPath);
                    // The three static counters are reset so each reload counts from zero.
                    bll.mItem = 0;
                    bll.mStockItem = 0;
                    bll.mZeroStock = 0;
                    // prevItemid starts at "0", so the first row is inserted unless its own ItemID
                    // is "0".
                    string itemid = "0";
                    string prevItemid="0";


                    while (readerItem.Read())
                    {
                        // Counts every row read, including rows skipped below as repeats, so
                        // TotalItem can be larger than the number of rows stored.
                        bll.mItem = bll.mItem + 1;
                        decimal qty = 0;
                        // An empty QOH (a null server value prints as an empty string) counts as
                        // 0; a non-numeric value throws and ends the whole reload through the
                        // catch.
                        if (readerItem["QOH"].ToString() != "")
                        {
                            qty = Convert.ToDecimal(readerItem["QOH"].ToString());
                        }
                        // For QOH values "5", "" and "-2", stockItem ends at 1 and ZeroStockItem
                        // at 2, because negative quantities fall into the zero-stock count.
                        if (qty > 0)
                        {
                            bll.mStockItem = bll.mStockItem + 1;
                        }
                        else
                        {
                            bll.mZeroStock = bll.mZeroStock + 1;
                        }
                        // The as cast gives null when the column is null or not a byte array; the
                        // gap is filled with the four bytes of BitConverter.GetBytes(0), so
                        // Picture is never null.
                        byte[] BImage = readerItem["Picture"] as byte[];
                        if (BImage == null)
                        {
                            BImage = BitConverter.GetBytes(0);
                        }
                        itemid = readerItem["ItemID"].ToString();
                        itemtable tblItem = new itemtable();
                        // Only the first row of a run of consecutive rows with the same ItemID is
                        // stored: ItemIDs 7, 7, 9, 7 insert three rows (the first 7, the 9 and the
                        // last 7).
                        if (prevItemid != itemid)

                        {
                            prevItemid = readerItem["ItemID"].ToString();
                           
                            tblItem.ItemID = readerItem["ItemID"].ToString();
                            // Apostrophes are stripped from item code and name; the other fields
                            // are copied as text, apart from QOH, which takes the parsed quantity.
                            tblItem.ItemCode = readerItem["ItemCode"].ToString().Replace("'", string.Empty);
                            tblItem.ItemName = readerItem["ItemName"].ToString().Replace("'", string.Empty);
                            tblItem.cid = readerItem["CategoryID"].ToString();
                            tblItem.Srate = readerItem["Srate"].ToString();
                            tblItem.TaxClassID = readerItem["TaxClassID"].ToString();
                            tblItem.Tax = readerItem["Tax"].ToString();
                            tblItem.QOH = qty;
                            tblItem.CCID = readerItem["CCID"].ToString();
                            tblItem.Rateinclusive = readerItem["RateInclusive"].ToString();
                            tblItem.FloodCessPer = readerItem["FloodCessPer"].ToString();
                            tblItem.FloodCessInclusive = readerItem["FloodCessInclusive"].ToString();
                            tblItem.BatchCode = readerItem["batchcode"].ToString();
                            tblItem.BatchUnique = readerItem["BatchUnique"].ToString();
                            tblItem.MRP = readerItem["MRP"].ToString();
                            tblItem.Picture = BImage;
                            tblItem.hsncode = readerItem["hsncode"].ToString();
                            db.Insert(tblItem);
                        }

                    }
                    // The sqlite-net connection is closed before the counts are saved.
                    db.Close();
                    // Each count is committed as a string in its own edit; these run only when the
                    // loop finished without an exception.
                    prefs.Edit().PutString("stockItem", bll.mStockItem.ToString()).Commit();
                    prefs.Edit().PutString("ZeroStockItem", bll.mZeroStock.ToString()).Commit();
                    prefs.Edit().PutString("TotalItem", bll.mItem.ToString()).Commit();
                }
            }
            catch (Exception ex)
            { String error = ex.Message; }
        }
        /// <summary>
        /// Replaces the local vouchertable with the server's voucher types, whose OrderNo, OrderNo1
        /// and ReceiptNo columns maxorderno later moves forward after each sync.
        /// </summary>
        public void createVoucherTable(string cloud, string code)
        {
            try
            {
                bll.connection.Close();
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    // Server voucher reader fetched before the local delete.
                    SqlDataReader readervoucher = obj.viewvouchertype(bll.mCloudName, bll.mCompanyCode);

                    // check count
                    bll.connection.Open();
                    cmd.CommandText = "SELECT count(_Id) as count from vouchertable";
                    SqliteDataReader readercnt = cmd.ExecuteReader();
                    int i = Convert.ToInt32(readercnt["count"].ToString());
                    cmd.Dispose();
                    bll.connection.Close();

                    bll.connection.Open();
                    // Clears every voucher type before the reload.
                    cmd.CommandText = "delete from vouchertable";
                    SqliteDataReader readerDel = cmd.ExecuteReader();
                    cmd.Dispose();
                    bll.connection.Close();

                    while (readervoucher.Read())
                    {
                        bll.connection.Open();
                        cmd.CommandText = "insert into vouchertable(VoucherType,VchID,ParentID,Prefix,PrimaryCCIDS,OrderNo,OrderNo1,ReceiptNo)values(@VoucherType,@VchID,@ParentID,@Prefix,@PrimaryCCIDS,@OrderNo,@OrderNo1,@ReceiptNo)";
                        cmd.Parameters.Clear();
                        // VchType becomes VoucherType and VchTypeID becomes VchID, the key
                        // maxorderno matches on.
                        cmd.Parameters.AddWithValue("@VoucherType", readervoucher["VchType"].ToString());
                        cmd.Parameters.AddWithValue("@VchID", readervoucher["VchTypeID"].ToString());
                        cmd.Parameters.AddWithValue("@ParentID", readervoucher["ParentID"].ToString());
                        cmd.Parameters.AddWithValue("@Prefix", readervoucher["Prefix"].ToString());
                        cmd.Parameters.AddWithValue("@PrimaryCCIDS", readervoucher["PrimaryCCIDS"].ToString());
                        // The server's lower-case orderno and orderno1 seed the local OrderNo and
                        // OrderNo1 counters.
                        cmd.Parameters.AddWithValue("@OrderNo", readervoucher["orderno"].ToString());
                        cmd.Parameters.AddWithValue("@OrderNo1", readervoucher["orderno1"].ToString());
                        cmd.Parameters.AddWithValue("@ReceiptNo", readervoucher["ReceiptNo"].ToString());
                        cmd.ExecuteNonQuery();
                        
                        bll.connection.Close();

                    }
                }

            }
            catch (Exception ex)
            { String error = ex.Message; }
        }
        /// <summary>
        /// Replaces the local TABLEVWSTOCKQTY with the server's stock view, one local row per
        /// server row, so an item with several batches keeps one row per batch for getbatchcode to
        /// list.
        /// </summary>
        public void createVWStockQty(string cloud, string code)
        {
            try
            {
                bll.connection.Close();
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    // Server stock reader fetched before anything local changes.
                    SqlDataReader readerVwstock = obj.vwstockqty(bll.mCloudName, bll.mCompanyCode);

                    // check count
                    bll.connection.Open();
                    cmd.CommandText = "SELECT count(_Id) as count from TABLEVWSTOCKQTY";
                    SqliteDataReader readercnt = cmd.ExecuteReader();
                    int i = Convert.ToInt32(readercnt["count"].ToString());
                    cmd.Dispose();
                    bll.connection.Close();

                    bll.connection.Open();
                    // Clears the stock table before the reload.
                    cmd.CommandText = "delete from TABLEVWSTOCKQTY";
                    SqliteDataReader readerDel = cmd.ExecuteReader();
                    cmd.Dispose();
                    bll.connection.Close();

                    while (readerVwstock.Read())
                    {
                        string taxclassid;
                        // An empty tax class id is stored as "0" so the column always holds a
                        // value; every other column is copied as text unchanged.
                        if (readerVwstock["taxclassid"].ToString() == "")
                        {
                            taxclassid = "0";
                        }
                        else
                        {
                            taxclassid = readerVwstock["taxclassid"].ToString();
                        }
                        bll.connection.Open();
                        cmd.CommandText = "insert into TABLEVWSTOCKQTY(active,cessper,cgsttaxper,sgsttaxper,igsttaxper,cessper1,gstcesssale,itemmrp,blnexpiryitem,ccid,Itemid,activestatus,batchcode,expiry,srate,prate,mrp,qoh,itemname,itemcode,RateInclusive,gstper,cstper,blncessontax,crate,categoryid,taxclassid)values(@active,@cessper,@cgsttaxper,@sgsttaxper,@igsttaxper,@cessper1,@gstcesssale,@itemmrp,@blnexpiryitem,@ccid,@Itemid,@activestatus,@batchcode,@expiry,@srate,@prate,@mrp,@qoh,@itemname,@itemcode,@RateInclusive,@gstper,@cstper,@blncessontax,@crate,@categoryid,@taxclassid)";
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@active", readerVwstock["active"].ToString());
                        cmd.Parameters.AddWithValue("@cessper", readerVwstock["cessper"].ToString());
                        cmd.Parameters.AddWithValue("@cgsttaxper", readerVwstock["cgsttaxper"].ToString());
                        cmd.Parameters.AddWithValue("@sgsttaxper", readerVwstock["sgsttaxper"].ToString());
                        cmd.Parameters.AddWithValue("@igsttaxper", readerVwstock["igsttaxper"].ToString());
                        cmd.Parameters.AddWithValue("@cessper1", readerVwstock["cessper1"].ToString());
                        cmd.Parameters.AddWithValue("@gstcesssale", readerVwstock["gstcesssale"].ToString());
                        cmd.Parameters.AddWithValue("@itemmrp", readerVwstock["itemmrp"].ToString());
                        cmd.Parameters.AddWithValue("@blnexpiryitem", readerVwstock["blnexpiryitem"].ToString());
                        cmd.Parameters.AddWithValue("@ccid", readerVwstock["ccid"].ToString());
                        cmd.Parameters.AddWithValue("@Itemid", readerVwstock["itemid"].ToString());
                        cmd.Parameters.AddWithValue("@activestatus", readerVwstock["activestatus"].ToString());
                        cmd.Parameters.AddWithValue("@batchcode", readerVwstock["batchcode"].ToString());
                        cmd.Parameters.AddWithValue("@expiry", readerVwstock["expiry"].ToString());
                        cmd.Parameters.AddWithValue("@srate", readerVwstock["srate"].ToString());
                        cmd.Parameters.AddWithValue("@prate", readerVwstock["prate"].ToString());
                        cmd.Parameters.AddWithValue("@mrp", readerVwstock["mrp"].ToString());
                        cmd.Parameters.AddWithValue("@qoh", readerVwstock["qoh"].ToString());
                        cmd.Parameters.AddWithValue("@itemname", readerVwstock["itemname"].ToString());
                        cmd.Parameters.AddWithValue("@itemcode", readerVwstock["itemcode"].ToString());
                        cmd.Parameters.AddWithValue("@RateInclusive", readerVwstock["RateInclusive"].ToString());
                        cmd.Parameters.AddWithValue("@gstper", readerVwstock["gstper"].ToString());
                        cmd.Parameters.AddWithValue("@cstper", readerVwstock["cstper"].ToString());
                        cmd.Parameters.AddWithValue("@blncessontax", readerVwstock["blncessontax"].ToString());
                        cmd.Parameters.AddWithValue("@crate", readerVwstock["crate"].ToString());
                        cmd.Parameters.AddWithValue("@categoryid", readerVwstock["categoryid"].ToString());
                        cmd.Parameters.AddWithValue("@taxclassid", taxclassid);
                        cmd.ExecuteNonQuery();
                       
                        bll.connection.Close();

                    }
                }

            }
            catch (Exception ex)
            { String error = ex.Message; }
        }
        /// <summary>
        /// Replaces the local TABLEAPPSETTINGS key and value pairs, which getstatecode, getblnGST
        /// and getblnbatchcode later scan.
        /// </summary>
        public void createAppSettingTable(string cloud, string code)
        {
            try
            {
                bll.connection.Close();
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    // Server settings reader fetched before the local delete.
                    SqlDataReader readerAppSettings = obj.viewAppSettings(bll.mCloudName, bll.mCompanyCode);

                    // check count
                    bll.connection.Open();
                    cmd.CommandText = "SELECT count(_Id) as count from TABLEAPPSETTINGS";
                    SqliteDataReader readercnt = cmd.ExecuteReader();
                    int i = Convert.ToInt32(readercnt["count"].ToString());
                    cmd.Dispose();
                    bll.connection.Close();

                    bll.connection.Open();
                    // Clears all settings before the reload.
                    cmd.CommandText = "delete from TABLEAPPSETTINGS";
                    SqliteDataReader readerDel = cmd.ExecuteReader();
                    cmd.Dispose();
                    bll.connection.Close();

                    while (readerAppSettings.Read())
                    {
                        bll.connection.Open();
                        // Each server pair becomes one local row, so a key the server repeats is
                        // stored more than once.
                        cmd.CommandText = "insert into TABLEAPPSETTINGS(KeyName,ValueName)values(@KeyName,@ValueName)";
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@KeyName", readerAppSettings["KeyName"].ToString());
                        cmd.Parameters.AddWithValue("@ValueName", readerAppSettings["ValueName"].ToString());
                        cmd.ExecuteNonQuery();
                        
                        bll.connection.Close();

                    }
                }

            }
            catch (Exception ex)
            { String error = ex.Message; }
        }
        /// <summary>
        /// Creates the tblAndroidSettings table on the server database, with every column a
        /// nullable varchar. If the table already exists the statement throws and the catch ends
        /// the call with nothing changed.
        /// </summary>
        public void createSettings(string cloud, string code)
        {
            try
            {
                // The server comes from bll.mCloudName and the database from bll.mCompanyCode;
                // savesettings and the three sync methods build the same connection string.
                string cn = "Data Source=" + bll.mCloudName + ";Initial Catalog=" + bll.mCompanyCode + ";User ID=sa;Password=YOUR_DB_PASSWORD";
                SqlConnection objcon1 = new SqlConnection(cn);
                SqlCommand objcmd1 = objcon1.CreateCommand();
                objcon1.Open();
                objcmd1.CommandText = "CREATE TABLE [dbo].[tblAndroidSettings]([PrintCopies] [varchar](50) NULL,[PrintScheme] [varchar](50) NULL,\t[ZeroStock] [varchar](50) NULL,\t[barcodescaner] [varchar](50) NULL,\t[fingerscaner] [varchar](50) NULL,\t[locationScaner] [varchar](50) NULL,\t[PrintSchemeReturn] [varchar](50) NULL,\t[PrintSchemeOrder] [varchar](50) NULL,\t[PrintSchemeReceipt] [varchar](50) NULL,\t[CompanyName] [varchar](100) NULL,\t[Address] [varchar](500) NULL,\t[Phone] [varchar](50) NULL,\t[Footer] [varchar](50) NULL,\t[SalesMan] [varchar](50) NULL,[IMEI] [varchar](50) NULL,\t[ItemNameSearch] [varchar](50) NULL) ON [PRIMARY]";
                objcmd1.ExecuteNonQuery();
                objcon1.Close();
            }
            catch (Exception ex)
            { String error = ex.Message; }
        }
        /// <summary>
        /// Writes the device's settings from preferences into the server's tblAndroidSettings. It
        /// has no catch, so a connection or SQL error reaches the caller.
        /// </summary>
        public void savesettings()
        {
            string cn = "Data Source=" + bll.mCloudName + ";Initial Catalog=" + bll.mCompanyCode + ";User ID=sa;Password=YOUR_DB_PASSWORD";
            SqlConnection objcon1 = new SqlConnection(cn);
            SqlCommand objcmd1 = objcon1.CreateCommand();
            objcon1.Open();

            // Removing this device's earlier row first means a repeated save replaces it rather
            // than adding another row for the same IMEI.
            objcmd1.CommandText = "delete from  tblAndroidSettings where IMEI=@IMEI ";
            // A null IMEI is sent as an empty string, both here and in the insert, so the delete
            // and the insert target the same value.
            objcmd1.Parameters.AddWithValue("@IMEI", bll.mIMEI ?? "");
            objcmd1.ExecuteNonQuery();

            objcmd1.CommandText = "insert into tblAndroidSettings(PrintCopies,PrintScheme,ZeroStock,barcodescaner,fingerscaner,locationScaner,PrintSchemeReturn,PrintSchemeOrder,PrintSchemeReceipt,CompanyName,Address,Phone,Footer,SalesMan,ItemNameSearch,IMEI)values(@PrintCopies,@PrintScheme,@ZeroStock,@barcodescaner,@fingerscaner,@locationScaner,@PrintSchemeReturn,@PrintSchemeOrder,@PrintSchemeReceipt,@CompanyName,@Address,@Phone,@Footer,@SalesMan,@ItemNameSearch,@IMEI)";
            // Clearing drops the @IMEI parameter from the delete so the insert can add its own
            // full set.
            objcmd1.Parameters.Clear();
            // A key missing from preferences is saved as an empty string, never as null.
            objcmd1.Parameters.AddWithValue("@PrintCopies", prefs.GetString("PrintCopies", "") ?? "");
            objcmd1.Parameters.AddWithValue("@PrintScheme", prefs.GetString("PrintScheme", "") ?? "");
            objcmd1.Parameters.AddWithValue("@ZeroStock", prefs.GetString("ZeroStock", "") ?? "");
            objcmd1.Parameters.AddWithValue("@barcodescaner", prefs.GetString("barcodescaner", "") ?? "");
            objcmd1.Parameters.AddWithValue("@fingerscaner", prefs.GetString("fingerscaner", "") ?? "");
            objcmd1.Parameters.AddWithValue("@locationScaner", prefs.GetString("locationScaner", "") ?? "");
            objcmd1.Parameters.AddWithValue("@PrintSchemeReturn", prefs.GetString("PrintSchemeReturn", "") ?? "");
            objcmd1.Parameters.AddWithValue("@PrintSchemeOrder", prefs.GetString("PrintSchemeOrder", "") ?? "");
            objcmd1.Parameters.AddWithValue("@PrintSchemeReceipt", prefs.GetString("PrintSchemeReceipt", "") ?? "");
            objcmd1.Parameters.AddWithValue("@CompanyName", prefs.GetString("CompanyName", "") ?? "");
            objcmd1.Parameters.AddWithValue("@Address", prefs.GetString("Address", "") ?? "");
            objcmd1.Parameters.AddWithValue("@Phone", prefs.GetString("Phone", "") ?? "");
            objcmd1.Parameters.AddWithValue("@Footer", prefs.GetString("Footer", "") ?? "");
            objcmd1.Parameters.AddWithValue("@SalesMan", prefs.GetString("SalesMan", "") ?? "");
            objcmd1.Parameters.AddWithValue("@ItemNameSearch", prefs.GetString("ItemNameSearch", "") ?? "");
            objcmd1.Parameters.AddWithValue("@IMEI", bll.mIMEI ?? "");
            objcmd1.ExecuteNonQuery();
            objcon1.Close();

        }
        /// <summary>
        /// Sends every local sale that has item rows to the server, one transaction per invoice,
        /// then deletes the local copies that went through. Returns "sync done" plus the invoice
        /// numbers sent, or an error text.
        /// </summary>
        public string sync(string cloud, string code, string VchID, String user)
        {
            try
            {
                string OrderMsg = "";
                List<string> myList = new List<string>();

                // The local reader stays open on bll.connection for the whole loop; local
                // deletions wait until the loop and the server connection are done.
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    // The join keeps only invoices with at least one row in TABLESALESITEMTOSYNC,
                    // and ordering by InvID puts all item rows of one invoice next to each other,
                    // which the grouping below depends on.
                    cmd.CommandText = "select s._Id as sinvid,s.InvNo as InvNo,s.InvDate as InvDate,s.AutoNum as AutoNum,s.VchType as VchType,s.LedgerID as LedgerID,s.TaxAmt as TaxAmt,s.GrossAmt as GrossAmt,s.BillAmt as BillAmt,s.PartyGSTIN as PartyGSTIN,s.partyPhone,s.partyName,s.partyAddress,s.StateID,MOP,PrimaryCCIDS,TaxableAmt,CashDiscount,CGSTTotal,SGSTTotal,IGSTTotal,si.InvID as siinvid,si.InvNo as siinvno,ItemId,ItemName,Qty,Rate,TaxPer,TaxAmount,Amount,BatchCode,OriginalRate,ItemDiscountPer,ItemDiscountAmt,RateInclusive,FloodCessPer,FloodCessInclusive,KFCAmt,SRate,ITaxableAmount,INetAmount,TaxClassID,LID,CGSTTaxPer,CGSTTaxAmt,SGSTTaxPer,SGSTTaxAmt,IGSTTaxPer,IGSTTaxAmt,BatchUnique,mrp,hsncode from TABLESALES as s , TABLESALESITEMTOSYNC as si where s._Id=si.InvID order by si.InvID ";

                    SqliteDataReader reader = cmd.ExecuteReader();

                    // Holds the local id of the last invoice whose header reached the server; -1
                    // matches no real id, so the first row always starts a new invoice.
                    Int64 InvId = -1;
                    string cn = "Data Source=" + bll.mCloudName + ";Initial Catalog=" + bll.mCompanyCode + ";User ID=sa;Password=YOUR_DB_PASSWORD";
                    SqlConnection objcon1 = new SqlConnection(cn);
                    objcon1.Open();
                    SqlTransaction objTrans;

                    SqlCommand objCMD = objcon1.CreateCommand();

                    objTrans = objcon1.BeginTransaction();
                    objTrans.Commit();
                    // True while a server transaction for the current invoice is open and nothing
                    // in it has failed; item rows are written only while it is true.
                    Boolean trans = false;
                    // OrderNo and vid hold InvNo and VchType of the current invoice after its last
                    // good item insert; the pair is queued for local cleanup when the next invoice
                    // starts or the loop ends.
                    string OrderNo = "";
                    string vid = "";
                    // Server-side InvId given to the current invoice's header and all of its
                    // items.
                    double nextInvId = 0;

                    while (reader.Read())
                    {
                        // The first row's VchType fills bll.mVchID only when no voucher type was
                        // set before.
                        if (bll.mVchID == null)
                        {
                            bll.mVchID = reader["VchType"].ToString();
                        }
                        // A change of local invoice id marks the first item row of the next
                        // invoice.
                        if (reader["sinvid"].ToString() != InvId.ToString())
                        {
                            try
                            {
                                // The invoice just finished is queued as "InvNo@VchType" and its
                                // number appended to the result text.
                                if (OrderNo != "")
                                {
                                    myList.Add(OrderNo + "@" + vid);
                                    OrderMsg = OrderMsg + OrderNo;
                                }
                                // Commits the previous invoice's header and items together before
                                // a new transaction opens.
                                if (trans)
                                {
                                    objTrans.Commit();
                                }
                                // Binding the command to the new transaction makes the id lookup,
                                // header and item inserts of this invoice commit or roll back as
                                // one.
                                objTrans = objcon1.BeginTransaction();
                                objCMD.Transaction = objTrans;
                                trans = true;
                                // Next server id is the current maximum plus one, or 1 on an empty
                                // table: a maximum of 41 gives 42. The lookup runs inside the
                                // invoice's transaction.
                                objCMD.CommandText = "select isnull(max(invid)+1,1) as invd from tblANdroidsales";
                                objCMD.Parameters.Clear();
                                SqlDataReader readerON = objCMD.ExecuteReader();
                                while (readerON.Read())
                                {
                                    if (readerON["invd"].ToString() != "")
                                    {

                                        nextInvId = Convert.ToDouble(readerON["invd"].ToString());

                                    }
                                }
                                readerON.Close();
                                readerON.Dispose();

                                // nextInvId is 0 only when no id has been read yet; in that case 1
                                // is used.
                                if (nextInvId == 0)
                                {
                                    nextInvId = 1;
                                }
                                string InvDate = reader["InvDate"].ToString();

                                bll ObjBll = new bll();
                                string primaryccid = "";
                                // The cost centre comes from bll.mPrimaryCCIDS, or from
                                // bll.selectedccid when that is null.
                                primaryccid = bll.mPrimaryCCIDS;
                                if (primaryccid == null)
                                {
                                    primaryccid = bll.selectedccid;
                                }
                                objCMD.CommandText = " insert into tblAndroidSales(InvId,InvNo,AutoNum,InvDate,billtime,VchType,LedgerID,party,partyPhone,partyAddress,StateId,TaxAmt,BillAmt,PartyGSTIN,MOP,TaxType,GrossAmt,COMPUTERNAME,SalesMan,UserName,VchTypeID,SaleAmount,Amount,NetAmount,CashDiscount,CCID,CGSTTotal,SGSTTotal,IGSTTotal)VALUES (@InvId,@InvNo,@AutoNum,@InvDate,@billtime,@VchType,@LedgerID,@party,@partyPhone,@partyAddress,@StateId,@TaxAmt,@BillAmt,@PartyGSTIN,@MOP,@TaxType,@GrossAmt,@COMPUTERNAME,'SALES MAN',@UserName,@VchTypeID,@SaleAmount,@Amount,@NetAmount,@CashDiscount,@CCID,@CGSTTotal,@SGSTTotal,@IGSTTotal) ";
                                objCMD.Parameters.Clear();
                                objCMD.Parameters.AddWithValue("@InvId", nextInvId.ToString());
                                objCMD.Parameters.AddWithValue("@InvNo", reader["InvNo"].ToString());
                                objCMD.Parameters.AddWithValue("@AutoNum", reader["AutoNum"].ToString());
                                // InvDate is parsed in the current culture and split into a date
                                // part ("dd-MMM-yyyy") and a time part ("HH:mm:ss") for billtime;
                                // an unparsable date throws and rolls back the invoice.
                                objCMD.Parameters.AddWithValue("@InvDate", Convert.ToDateTime(InvDate).ToString("dd-MMM-yyyy"));
                                objCMD.Parameters.AddWithValue("@billtime", Convert.ToDateTime(InvDate).ToString("HH:mm:ss"));
                                objCMD.Parameters.AddWithValue("@VchType", reader["VchType"].ToString());
                                objCMD.Parameters.AddWithValue("@LedgerID", reader["LedgerID"].ToString());
                                objCMD.Parameters.AddWithValue("@party", reader["partyName"].ToString());
                                objCMD.Parameters.AddWithValue("@partyPhone", reader["partyPhone"].ToString());
                                objCMD.Parameters.AddWithValue("@partyAddress", reader["partyAddress"].ToString());
                                objCMD.Parameters.AddWithValue("@StateId", reader["StateID"].ToString());
                                objCMD.Parameters.AddWithValue("@TaxAmt", reader["TaxAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@BillAmt", reader["BillAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@PartyGSTIN", reader["PartyGSTIN"].ToString());
                                objCMD.Parameters.AddWithValue("@MOP", reader["MOP"].ToString());
                                // TaxType takes bll.mAppTaxMode, which getblnGST fills from the
                                // local settings.
                                objCMD.Parameters.AddWithValue("@TaxType", bll.mAppTaxMode ?? "");
                                // TaxableAmt feeds both GrossAmt and Amount, BillAmt feeds
                                // BillAmt, SaleAmount and NetAmount, and VchType feeds VchTypeID;
                                // SalesMan is the fixed text 'SALES MAN' in the SQL.
                                objCMD.Parameters.AddWithValue("@GrossAmt", reader["TaxableAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@COMPUTERNAME", bll.devicename ?? "");
                                objCMD.Parameters.AddWithValue("@UserName", user.ToString());
                                objCMD.Parameters.AddWithValue("@VchTypeID", reader["VchType"].ToString());
                                objCMD.Parameters.AddWithValue("@SaleAmount", reader["BillAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@Amount", reader["TaxableAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@NetAmount", reader["BillAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@CashDiscount", reader["CashDiscount"].ToString());
                                objCMD.Parameters.AddWithValue("@CCID", primaryccid);
                                objCMD.Parameters.AddWithValue("@CGSTTotal", reader["CGSTTotal"].ToString());
                                objCMD.Parameters.AddWithValue("@SGSTTotal", reader["SGSTTotal"].ToString());
                                objCMD.Parameters.AddWithValue("@IGSTTotal", reader["IGSTTotal"].ToString());
                                objCMD.ExecuteNonQuery();

                                // InvId moves only after the header insert succeeds; after a
                                // failure, the next row of the same invoice takes this branch
                                // again and retries the header with a freshly read id.
                                InvId = Convert.ToInt64(reader["sinvid"].ToString()); ;
                            }
                            catch (Exception ex)
                            {
                                // A failed header rolls back the transaction and sets trans false,
                                // so the item insert below is skipped for this row.
                                if (trans)
                                {
                                    objTrans.Rollback();
                                    trans = false;
                                }
                            }
                        }

                        // Every item row is written under the same server id as its header.
                        if (trans)
                        {
                            try
                            {
                                objCMD.CommandText = "insert into tblAndroidSalesItem(InvID, ItemId, Qty, Rate, TaxPer, TaxAmount, Amount, BatchCode, OriginalRate, IRateDiscPer, IRateDiscount, RateInclusive,  ITaxableAmount, INetAmount, TaxClassID, CGSTTaxPer,  CGSTTaxAmt, SGSTTaxPer, SGSTTaxAmt, IGSTTaxPer, IGSTTaxAmt,BatchUnique,iFloodCessAmt,iFloodCessPer,mrp) VALUES (@InvID,@ItemId,@Qty,@Rate,@TaxPer,@TaxAmount,@Amount,@BatchCode,@OriginalRate,@IRateDiscPer,@IRateDiscount,@RateInclusive,@ITaxableAmount,@INetAmount,@TaxClassID,@CGSTTaxPer,@CGSTTaxAmt,@SGSTTaxPer,@SGSTTaxAmt,@IGSTTaxPer,@IGSTTaxAmt,@BatchUnique,@iFloodCessAmt,@iFloodCessPer,@mrp) ";
                                objCMD.Parameters.Clear();
                                // nextInvId links each item to the header inserted for its
                                // invoice.
                                objCMD.Parameters.AddWithValue("@InvID", nextInvId.ToString());
                                objCMD.Parameters.AddWithValue("@ItemId", reader["ItemId"].ToString());
                                objCMD.Parameters.AddWithValue("@Qty", reader["Qty"].ToString());
                                objCMD.Parameters.AddWithValue("@Rate", reader["Rate"].ToString());
                                objCMD.Parameters.AddWithValue("@TaxPer", reader["TaxPer"].ToString());
                                objCMD.Parameters.AddWithValue("@TaxAmount", reader["TaxAmount"].ToString());
                                objCMD.Parameters.AddWithValue("@Amount", reader["Amount"].ToString());
                                objCMD.Parameters.AddWithValue("@BatchCode", reader["BatchCode"].ToString());
                                objCMD.Parameters.AddWithValue("@OriginalRate", reader["OriginalRate"].ToString());
                                // Local discount columns map to IRateDiscPer and IRateDiscount,
                                // and KFCAmt and FloodCessPer map to iFloodCessAmt and
                                // iFloodCessPer.
                                objCMD.Parameters.AddWithValue("@IRateDiscPer", reader["ItemDiscountPer"].ToString());
                                objCMD.Parameters.AddWithValue("@IRateDiscount", reader["ItemDiscountAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@RateInclusive", reader["RateInclusive"].ToString());
                                objCMD.Parameters.AddWithValue("@ITaxableAmount", reader["ITaxableAmount"].ToString());
                                objCMD.Parameters.AddWithValue("@INetAmount", reader["INetAmount"].ToString());
                                objCMD.Parameters.AddWithValue("@TaxClassID", reader["TaxClassID"].ToString());
                                objCMD.Parameters.AddWithValue("@CGSTTaxPer", reader["CGSTTaxPer"].ToString());
                                objCMD.Parameters.AddWithValue("@CGSTTaxAmt", reader["CGSTTaxAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@SGSTTaxPer", reader["SGSTTaxPer"].ToString());
                                objCMD.Parameters.AddWithValue("@SGSTTaxAmt", reader["SGSTTaxAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@IGSTTaxPer", reader["IGSTTaxPer"].ToString());
                                objCMD.Parameters.AddWithValue("@IGSTTaxAmt", reader["IGSTTaxAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@BatchUnique", reader["BatchUnique"].ToString());
                                objCMD.Parameters.AddWithValue("@iFloodCessAmt", reader["KFCAmt"].ToString());
                                objCMD.Parameters.AddWithValue("@iFloodCessPer", reader["FloodCessPer"].ToString());
                                objCMD.Parameters.AddWithValue("@mrp", reader["mrp"].ToString());
                                objCMD.ExecuteNonQuery();
                               
                                // Recorded after each good item so the invoice is queued for
                                // cleanup only while all its writes have succeeded.
                                OrderNo = reader["InvNo"].ToString();
                                vid = reader["VchType"].ToString();
                            }
                            catch (Exception ex)
                            {

                                // A failed item undoes the whole invoice, header included, and
                                // clears OrderNo so it is not queued; its local rows stay for a
                                // later sync, and its remaining items are skipped because trans is
                                // false and InvId already matches.
                                objTrans.Rollback();
                                trans = false;
                                OrderNo = ""; vid = "";
                            }
                        }
                        else
                        {
                            if (trans)
                            {
                                objTrans.Rollback();
                                trans = false;
                                OrderNo = ""; vid = "";
                            }
                        }

                    }
                    // Commits the last invoice, which no following invoice would have committed.
                    if (trans == true)
                    {
                        objTrans.Commit();
                        trans = false;
                    }

                    // Queues the last invoice, which the loop itself never reaches.
                    if (OrderNo != "")
                    {
                        myList.Add(OrderNo + "@" + vid);
                        OrderMsg = OrderMsg + OrderNo; ;
                    }

                    // Both connections are closed before the cleanup loop, which reopens
                    // bll.connection for each delete.
                    objcon1.Close();
                    bll.connection.Close();
                    for (int k = 0; k < myList.Count; k++)
                    {
                        // Each entry splits back into its parts, e.g. "105@3" gives InvNo "105"
                        // and vchId "3".
                        string[] parts = myList[k].Split(new Char[] { '@' });

                        string InvNo = parts[0];
                        string vchId = parts[1];
                        using (SqliteCommand cmd3 = bll.connection.CreateCommand())
                        {
                            // Deletes the synced invoice's header rows by invoice number.
                            cmd3.CommandText = "delete from TABLESALES where InvNo=@InvNo";
                            cmd3.Parameters.AddWithValue("@InvNo", InvNo);
                            bll.connection.Close();
                            bll.connection.Open();
                            SqliteDataReader readerDel = cmd3.ExecuteReader();
                            cmd3.Dispose();
                            bll.connection.Close();
                        }
                        using (SqliteCommand cmd2 = bll.connection.CreateCommand())
                        {
                            bll.connection.Open();
                            // Deletes its pending item rows by the same invoice number.
                            cmd2.CommandText = "delete from TABLESALESITEMTOSYNC where InvNo=@InvNo";
                            cmd2.Parameters.AddWithValue("@InvNo", InvNo);
                            SqliteDataReader readerDel1 = cmd2.ExecuteReader();
                            cmd2.Dispose();
                            bll.connection.Close();
                        }
                        // Records the synced number as the last one used for this voucher type in
                        // vouchertable.
                        maxorderno(InvNo, vchId);
                    }
                }

                bll.connection.Close();

                // Numbers are joined with no separator: invoices 105 and 106 give "sync
                // done105106".
                return "sync done" + OrderMsg;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                // The shared local connection is closed and disposed on any failure.
                bll.connection.Close();
                bll.connection.Dispose();
                // Two exact error messages are turned into user-facing text; any other message is
                // returned unchanged.
                if (msg == "SQLite error\r\nno such table: OrderTable")
                {
                    return "You are having an empty cart";
                }
                else
                    if (msg == "Could not find stored procedure 'sp_sync'.")
                    {
                        return "Please Update New InventoryBiz Exe And Update Database";
                    }
                    else
                    {
                        return msg.ToString();
                    }
            }
        }
        /// <summary>
        /// Copies every local OrderTable row into the server's tblOrderAndtest with status 0, then
        /// deletes the local rows by order number and moves the voucher counter forward.
        /// </summary>
        public string syncorder(string cloud, string code, string VchID, String user)
        {
            try
            {
                string OrderMsg = "";
                List<string> myList = new List<string>();

                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    // Every order row is read; the loop groups by _Id.
                    cmd.CommandText = "SELECT _Id,ItemID,Rate,qty,LID,UserName,Date,OrderNo,OrderNo1,CCID,VchID from OrderTable";

                    SqliteDataReader reader = cmd.ExecuteReader();

                    // Holds the _Id of the last row inserted on the server; -1 matches no row, so
                    // the first row starts a new transaction.
                    Int64 InvId = -1;
                    string cn = "Data Source=" + bll.mCloudName + ";Initial Catalog=" + bll.mCompanyCode + ";User ID=sa;Password=YOUR_DB_PASSWORD";
                    SqlConnection objcon1 = new SqlConnection(cn);
                    objcon1.Open();
                    SqlTransaction objTrans;

                    SqlCommand objCMD = objcon1.CreateCommand();

                    objTrans = objcon1.BeginTransaction();
                    objTrans.Commit();
                    Boolean trans = false;
                    string OrderNo = "";
                    string vid = "";
                    while (reader.Read())
                    {
                        // A new transaction starts whenever _Id differs from the last inserted
                        // row's id.
                        if (reader["_Id"].ToString() != InvId.ToString())
                        {
                            try
                            {
                                // The order recorded by the previous row is queued again here
                                // before its transaction is committed.
                                if (OrderNo != "")
                                {
                                    myList.Add(OrderNo + "@" + vid);
                                    OrderMsg = OrderMsg + OrderNo;
                                }
                                // Commits the previous row's insert before opening the next
                                // transaction.
                                if (trans)
                                {
                                    objTrans.Commit();
                                }
                                objTrans = objcon1.BeginTransaction();
                                objCMD.Transaction = objTrans;
                                trans = true;

                                string InvDate = reader["Date"].ToString();
                                // status is the literal 0 in the SQL; the local OrderNo1 goes to
                                // orderno and OrderNo goes to invno.
                                objCMD.CommandText = "insert into tblOrderAndtest(itemid,rate,qty,status,orderno,LID,date,username,CCID,VchID,invno)VALUES(@itemid,@rate,@qty,0,@orderno,@LID,@date,@username,@CCID,@VchID,@invno) ";
                                objCMD.Parameters.Clear();
                                objCMD.Parameters.AddWithValue("@itemid", reader["ItemID"].ToString());
                                objCMD.Parameters.AddWithValue("@rate", reader["Rate"].ToString());
                                objCMD.Parameters.AddWithValue("@qty", reader["qty"].ToString());
                                objCMD.Parameters.AddWithValue("@orderno", reader["OrderNo1"].ToString());
                                objCMD.Parameters.AddWithValue("@LID", reader["LID"].ToString());
                                // The date is written as "dd - MMM - yyyy", with spaces around the
                                // dashes, unlike the sales sync.
                                objCMD.Parameters.AddWithValue("@date", Convert.ToDateTime(reader["Date"].ToString()).ToString("dd - MMM - yyyy"));
                                objCMD.Parameters.AddWithValue("@username", reader["UserName"].ToString());
                                objCMD.Parameters.AddWithValue("@CCID", reader["CCID"].ToString());
                                objCMD.Parameters.AddWithValue("@VchID", reader["VchID"].ToString());
                                objCMD.Parameters.AddWithValue("@invno", reader["OrderNo"].ToString());
                                objCMD.ExecuteNonQuery();
                              
                                // The row is queued for local deletion as soon as its insert runs,
                                // before the commit.
                                InvId = Convert.ToInt64(reader["_Id"].ToString()); ;
                                OrderNo = reader["OrderNo1"].ToString();
                                vid = reader["VchID"].ToString();
                                myList.Add(OrderNo + "@" + vid);
                            }
                            catch (Exception ex)
                            {
                                // A failed insert rolls back and sets trans false; InvId stays
                                // unchanged for the next row.
                                if (trans)
                                {
                                    objTrans.Rollback();
                                    trans = false;
                                }
                            }
                        }

                        else
                        {
                            // A row repeating the previous _Id rolls back the open transaction,
                            // undoing that earlier insert, and clears OrderNo.
                            if (trans)
                            {
                                objTrans.Rollback();
                                trans = false;
                                OrderNo = ""; vid = "";
                            }
                        }

                    }
                    // Commits the final row's transaction.
                    if (trans == true)
                    {
                        objTrans.Commit();
                        trans = false;
                    }

                    objcon1.Close();
                    bll.connection.Close();

                    // Each queued "OrderNo1@VchID" entry removes the matching local rows and moves
                    // that voucher's counter forward.
                    for (int k = 0; k < myList.Count; k++)
                    {
                        using (SqliteCommand cmd1 = bll.connection.CreateCommand())
                        {
                            string[] parts = myList[k].Split(new Char[] { '@' });

                            string OrderNo1 = parts[0];
                            string vchId = parts[1];
                            bll.connection.Close();
                            // Local orders are deleted by orderno1, the same value sent to the
                            // server's orderno column.
                            cmd1.CommandText = "delete from OrderTable where orderno1=@orderno1";
                            cmd1.Parameters.AddWithValue("@orderno1", OrderNo1);
                            bll.connection.Open();
                            SqliteDataReader readerDel = cmd1.ExecuteReader();
                            cmd1.Dispose();
                            bll.connection.Close();
                            // maxorderno receives the order number and voucher id from the queued
                            // entry.
                            maxorderno(OrderNo1, vchId);
                        }
                    }
                }

                bll.connection.Close();

                return "sync done" + OrderMsg;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                bll.connection.Close();
                bll.connection.Dispose();
                if (msg == "SQLite error\r\nno such table: OrderTable")
                {
                    return "You are having an empty cart";
                }
                else
                    if (msg == "Could not find stored procedure 'sp_sync'.")
                    {
                        return "Please Update New InventoryBiz Exe And Update Database";
                    }
                    else
                    {
                        return msg.ToString();
                    }
            }
        }

        /// <summary>
        /// Copies each local TABLERECEIPT row into the server's tblAndroidNotes under a new server
        /// VchId, one transaction per receipt, deleting each local row and moving the voucher
        /// counter forward as it goes.
        /// </summary>
        public string syncReceipt(string cloud, string code, string VchID, String user)
        {
            try
            {
                string OrderMsg = "";
                List<string> myList = new List<string>();

                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    // All receipt columns are read; the loop groups by _VchID.
                    cmd.CommandText = "select * from TABLERECEIPT ";

                    SqliteDataReader reader = cmd.ExecuteReader();

                    // Holds the local _VchID of the last receipt sent; -1 matches none.
                    Int64 InvId = -1;
                    string cn = "Data Source=" + bll.mCloudName + ";Initial Catalog=" + bll.mCompanyCode + ";User ID=sa;Password=YOUR_DB_PASSWORD";
                    SqlConnection objcon1 = new SqlConnection(cn);
                    objcon1.Open();
                    SqlTransaction objTrans;

                    SqlCommand objCMD = objcon1.CreateCommand();

                    objTrans = objcon1.BeginTransaction();
                    objTrans.Commit();
                    Boolean trans = false;
                    string OrderNo = "";
                    string vid = "";
                    double nextVchId = 0;

                    while (reader.Read())
                    {
                        // Only a row whose _VchID differs from the last one sent is processed; a
                        // repeat of that id is skipped, since there is no else branch here.
                        if (reader["_VchID"].ToString() != InvId.ToString())
                        {
                            try
                            {
                                if (OrderNo != "")
                                {
                                    myList.Add(OrderNo + "@" + vid);
                                    OrderMsg = OrderMsg + OrderNo;
                                }
                                // Commits the previous receipt before the next transaction opens.
                                if (trans)
                                {
                                    objTrans.Commit();
                                }
                                objTrans = objcon1.BeginTransaction();
                                objCMD.Transaction = objTrans;
                                trans = true;
                                // Next server VchId is the current maximum plus one, or 1 on an
                                // empty table, read inside the receipt's transaction.
                                objCMD.CommandText = "select isnull(max(vchId)+1,1) as invd from tblAndroidNotes ";
                                objCMD.Parameters.Clear();
                                SqlDataReader readerON = objCMD.ExecuteReader();
                                while (readerON.Read())
                                {
                                    if (readerON["invd"].ToString() != "")
                                    {

                                        nextVchId = Convert.ToDouble(readerON["invd"].ToString());

                                    }
                                }
                                readerON.Close();
                                readerON.Dispose();

                                // Falls back to 1 only when no id has been read yet.
                                if (nextVchId == 0)
                                {
                                    nextVchId = 1;
                                }
                                string VchDate = reader["VchDate"].ToString();
                                string ChequeDate = reader["ChequeDate"].ToString();
                                // ChequeStatus is "Collected" when a cheque number is present and
                                // empty otherwise.
                                string ChqStatus="";
                                if(reader["ChequeNo"].ToString()!="")
                                {
                                    ChqStatus = "Collected";
                                }
                                objCMD.CommandText = " insert into tblAndroidNotes(VchId,VchNo,VchDate,CrLID,DrLID,amount,SalesManID,Narration,DrCr,VchType,VchTypeID,ChequeNo,ChequeDate,BankName,ccid,TransType,ChequeStatus)VALUES (@VchId,@VchNo,@VchDate,@CrLID,@DrLID,@amount,@SalesManID,@Narration,@DrCr,@VchType,@VchTypeID,@ChequeNo,@ChequeDate,@BankName,@ccid,@TransType,@ChequeStatus) ";
                                objCMD.Parameters.Clear();
                                objCMD.Parameters.AddWithValue("@VchId", nextVchId.ToString());
                                objCMD.Parameters.AddWithValue("@VchNo", reader["VchNo"].ToString());
                                // Both dates are parsed in the current culture and written with
                                // date and time as "dd-MMM-yyyy HH:mm:ss"; a value that fails to
                                // parse throws and rolls back this receipt.
                                objCMD.Parameters.AddWithValue("@VchDate", Convert.ToDateTime(VchDate).ToString("dd-MMM-yyyy HH:mm:ss"));
                                // The local DrLID goes into the server's CrLID, and the local
                                // CrLID into DrLID.
                                objCMD.Parameters.AddWithValue("@CrLID", reader["DrLID"].ToString());
                                objCMD.Parameters.AddWithValue("@DrLID", reader["CrLID"].ToString());
                                objCMD.Parameters.AddWithValue("@amount", reader["Amount"].ToString());
                                objCMD.Parameters.AddWithValue("@SalesManID", reader["SalesManID"].ToString());
                                objCMD.Parameters.AddWithValue("@Narration", reader["Narration"].ToString());
                                objCMD.Parameters.AddWithValue("@DrCr", reader["DrCr"].ToString());
                                objCMD.Parameters.AddWithValue("@VchType", reader["VchType"].ToString());
                                objCMD.Parameters.AddWithValue("@VchTypeID", reader["VchTypeID"].ToString());
                                objCMD.Parameters.AddWithValue("@ChequeNo", reader["ChequeNo"].ToString());
                                objCMD.Parameters.AddWithValue("@ChequeDate", Convert.ToDateTime(ChequeDate).ToString("dd-MMM-yyyy HH:mm:ss"));
                                objCMD.Parameters.AddWithValue("@BankName", reader["BankName"].ToString());
                                objCMD.Parameters.AddWithValue("@ccid", reader["ccid"].ToString());
                                objCMD.Parameters.AddWithValue("@TransType", reader["Transtype"].ToString());
                                objCMD.Parameters.AddWithValue("@ChequeStatus", ChqStatus.ToString());
                                objCMD.ExecuteNonQuery();
                                // InvId moves only after the server insert succeeds.
                                InvId = Convert.ToInt64(reader["_VchId"].ToString()); ;
                                // The local receipt is deleted on bll.connection, which the reader
                                // has kept open, while the server transaction is still
                                // uncommitted.
                                using (SqliteCommand cmd1 = bll.connection.CreateCommand())
                                {
                                    cmd1.CommandText = "delete from TABLERECEIPT where _VchID=@VchID";
                                    cmd1.Parameters.AddWithValue("@VchID", reader["_VchID"].ToString());
                                    SqliteDataReader readerDel = cmd1.ExecuteReader();
                                    cmd1.Dispose();

                                    // The counter update receives the server VchId just assigned
                                    // and the receipt's VchTypeID.
                                    maxorderno(nextVchId.ToString(), reader["VchTypeID"].ToString());
                                }
                            }

                            catch (Exception ex)
                            {
                                // A failure anywhere in this receipt rolls back its server insert
                                // and sets trans false.
                                if (trans)
                                {
                                    objTrans.Rollback();
                                    trans = false;
                                }
                            }
                        }
                    }
                    // Commits the last receipt's transaction.
                    if (trans == true)
                    {
                        objTrans.Commit();
                        trans = false;
                    }
                    if (OrderNo != "")
                    {
                        myList.Add(OrderNo + "@" + vid);
                        OrderMsg = OrderMsg + OrderNo; ;
                    }
                }

                bll.connection.Close();

                // OrderNo is never set in this method, so success always returns exactly "sync
                // done".
                return "sync done" + OrderMsg;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                bll.connection.Close();
                bll.connection.Dispose();
                if (msg == "SQLite error\r\nno such table: OrderTable")
                {
                    return "You are having an empty cart";
                }
                else
                    if (msg == "Could not find stored procedure 'sp_sync'.")
                    {
                        return "Please Update New InventoryBiz Exe And Update Database";
                    }
                    else
                    {
                        return msg.ToString();
                    }
            }
        }
        /// <summary>
        /// Stores a document number as the latest used for voucher VchID in vouchertable. Returns
        /// an empty string on success, or the exception message when parsing or the update fails.
        /// </summary>
        public string maxorderno(string no, string VchID)
        {
            try
            {
                string orderNo = no;
                // Only the text after the last '@' is kept: "12@34" gives "34", and text with no
                // '@' is used whole.
                string[] parts = orderNo.Split(new Char[] { '@' });
                string VchType = VchID;
                foreach (string s in parts)
                {
                    orderNo = s;
                }
                // The number is also kept in the static bll.mOrderNo for other code to read.
                bll.mOrderNo = orderNo;
                // Convert.ToInt64 throws on a non-numeric number, sending control to the catch
                // before any update runs.
                if (Convert.ToInt64(orderNo) < Convert.ToInt64(bll.mOrderNo))
                {
                    orderNo = (Convert.ToInt64(bll.mOrderNo) + 1).ToString();
                }

                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    // The column comes from bll.mParentID, set elsewhere, not from the VchID
                    // argument: "7" updates ReceiptNo, "14" updates OrderNo1, and any other value
                    // updates orderno.
                    if (bll.mParentID == "7")
                    {
                        cmd.CommandText = "update vouchertable set ReceiptNo=@No where VchID=@VchID";
                    }
                    else if (bll.mParentID == "14")
                    {
                        cmd.CommandText = "update vouchertable set OrderNo1=@No where VchID=@VchID";
                    }
                    else
                    {
                        cmd.CommandText = "update vouchertable set orderno=@No where VchID=@VchID";
                    }
                    // The number is stored as the text kept above.
                    cmd.Parameters.AddWithValue("@No", orderNo);
                    // A null VchID is sent as an empty string, so the update only touches rows
                    // whose VchID is empty.
                    cmd.Parameters.AddWithValue("@VchID", VchID ?? "");
                    // ExecuteReader runs the update here; no rows are read back.
                    SqliteDataReader reader = cmd.ExecuteReader();
                    cmd.Dispose();
                    bll.connection.Close();

                }
            }
            catch (Exception ex)
            {
                // The failure message is returned, not thrown.
                string msg = ex.Message;
                return msg.ToString();
            }
            return "";

        }
        /// <summary>
        /// Scans TABLEAPPSETTINGS for the INTIMPLEMENTINGSTATECODE key and returns its value as a
        /// number, or 0 when the key is missing.
        /// </summary>
        public int getstatecode()
        {
            int statecode = 0;
            try
            {
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    // Closing first makes the Open below start from a closed connection.
                    bll.connection.Close();
                    bll.connection.Open();
                    cmd.CommandText = "SELECT * from TABLEAPPSETTINGS";
                    SqliteDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {

                        string keyname = reader["KeyName"].ToString();
                        // The match is case-sensitive, and when the key appears more than once the
                        // last row wins.
                        if (reader["KeyName"].ToString() == "INTIMPLEMENTINGSTATECODE")
                        {
                            // Convert.ToInt16 accepts only -32768 to 32767; a larger or
                            // non-numeric value throws, and the method returns whatever was found
                            // before, 0 if nothing.
                            statecode = Convert.ToInt16(reader["ValueName"].ToString());
                        }


                    }
                    cmd.Dispose();
                    bll.connection.Close();
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return statecode;
        }
        /// <summary>
        /// Reads the APPTAXMODE setting, stores its upper-cased value in bll.mAppTaxMode for the
        /// sales sync, and returns 2 for GST, 3 for VAT, 4 for any other value and 0 when the key
        /// is absent.
        /// </summary>
        public int getblnGST()
        {
            int taxmode = 0;
            try
            {
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    // Only the APPTAXMODE rows are fetched, so the fallback to 4 below applies
                    // only to unrecognised values of that key.
                    cmd.CommandText = "SELECT * from TABLEAPPSETTINGS where Keyname='APPTAXMODE'";
                    SqliteDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {

                        string keyname = reader["KeyName"].ToString();
                        // Overwritten on every row, so with repeated keys the last row decides
                        // both the field and the result.
                        bll.mAppTaxMode = reader["ValueName"].ToString().ToUpper();
                        // The comparison ignores case: "gst" gives 2, "Vat" gives 3, and an empty
                        // value gives 4.
                        if (reader["KeyName"].ToString().ToUpper() == "APPTAXMODE" && reader["ValueName"].ToString().ToUpper() == "GST")
                        {
                            taxmode = 2;
                        }
                        else if (reader["KeyName"].ToString().ToUpper() == "APPTAXMODE" && reader["ValueName"].ToString().ToUpper() == "VAT")
                        {
                            taxmode = 3;
                        }
                        else
                        {
                            taxmode = 4;
                        }


                    }
                    cmd.Dispose();
                    bll.connection.Close();
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return taxmode;
        }
        /// <summary>
        /// Scans all settings and sets the static batch flag, tax-enabled flag, decimal places and
        /// amount format. Returns the tax mode coded as in getblnGST, but matched with case and 0
        /// when no APPTAXMODE row exists.
        /// </summary>
        public int getblnbatchcode()
        {
            int taxmode = 0;
            try
            {
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    cmd.CommandText = "SELECT * from TABLEAPPSETTINGS ";
                    SqliteDataReader reader = cmd.ExecuteReader();
                    // The batch flag is reset before the scan, so it ends at 1 only when a
                    // BLNBATCHCODE row with value "1" is present.
                    bll.mblnbatchcode = 0;
                    while (reader.Read())
                    {

                        string keyname = reader["KeyName"].ToString();
                        if (reader["KeyName"].ToString() == "BLNBATCHCODE" && reader["ValueName"].ToString() == "1")
                        {
                            bll.mblnbatchcode = 1;
                        }
                        // mTaxEnabled is only ever set to 1 here; if the setting is absent or not
                        // "1", it keeps its earlier value.
                        if (reader["KeyName"].ToString() == "BLNTaxEnabled" && reader["ValueName"].ToString() == "1")
                        {
                            bll.mTaxEnabled = 1;
                        }
                        if (reader["KeyName"].ToString()== "BIZAMT")
                        {
                            // A non-numeric BIZAMT throws and ends the scan through the catch,
                            // leaving later rows unread.
                            bll.decimalpoint=Convert.ToInt16(reader["ValueName"].ToString());
                            // Decimal places 1 to 5 pick a format with that many digits, e.g. 3
                            // gives "0.000", so 12.5 formats as "12.500"; any other number falls
                            // back to "0.00".
                            if(bll.decimalpoint==1)
                            {
                               bll.mBIZAMT ="0.0";
                            }
                            else if (bll.decimalpoint==2)
                            {
                                bll.mBIZAMT = "0.00";
                            }
                            else if (bll.decimalpoint==3)
                            {
                                bll.mBIZAMT = "0.000";
                            }
                            else if (bll.decimalpoint==4)
                            {
                                bll.mBIZAMT = "0.0000";
                            }
                            else if (bll.decimalpoint==5)
                            {
                                bll.mBIZAMT = "0.00000";
                            }
                            else
                            {
                                bll.mBIZAMT = "0.00";
                            }

                        }
                        // These comparisons keep case, so "gst" is not GST here and falls to 4.
                        if (reader["KeyName"].ToString() == "APPTAXMODE" && reader["ValueName"].ToString() == "GST")
                        {
                            taxmode = 2;
                        }
                        else if (reader["KeyName"].ToString() == "APPTAXMODE" && reader["ValueName"].ToString() == "VAT")
                        {
                            taxmode = 3;
                        }
                        else if (reader["KeyName"].ToString() == "APPTAXMODE")
                        {
                            taxmode = 4;
                        }


                    }
                    cmd.Dispose();
                    bll.connection.Close();
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return taxmode;
        }

        /// <summary>
        /// Lists the stock rows for one item as spinner entries named by batch code with the local
        /// _id as Id. The returned list is obj.sdata itself, so the next call on this instance
        /// clears and refills the same list.
        /// </summary>
        public List<spinnerdata> getbatchcode(int itemid)
        {
            try
            {
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    // The integer is appended to the SQL, e.g. 12 gives "where itemid=12".
                    cmd.CommandText = "SELECT _id,batchcode from TABLEVWSTOCKQTY where itemid=" + itemid;
                    SqliteDataReader reader = cmd.ExecuteReader();
                    // Earlier entries are removed so the list holds only this item's batches.
                    obj.sdata.Clear();

                    while (reader.Read())
                    {
                        // _id is parsed as Int64 for the entry's Id.
                        obj.sdata.Add(new spinnerdata { Name = reader["batchcode"].ToString(), Id = Convert.ToInt64(reader["_id"].ToString()) });
                    }
                    cmd.Dispose();
                    bll.connection.Close();
                }

            }
            catch (Exception ex)
            {
                // On failure the list keeps whatever entries were added before the exception.
                string a = ex.Message;
            }
            return obj.sdata;

        }
        /// <summary>
        /// Encrypts a string with Triple DES and returns it as Base64; key and IV are derived
        /// afresh on every call, so the same input always gives the same output.
        /// </summary>
        public string Encrypt(string pwd)
        {
            InitializeKey("");
            // Encoding.Unicode is UTF-16 little-endian, two bytes per character, so "abc" becomes
            // 6 bytes.
            byte[] plaintextBytes = System.Text.Encoding.Unicode.GetBytes(pwd);
            MemoryStream ms = new MemoryStream();
            // The provider's default CBC mode and PKCS7 padding apply, since neither is changed
            // here.
            CryptoStream cs = new CryptoStream(ms, TripleDes.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(plaintextBytes, 0, plaintextBytes.Length);
            // FlushFinalBlock writes the padded last block: 6 input bytes pad to one 8-byte block,
            // which Base64 encodes as 12 characters.
            cs.FlushFinalBlock();
            return Convert.ToBase64String(ms.ToArray());
        }
        /// <summary>
        /// Sets the provider's Key and IV from SHA-1 hashes cut or padded to the sizes Triple DES
        /// expects.
        /// </summary>
        public void InitializeKey(string key)
        {
            // Initialize the crypto provider.
            int len = TripleDes.KeySize / 8;
            // With the default 192-bit key size len is 24 bytes.
            TripleDes.Key = TruncateHash(key, len);
            // The IV is sized to the 64-bit block, 8 bytes, and comes from a fixed input, so it is
            // the same on every call.
            TripleDes.IV = TruncateHash("", TripleDes.BlockSize / 8);
        }
        /// <summary>
        /// Returns a byte array of exactly length bytes made from the SHA-1 hash of the key's
        /// UTF-16 bytes.
        /// </summary>
        private byte[] TruncateHash(string key, int length)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();

            // Hash the key.
            byte[] keyBytes =
                System.Text.Encoding.Unicode.GetBytes(key);
            // SHA-1 always yields 20 bytes.
            byte[] hash = sha1.ComputeHash(keyBytes);

            // Truncate or pad the hash.
            byte[] truncateHash = hash;
            // The new array has exactly length bytes, all zero to start.
            hash = new byte[length - 1 + 1];
            if (truncateHash != null)
            {
                // Copies as many hash bytes as fit: for 24 bytes the first 20 are hash and the
                // last 4 stay zero; for 8 bytes only the first 8 hash bytes are kept.
                Array.Copy(truncateHash, hash,
                System.Math.Min(length - 1 + 1, truncateHash.Length));
            }
            return hash;
        }
    }
}
