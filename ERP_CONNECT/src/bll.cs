/*
 * Builds the SQL query text and stored-procedure parameter lists for a mobile ERP client, and
 * hands them to the inherited read, read1, read3, dataread, insert and insert1 helpers, returning
 * their readers or row counts to the screens that call it. Lookup and report methods return a
 * SqlDataReader that the caller iterates and closes. The sync methods pass matching name and value
 * arrays to stored procedures. Several queries read the public static session fields directly
 * instead of taking parameters, so the caller must set those fields first. Text values go through
 * sqlsafe before being placed inside quoted literals, while numeric IDs, comma-separated ID lists
 * and table names are inserted as given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Graphics;
using ERP_CONNECT;
using Mono.Data.Sqlite;
using PALMBINDING;
using static Android.Graphics.ColorSpace;

namespace ERP_CONNECT
{
    /// <summary>
    /// Static fields are shared by every instance and screen for the whole process, while the
    /// spinnerdata and string lists further down are per instance, so each new bll starts with
    /// empty lists.
    /// </summary>
    class bll:dll
    {
        /// <summary>
        /// Session values set by callers after login and company selection. Later queries read some
        /// of them directly: mViewMode chooses the branch in viewonlinesale, and mSalesVchTypeIDs,
        /// mSalesReturnVchtypeIDs, mOrderVchTypeIDs and mAccountsVchtypeIDs are inserted unquoted
        /// as voucher type IDs.
        /// </summary>
        public static string mVchID;
        public static string mVchType;
        public static string mClientID;
        public static string mCloudName;
        public static string mCompnayMobile;
        public static string mExist;
        public static string mChangeClient;
        public static bool mRegistered;
        public static  string mCompanyCode;
        public static string mApplicationID;
        public static string mMobile;
        public static double mCurrentbalance;
        public static string mCashDiscount;
        public static string mCompanyName;
        public static string mOrderNo;
        public static string mUserName;
        /// <summary>
        /// These four ID fields are inserted into queries as bare numbers after vchtypeid=, so each
        /// must hold a single numeric ID when viewonlinesale or viewclosingreport runs.
        /// </summary>
        public static string mSalesVchTypeIDs;
        public static string mOrderVchTypeIDs;
        public static string mSalesReturnVchtypeIDs;
        public static string mAccountsVchtypeIDs;
        public static string mPrivilage;
        public static string mParentID;
        public static string mViewMode;
        public static string mPrint;
        /// <summary>
        /// When null, insertitem returns items from every cost centre; when set, insertitem keeps
        /// only rows whose ccid equals this text.
        /// </summary>
        public static string selectedccid;
        public static string mPrimaryCCIDS;
        public static string mclick;
        public static string msyncsale;
        public static string mMOP;
        public static string mpartyaddress;
        public static string mpartyphone;
        public static string mGSTIN;
        /// <summary>
        /// readsettings filters tblAndroidSettings by this value, so it must be set before that
        /// call.
        /// </summary>
        public static string mIMEI;
        public static int mstate;
        public static int mnoofitems;
        public static int mLID;
        public static int mUID;
        public static string mBIZAMT;
        public static string mAppTaxMode;
        public static int mNo;
        public static int mItem;
        public static int mStockItem;
        public static int mZeroStock;
        public static int mLedger;
        public static int ImgPopupOpen;
        public static int decimalpoint;
        public static int mcompposition;
        public static int mindexspinner;
        public static int mblnbatchcode;
        public static string mindextext;
        public static string mLname;
        public static string edit;
        public static bool offlineedit;
        public static string addEdit;
        public static string viewcart;
        public static string mtaxmode;
        public static string mDrlid;
        public static int mTaxClassID;
        public static string mPrefix;
        public static int mStateID;
        public static string devicename;
        public static string mInvId;
        public static int mCustomerStateID;
        

        /// <summary>
        /// The local SQLite file sits under the MyDocuments special folder, which on Android is the
        /// app's private files directory.
        /// </summary>
        public static string dbPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "cloud.db3");
        /// <summary>
        /// Created once when the type is initialised and shared by all callers; nothing here opens
        /// or closes it.
        /// </summary>
        static public SqliteConnection connection = new SqliteConnection("Data Source=" + dbPath);
        public static int mspinnerposition = -1;
        public static int msetspinnerposition = -2;
        public static bool searchbtn = false;
        public static bool searchbtncus = false;
        public static bool searchbtncusreceipt = false;
        public static int msave = 0;
        public static int mview = 0;
        public static int mchangeclient = 0;
        public static int mSwitchChecked = 0;
        public static int mTaxEnabled = 0;

        /// <summary>
        /// Static lists keep their contents across screens and bll instances until a caller clears
        /// them.
        /// </summary>
        public static List<spinnerdata> smmrp = new List<spinnerdata>();
        public static List<spinnerdata> sbatchcode = new List<spinnerdata>();
        public List<spinnerdata> sdata = new List<spinnerdata>();
        public List<spinnerdata> sdataCustomer = new List<spinnerdata>();
        public List<string> sdataCustomersearch = new List<string>();
        public List<spinnerdata> sdataBank = new List<spinnerdata>();
        public List<spinnerdata> sdataVoucherType = new List<spinnerdata>();
        /// <summary>
        /// A static cart that any screen can add to or read from; it lives until cleared or the
        /// process ends.
        /// </summary>
        public static List<CartViewModel> CartViewModels = new List<CartViewModel>();
        public static Bitmap bitmap = null;
       

        /// <summary>
        /// Doubles each single quote so the value stays inside one '...' SQL literal, for example
        /// O'Brien becomes O''Brien. Null stays null, and C# concatenation turns null into no text.
        /// Only quotes are changed, so % and _ still act as wildcards when the value is used in
        /// LIKE.
        /// </summary>
        static string sqlsafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the distinct companies of one client whose applicationid is one of the two
        /// listed values, ordered by company name, through the cloud-only read helper.
        /// </summary>
        public SqlDataReader viewcompany(string id,string cloud)
        {
            SqlDataReader dr = read("SELECT distinct companyid,C.COMPANYCODE,C.COMPANYNAME,c.applicationid FROM TBLCOMPANY C WHERE  C.CLIENTId='" + sqlsafe(id) + "' and applicationid in(33,101) order by companyname", cloud);
            return dr;
        }
     
        /// <summary>
        /// Joins the client registration table to companies on CLIENTID, so a company is listed
        /// only if its client has a registration row. This is the only lookup that returns a filled
        /// DataTable, from read1, instead of a live reader.
        /// </summary>
        public DataTable viewcompany1(string id, string cloud)
        {
            DataTable dr = read1("SELECT distinct companyid,C.COMPANYCODE,C.COMPANYNAME FROM TBLCLIENTREGN R,TBLCOMPANY C WHERE C.CLIENTID=R.CLIENTID AND R.CLIENTId='" + sqlsafe(id) + "'", cloud);
            return dr;
        }
        /// <summary>
        /// A login succeeds when the reader yields at least one row. Both user name and password
        /// must match a stored row exactly, after quotes are escaped.
        /// </summary>
        public SqlDataReader readlogin(string cloud, string database, string uname, string pwd)
        {
            SqlDataReader dr = read3("select * from tblUserMaster where UserName='" + sqlsafe(uname) + "' and pwd='" + sqlsafe(pwd) + "'", cloud, database);
            return dr;
        }

        /// <summary>
        /// Totals service, sale and bill amounts per voucher type from the Sales source. BETWEEN
        /// makes both dates inclusive.
        /// </summary>
        public SqlDataReader viewsale(string cloud, string database, string fdate, string todate)
        {
           SqlDataReader dr = read3("SELECT  MASTERTABLE.VCHTYPE AS VCHTYPE,SUM(MASTERTABLE.SERVICEAMOUNT) AS SERVICEAMOUNT,SUM(MASTERTABLE.SALEAMOUNT) AS SALEAMOUNT,SUM(MASTERTABLE.BILLAMT) AS BILLAMT from Sales as MasterTable    Where  MasterTable.VchDate between '" + sqlsafe(fdate) + "' and '" + sqlsafe(todate) + "'  GROUP BY MASTERTABLE.VCHTYPE", cloud, database);
            return dr;
        }

        /// <summary>
        /// Looks up by company name, so duplicate names give several rows and an unknown name gives
        /// none.
        /// </summary>
        public SqlDataReader getcompanycode(string name, string cloud)
        {
            SqlDataReader dr = read("select companycode from tblcompany where companyname='" + sqlsafe(name) + "'", cloud);
            return dr;
        }
        /// <summary>
        /// COUNT always returns exactly one row, aliased id, holding 0 when the client has no
        /// companies.
        /// </summary>
        public SqlDataReader countcompany(string id,string cloud)
        {
            SqlDataReader dr = read("SELECT count(companyid) as id FROM TBLCOMPANY  WHERE CLIENTID='" + sqlsafe(id) + "'", cloud);
            return dr;
        }
      
            /// <summary>
            /// name and value are paired by position, so both arrays must keep the same length and
            /// order. Here the six values map one-to-one onto the procedure's parameters.
            /// </summary>
            public int insertimei(string CLIENTID, string IMEI, string DATE, string MOBILE, string EMAIL, string status)
            {
                string[] name = new string[] { "@clientid", "@imei", "@date", "@mobile", "@email", "@status" };
                string[] value = new string[] { CLIENTID, IMEI, DATE, MOBILE, EMAIL, status };
                return insert1("sp_inserterpconnect", name, value);
            }
        /// <summary>
        /// Uses dataread, which takes no cloud or database argument. Any returned row means this
        /// client and IMEI pair is already registered.
        /// </summary>
        public SqlDataReader getclientwithimei(string imei,string clientid)
        {
            SqlDataReader dr = dataread("select * from tblErpConnectRegn where CLIENTID='"+sqlsafe(clientid)+"' and IMEI='" + sqlsafe(imei) + "'");
            return dr;
        }
        /// <summary>
        /// For each voucher type in the listed parent groups, the correlated subqueries return the
        /// highest AutoNum in tblAndroidSales, the highest orderno in tblOrderAndtest and the
        /// highest ID in tblAndroidNotes, each 0 when the type has no rows. PrimaryCCIDS becomes 1
        /// when it is NULL or empty, because NULLIF turns '' into NULL before ISNULL replaces it.
        /// </summary>
        public SqlDataReader viewvouchertype(string cloud,string code)
        {
            SqlDataReader dr = read3("select VchTypeID,VchType,ParentID,ISNULL(NULLIF(PrimaryCCIDS, ''), 1) as PrimaryCCIDS  ,Prefix,(select isnull(max(AutoNum),0) from tblAndroidSales s where s.VchType=v.VchTypeID  ) as orderno,(select isnull(max(orderno),0) from tblOrderAndtest a where a.VchID=v.VchTypeID  ) as orderno1,(select isnull(max(ID),0) from tblAndroidNotes s where s.VchTypeID=v.VchTypeID) as ReceiptNo  from tblVchType as v where ParentID in(1,14,3,7)", cloud,code);
            return dr;
        }
        public SqlDataReader viewcostcentre(string cloud, string code)
        {
            SqlDataReader dr = read3("select CCName from tblCostCentre", cloud, code);
            return dr;
        }
        /// <summary>
        /// Turns a cost-centre name into its CCID; an unmatched name yields no rows.
        /// </summary>
        public SqlDataReader viewcostcentrename(string cloud, string code, string costname)
        {
            SqlDataReader dr = read3("select CCID from tblCostCentre where CCName='"+sqlsafe(costname)+"'", cloud, code);
            return dr;
        }
        /// <summary>
        /// The two branches return different column sets. An empty name lists all active ledgers
        /// except the four listed LIDs, with group, bank flag, current balance (0 when NULL) and
        /// fax. Any other name returns only CUSTOMER-group ledgers whose LName contains it, without
        /// an ActiveStatus filter. A null name also takes the search branch and becomes LIKE '%%',
        /// which matches every customer.
        /// </summary>
        public SqlDataReader viewcustomer(string cloud, string code, string name)
        {
            SqlDataReader dr;
            if (name == "")
            {

                dr = read3("select LID,LName,Address,Phone,StateID,Fax,GroupName,blnBank,isnull(currentbalance,0) as currentbalance,fax from tblLedger where   LID not in(45,46,47,48) and ActiveStatus=1 order by LName", cloud, code);
            }
            else
            {
                dr = read3("select LID,LName,Address,Phone,StateID,Fax from tblLedger where GroupName='CUSTOMER' and LName like '%" + sqlsafe(name) + "%'  order by LName" , cloud, code);
            }
            return dr;
        }
        /// <summary>
        /// lid is inserted unquoted into NOT IN(...), so it must be a non-empty comma-separated
        /// list of numbers such as 3,7,12. An empty list gives NOT IN(), which SQL Server rejects.
        /// </summary>
        public SqlDataReader viewcustomerupdate(string cloud, string code, string lid)
        {
            SqlDataReader dr = read3("select LID,LName,Address,Phone from tblLedger where GroupName='CUSTOMER' and Lid not in(" + lid + ")  order by LName", cloud, code);
            return dr;
        }
        public SqlDataReader viewcompanymaster(string cloud, string code)
        {
            SqlDataReader dr = read3("select * from tblCompanyMaster", cloud, code);
            return dr;
        }
        /// <summary>
        /// cid follows the same rule as the other update lookups: a non-empty comma-separated list
        /// of CategoryIDs, and only categories not in the list are returned.
        /// </summary>
        public SqlDataReader viewcategoryupdate(string cloud, string code,string cid)
        {
            SqlDataReader dr = read3("select CategoryID,Category from tblCategories where CategoryID not in(" + cid + ")  order by Category", cloud, code);
            return dr;
        }
        /// <summary>
        /// Returns the items whose IDs are not in itemid, which must be a non-empty comma-separated
        /// numeric list.
        /// </summary>
        public SqlDataReader viewitemupdate(string cloud, string code,string itemid)
        {
            SqlDataReader dr = read3("select ItemID,ItemName,ItemCode,CategoryID,Srate from tblItemMaster where ItemID not in("+ itemid + ") ", cloud, code);
            return dr;
        }
        /// <summary>
        /// UserName is text and uname is inserted unquoted, so the caller must pass quoted names,
        /// for example 'admin','sales'.
        /// </summary>
        public SqlDataReader viewuserupdate(string cloud, string code, string uname)
        {
            SqlDataReader dr = read3("select UserName,pwd,GroupID from tblUserMaster where UserName not in("+ uname + ")", cloud, code);
            return dr;
        }
        public SqlDataReader viewcategory(string cloud, string code)
        {
            SqlDataReader dr = read3("select CategoryID,Category from tblCategories", cloud, code);
            return dr;
        }
        /// <summary>
        /// Each ISNULL turns a missing voucher-type ID list into 0, so callers always receive a
        /// value. selectedccid is returned as stored, with no substitution.
        /// </summary>
        public SqlDataReader insertusermaster( string cloud, string code)
        {
            SqlDataReader dr = read3("select UserName,pwd,GroupID,UserID,isnull(SalesVchtypeIDs,0) as SalesVchtypeIDs,isnull(OrderVchtypeIDs,0) as OrderVchtypeIDs,isnull(SalesReturnVchtypeIDs,0) as SalesReturnVchtypeIDs,isnull(AccountsVchtypeIDs,0) as AccountsVchtypeIDs,selectedccid from tblUserMaster", cloud, code);
            return dr;
        }

        public SqlDataReader insertcompany(string cloud, string code)
        {
            SqlDataReader dr = read3("select CompanyName,CompanyCode from tblUserMaster", cloud, code);
            return dr;
        }

        /// <summary>
        /// Keeps only stock rows with a strictly positive qoh, so zero and negative stock lines are
        /// left out.
        /// </summary>
        public SqlDataReader vwstockqty(string cloud, string code)
        {
            SqlDataReader dr = read3("select taxclassid,categoryid,active,cessper,cgsttaxper,sgsttaxper,igsttaxper,cessper1,gstcesssale,itemmrp,blnexpiryitem,ccid,itemid,activestatus,batchcode,expiry,srate,prate,mrp,qoh,itemname,itemcode,FloodCessPer,FloodCessInclusive,RateInclusive,gstper,cstper,blncessontax,crate from vwStockQty where qoh>0", cloud, code);
            return dr;
        }
        /// <summary>
        /// The LEFT JOIN to tblImageData on ItemID=TemplateID keeps items that have no picture,
        /// returning Picture as NULL. An item with several image rows appears once per image.
        /// </summary>
        public SqlDataReader insertitem(string cloud, string code)
        {
           
            SqlDataReader dr;
            if (selectedccid == null)
            {
                dr = read3("select ItemID,ItemName,ItemCode,CategoryID,Srate,taxclassId as TaxClassID,IGSTTaxPer as Tax,QOH,CCID,Rateinclusive,batchcode,batchunique,mrp,Picture,FloodCessPer,FloodCessInclusive,hsncode from vwItemsForMobApp left join tblImageData on ItemID=TemplateID", cloud, code);
            }
            else
            {
                dr = read3("select ItemID,ItemName,ItemCode,CategoryID,Srate,taxclassId as TaxClassID,IGSTTaxPer as Tax,QOH,CCID,Rateinclusive,batchcode,batchunique,mrp,Picture,FloodCessPer,FloodCessInclusive,hsncode from vwItemsForMobApp left join tblImageData on ItemID=TemplateID where ccid='" + sqlsafe(selectedccid) + "'", cloud, code);
            }
            return dr;

        }
        /// <summary>
        /// lid is inserted as a bare number, so it must be numeric. No row comes back if that
        /// ledger is not in the CUSTOMER group.
        /// </summary>
        public SqlDataReader viewcustomerdetails(string cloud, string code,string lid)
        {
            SqlDataReader dr = read3("select LName,Address,Phone from tblLedger where GroupName='CUSTOMER' and LID="+lid+" order by LName", cloud, code);
            return dr;
        }
        /// <summary>
        /// search equal to "0" lists the whole category. Any other value adds a LIKE filter on
        /// name. id is inserted unquoted and must be a numeric CategoryID.
        /// </summary>
        public SqlDataReader viewitem(string cloud, string code,string id,string search,string name)
        {

            SqlDataReader dr;
            if (search == "0")
            {
                dr = read3("select ItemID,ItemCode,ItemName,Srate from tblItemMaster where CategoryID=" + id, cloud, code);
            }
            else
            {
                dr = read3("select ItemID,ItemCode,ItemName,Srate from tblItemMaster where CategoryID=" + id + " and ItemName like '%" + sqlsafe(name) + "%'", cloud, code);
            }
            return dr;
        }
        /// <summary>
        /// Returns the sale rate for one item; itemid is inserted unquoted and must be numeric.
        /// </summary>
        public SqlDataReader viewrate(string cloud, string code,  string itemid)
        {
            SqlDataReader dr = read3("select Srate from tblItemMaster where ItemId=" + itemid, cloud, code);
            return dr;
        }
        /// <summary>
        /// The value array follows the name array, not the method's parameter order. date is the
        /// seventh parameter name and username the eighth, so the two values swap places to match,
        /// while the method takes username before date.
        /// </summary>
        public int sync (string itemid, string rate, string qty, string status, string orderno, string LID,  string username, string date,string CCID, string VchID, string cloud, string database)
        { 
           string[] name = new string[] { "@itemid", "@rate", "@qty", "@status", "@orderno", "@LID", "@date", "@username", "@CCID", "@VchID" };
            string[] value = new string[] { itemid , rate , qty , status , orderno , LID, date, username, CCID, VchID };
            return insert("sp_sync", name, value,  cloud , database);
        }


        /// <summary>
        /// Sends the invoice header as 17 name and value pairs to sp_syncsales. The line items go
        /// separately through syncsalesitem.
        /// </summary>
        public int syncsales(string InvNo, string InvDate, string VchType, string LedgerID, string TaxAmt, string GrossAmt, string BillAmt, string StateID, string PartyGSTIN, string CGSTTotal, string SGSTTotal, string IGSTTotal, string TaxableAmt, string UserName, string CashDiscount, string MOP, string PrimaryCCIDS, string cloud, string database)
        {
            string[] name = new string[] {"@InvNo","@InvDate","@VchType","@LedgerID","@TaxAmt","@GrossAmt","@BillAmt","@StateID","@PartyGSTIN","@CGSTTotal","@SGSTTotal","@IGSTTotal","@TaxableAmt","@UserName","@CashDiscount","@MOP", "@PrimaryCCIDS" };
            string[] value = new string[] {InvNo,InvDate,VchType,LedgerID,TaxAmt,GrossAmt,BillAmt,StateID,PartyGSTIN,CGSTTotal,SGSTTotal,IGSTTotal,TaxableAmt,UserName,CashDiscount,MOP , PrimaryCCIDS };
            return insert("sp_syncsales", name, value, cloud, database);

        }

        /// <summary>
        /// Any row returned means this invoice number already exists for this voucher type in
        /// tblAndroidSales. No rows means it has not been synced.
        /// </summary>
        public SqlDataReader syncstatussalevieworderno(string cloud, string code,string vchID,string orderno)
        {
            SqlDataReader dr = read3("select InvNo as orderno from tblAndroidSales where VchType='"+sqlsafe(vchID)+"' and InvNo='"+sqlsafe(orderno)+"'", cloud, code);
            return dr;
        }
        /// <summary>
        /// Sends one invoice line as 24 positional pairs to sp_syncsalesitem. Adding a field means
        /// inserting it at the same index in both arrays.
        /// </summary>
        public int syncsalesitem(string InvId, string InvNo, string ItemId, string Qty, string Rate, string TaxPer, string TaxAmount, string Amount, string BatchCode, string OriginalRate, string ItemDiscountPer, string ItemDiscountAmt, string RateInclusive, string FloodCessPer, string FloodCessInclusive, string ITaxableAmount, string INetAmount, string TaxClassID, string CGSTTaxPer, string CGSTTaxAmt, string SGSTTaxPer, string SGSTTaxAmt, string IGSTTaxPer, string IGSTTaxAmt,  string cloud,  string code)
{
            string[] name = new string[] { "@InvId", "@InvNo" , "@ItemId" , "@Qty", "@Rate" , "@TaxPer", "@TaxAmount" ,"@Amount" , "@BatchCode" , "@OriginalRate", "@ItemDiscountPer" , "@ItemDiscountAmt" , "@RateInclusive" , "@FloodCessPer" , "@FloodCessInclusive" ,"@ITaxableAmount" , "@INetAmount", "@TaxClassID" , "@CGSTTaxPer" , "@CGSTTaxAmt" , "@SGSTTaxPer" , "@SGSTTaxAmt","@IGSTTaxPer", "@IGSTTaxAmt" };
            string[] value = new string[] { InvId, InvNo, ItemId, Qty, Rate, TaxPer, TaxAmount, Amount, BatchCode, OriginalRate, ItemDiscountPer, ItemDiscountAmt, RateInclusive, FloodCessPer, FloodCessInclusive, ITaxableAmount, INetAmount, TaxClassID, CGSTTaxPer, CGSTTaxAmt, SGSTTaxPer, SGSTTaxAmt, IGSTTaxPer, IGSTTaxAmt } ;
            return insert("sp_syncsalesitem", name, value, cloud, code);
        }

       

        /// <summary>
        /// Lists the order numbers in tblOrderAndtest whose status is the text '0'. One order with
        /// several lines appears once per line.
        /// </summary>
        public SqlDataReader syncstatusview(string cloud, string code)
        {
            SqlDataReader dr = read3("select orderno from tblOrderAndtest where status='0'", cloud, code);
            return dr;
        }


        /// <summary>
        /// Returns InvId under the alias orderno, one row per line item, so an invoice with three
        /// lines returns its InvId three times.
        /// </summary>
        public SqlDataReader syncsalestatus(string cloud, string code)
        {
            SqlDataReader dr = read3("select InvId as orderno from tblAndroidSalesItem", cloud, code);
            return dr;
        }

        /// <summary>
        /// MAX over no matching rows is NULL, and ISNULL turns that into 1, so this always returns
        /// a single row.
        /// </summary>
        public SqlDataReader syncstatusview1(string cloud, string code)
        {
            SqlDataReader dr = read3("select isnull(max(orderno),1) as orderno from tblOrderAndtest where status='0'", cloud, code);
            return dr;
        }
        /// <summary>
        /// Same single-row rule as above, taken over all of tblAndroidSales with no voucher-type
        /// filter.
        /// </summary>
        public SqlDataReader syncstatussaleview(string cloud, string code)
        {
            SqlDataReader dr = read3("select isnull(max(InvNo),1) as orderno from tblAndroidSales", cloud, code);
            return dr;
        }

        /// <summary>
        /// voucher is used as the source table or view name, and ccid "0" means no cost-centre
        /// filter. Otherwise ccid is a comma-separated CCID list that is joined through
        /// tblCostCentre by CCName. Bill totals are rounded and cast to two decimals per voucher
        /// type.
        /// </summary>
        public SqlDataReader itemsummary(string cloud, string database, string fdate, string todate, string voucher, string ccid)
        {
            SqlDataReader dr;
            fdate = sqlsafe(fdate);
            todate = sqlsafe(todate);
            if(ccid != "0")
            {
                dr = read3("SELECT  MASTERTABLE.VCHTYPE AS VCHTYPE,CAST(ROUND(SUM(MASTERTABLE.BILLAMT),2) AS NUMERIC(36,2)) AS BILLAMT from " + voucher + " as MasterTable inner join tblCostCentre c on MasterTable.CCName = c.CCName   Where  MasterTable.VchDate between '" + fdate + "' and '" + todate + "' and C.CCID in(" + ccid + ")  GROUP BY MASTERTABLE.VCHTYPE ", cloud, database);
            }
            else
            {
                dr = read3("SELECT  MASTERTABLE.VCHTYPE AS VCHTYPE,CAST(ROUND(SUM(MASTERTABLE.BILLAMT),2) AS NUMERIC(36,2)) AS BILLAMT from " + voucher + " as MasterTable  Where  MasterTable.VchDate between '" + fdate + "' and '" + todate + "'   GROUP BY MASTERTABLE.VCHTYPE ", cloud, database);
            }

         return dr;
        }

        /// <summary>
        /// The detail source name is built by appending Item to voucher, so "Sales" reads Sales
        /// joined to SalesItem on InvId. MRP and rate are averaged and net amount summed per
        /// category, item code and name.
        /// </summary>
        public SqlDataReader selectsalesitemsummury(string cloud, string database, string fdate, string todate, string voucher, string ccid)
        {
            SqlDataReader dr;
            fdate = sqlsafe(fdate);
            todate = sqlsafe(todate);
            if (ccid != "0")
            {
                dr = read3("SELECT DetailTable.Category AS CATEGORY, DetailTable.ItemCode AS ITEMCODE, DetailTable.ItemName AS ITEMNAME,CAST(ROUND(AVG(DetailTable.MRP),2) AS NUMERIC(36,2)) AS MRP,CAST(ROUND(AVG(DetailTable.Rate),2)AS NUMERIC(36,2)) AS RATE,CAST(ROUND(SUM(DetailTable.INetAmount),2)AS NUMERIC(36,2)) AS INETAMOUNT FROM " + voucher + " AS MasterTable INNER JOIN " + voucher + "Item AS DetailTable ON MasterTable.InvId = DetailTable.InvId inner join tblCostCentre c on MasterTable.CCName = c.CCName WHERE(MasterTable.VchDate BETWEEN  '" + fdate + "' AND  '" + todate + "') and C.CCID in(" + ccid + ") GROUP BY DetailTable.Category, DetailTable.ItemCode, DetailTable.ItemName", cloud, database);
            }
            else
            {
                dr = read3("SELECT DetailTable.Category AS CATEGORY, DetailTable.ItemCode AS ITEMCODE, DetailTable.ItemName AS ITEMNAME,CAST(ROUND(AVG(DetailTable.MRP),2) AS NUMERIC(36,2)) AS MRP,CAST(ROUND(AVG(DetailTable.Rate),2)AS NUMERIC(36,2)) AS RATE,CAST(ROUND(SUM(DetailTable.INetAmount),2)AS NUMERIC(36,2)) AS INETAMOUNT FROM " +voucher+" AS MasterTable INNER JOIN " + voucher + "Item AS DetailTable ON MasterTable.InvId = DetailTable.InvId WHERE(MasterTable.VchDate BETWEEN  '" + fdate + "' AND  '" + todate + "') GROUP BY DetailTable.Category, DetailTable.ItemCode, DetailTable.ItemName", cloud, database);
            }
             return dr;
        }
        /// <summary>
        /// QOH &lt;&gt; 0 keeps negative as well as positive stock. A ccid other than "0" limits
        /// the rows to those cost centres through the CCName join.
        /// </summary>
        public SqlDataReader selectstockitemsummury(string cloud, string database,string ccid)
        {
            SqlDataReader dr;
            if (ccid != "0")
            {
                dr = read3("SELECT Category AS CATEGORY, CCName AS CCNAME, ItemCode AS ITEMCODE, ItemName AS ITEMNAME, Unit AS UNIT, Prate AS PRATE, SRate AS SRATE,Mrp AS MRP, QOH FROM Stock AS MasterTable  inner join tblCostCentre c on MasterTable.CCName = c.CCName and C.CCID in(" + ccid + ") WHERE (QOH <> 0) ORDER BY CCNAME, CATEGORY, ITEMCODE", cloud, database);
            }
            else
            {
                dr = read3("SELECT Category AS CATEGORY, CCName AS CCNAME, ItemCode AS ITEMCODE, ItemName AS ITEMNAME, Unit AS UNIT, Prate AS PRATE, SRate AS SRATE,Mrp AS MRP, QOH FROM Stock AS MasterTable WHERE (QOH <> 0) ORDER BY CCNAME, CATEGORY, ITEMCODE", cloud, database);
            }
            return dr;
        }


        /// <summary>
        /// Each UNION ALL branch fills one group of columns and zeros the rest. The branches are
        /// sales (parent 1), sales returns (3), purchases (2), purchase returns (4), and voucher
        /// receipts (AmountD) and payments (AmountC) for the listed parents with DrLID 3. Each
        /// branch is grouped by date. The outer query keeps dates in range and sums every column
        /// into one row. BalanceAmt = cash sales + cash purchase returns + quick cash + receipts -
        /// (cash sales returns + cash purchases + payments), for example
        /// 1000+50+20+200-(30+400+100) = 740. MOP 'CASH' counts as cash and any other MOP as
        /// credit.
        /// </summary>
        public SqlDataReader transaction(string fdate, string todate, string cloud, string database, string ccid)
        {
            SqlDataReader dr;
            fdate = sqlsafe(fdate);
            todate = sqlsafe(todate);
            if (ccid != "0")
            {
                dr = read3("select   cast(round(sum (SALESCASH),2)as  NUMERIC(36,2)) as SALESCASH ,cast(round(SUM(SALESCREDIT),2)as  NUMERIC(36,2))  as SALESCREDIT, cast(round(sum(Salestotal),2)as  NUMERIC(36,2)) as Salestotal ,cast(round(Sum(QuickCash),2)as  NUMERIC(36,2)) as QuickCash1,cast(round(sum(SALESRETURNCASH),2)as  NUMERIC(36,2)) as SALESRETURNCASH  ,cast(round(SUM(SALESRETURNCREDIT),2)as  NUMERIC(36,2))  as SALESRETURNCREDIT,cast(round(sum(SALESRETURNtotal),2)as  NUMERIC(36,2)) as SALESRETURNtotal ,cast(round(sum(PURCHASECASH),2)as  NUMERIC(36,2))  as PURCHASECASH  ,cast(round(SUM(PURCHASECREDIT),2)as  NUMERIC(36,2))  as PURCHASECREDIT,cast(round(sum(PURCHASEtotal),2)as  NUMERIC(36,2)) as PURCHASEtotal ,cast(round(sum(PurchaseReturnCASH),2)as  NUMERIC(36,2))  as PurchaseReturnCASH  ,cast(round(SUM(PurchaseReturnCREDIT),2)as  NUMERIC(36,2))  as PurchaseReturnCREDIT,cast(round(sum(PurchaseReturntotal),2)as  NUMERIC(36,2)) as PurchaseReturntotal ,cast(round(sum(ReceiptAmt),2)as  NUMERIC(36,2)) as ReceiptAmt ,cast(round(Sum(PaymentAmt),2)as  NUMERIC(36,2)) as PaymentAmt ,cast(round(((sum (SALESCASH) + Sum(PurchaseReturnCASH)+sum(QuickCash)+sum(ReceiptAmt)) - (Sum(SALESRETURNCASH) + Sum(PURCHASECASH)+sum(PaymentAmt))),2)as  NUMERIC(36,2)) as BalanceAmt  from( select Invdate, sum(Case When  MOP ='CASH' then BillAmt else 0 end)  as SALESCASH  ,SUM(Case When  MOP <>'CASH' then BillAmt else 0 end)  as SALESCREDIT, sum(BillAmt) as Salestotal , Sum(QuickcashReceipt) as QuickCash ,sum(0)  as SALESRETURNCASH  ,SUM(0)  as SALESRETURNCREDIT, sum(0) as SALESRETURNtotal ,sum(0)  as PURCHASECASH  ,SUM(0)  as PURCHASECREDIT, sum(0) as PURCHASEtotal ,sum(0)  as PurchaseReturnCASH  ,SUM(0)  as PurchaseReturnCREDIT, sum(0) as PurchaseReturntotal, 0 as ReceiptAmt,0 as PaymentAmt from tblsales I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where   I.CANCELLED = 0 and  T.parentid in (1) and ccid in(" + ccid + ") group by invdate Union all select Invdate, sum(0)  as SALESCASH  ,SUM(0)  as SALESCREDIT, sum(0) as Salestotal , Sum(0) as QuickCash,sum(Case When  MOP ='CASH' then BillAmt else 0 end)  as SALESRETURNCASH  ,SUM(Case When  MOP <>'CASH' then BillAmt else 0 end)  as SALESRETURNCREDIT, sum(BillAmt) as SALESRETURNtotal ,sum(0)  as PURCHASECASH  ,SUM(0)  as PURCHASECREDIT, sum(0) as PURCHASEtotal ,sum(0)  as PurchaseReturnCASH  ,SUM(0)  as PurchaseReturnCREDIT, sum(0) as PurchaseReturntotal, 0 as ReceiptAmt,0 as PaymentAmt from tblsales I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where I.CANCELLED = 0 and  T.parentid in (3)  and ccid in("+ ccid + ") group by invdate Union all select Invdate, sum(0)  as SALESCASH  ,SUM(0)  as SALESCREDIT, sum(0) as Salestotal , Sum(0) as QuickCash ,sum(0)  as SALESRETURNCASH  ,SUM(0)  as SALESRETURNCREDIT, sum(0) as SALESRETURNtotal, sum(Case When  MOP ='CASH' then BillAmt else 0 end)  as PURCHASECASH  ,SUM(Case When  MOP <>'CASH' then BillAmt else 0 end)  as PURCHASECREDIT, sum(BillAmt) as PURCHASEtotal , sum(0)  as PurchaseReturnCASH  ,SUM(0)  as PurchaseReturnCREDIT, sum(0) as PurchaseReturntotal, 0 as ReceiptAmt,0 as PaymentAmt from tblPurchase I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where  I.CANCELLED = 0 and T.parentid in (2)  and ccid in("+ ccid + ") group by invdate Union all select Invdate, sum(0)  as SALESCASH  ,SUM(0)  as SALESCREDIT, sum(0) as Salestotal , Sum(0) as QuickCash ,sum(0)  as SALESRETURNCASH  ,SUM(0)  as SALESRETURNCREDIT, sum(0) as SALESRETURNtotal,sum(0)  as PURCHASECASH  ,SUM(0)  as PURCHASECREDIT, sum(0) as PURCHASEtotal, sum(Case When  MOP ='CASH' then BillAmt else 0 end)  as PurchaseReturnCASH  ,SUM(Case When  MOP <>'CASH' then BillAmt else 0 end)  as PurchaseReturnCREDIT, sum(BillAmt) as PurchaseReturntotal, 0 as ReceiptAmt,0 as PaymentAmt  from tblPurchase I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where  I.CANCELLED = 0 and  T.parentid in (4)  and ccid in(" + ccid + ") group by invdate union all select trdate as Invdate , sum(0)  as SALESCASH  ,SUM(0)  as SALESCREDIT, sum(0) as Salestotal , Sum(0) as QuickCash ,sum(0)  as SALESRETURNCASH  ,SUM(0)  as SALESRETURNCREDIT, sum(0) as SALESRETURNtotal,sum(0)  as PURCHASECASH  ,SUM(0)  as PURCHASECREDIT, sum(0) as PURCHASEtotal, sum(0)  as PurchaseReturnCASH  ,SUM(0)  as PurchaseReturnCREDIT, sum(0) as PurchaseReturntotal , Sum(AmountD) as ReceiptAmt ,0 as PaymentAmt  from tblVoucher I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where  I.Optional=0  and I.DrLID = 3  and  T.parentid in (7,8,9,10)  and ccid in(" + ccid + ") group by trdate union all select trdate as Invdate, sum(0)  as SALESCASH  ,SUM(0)  as SALESCREDIT, sum(0) as Salestotal , Sum(0) as QuickCash ,sum(0)  as SALESRETURNCASH  ,SUM(0)  as SALESRETURNCREDIT, sum(0) as SALESRETURNtotal,sum(0)  as PURCHASECASH  ,SUM(0)  as PURCHASECREDIT, sum(0) as PURCHASEtotal, sum(0)  as PurchaseReturnCASH  ,SUM(0)  as PurchaseReturnCREDIT, sum(0) as PurchaseReturntotal ,0 as ReceiptAmt ,Sum(AmountC) as PaymentAmt from tblVoucher I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where  I.Optional= 0 and I.dRLID = 3 and  T.parentid in (7,8,9,10)  and ccid in(" + ccid + ") group by trdate) M  where m.invdate  between '" + fdate + "' and '" + todate + "'", cloud, database);
            }
            else
            {
                dr = read3("select   cast(round(sum (SALESCASH),2)as  NUMERIC(36,2)) as SALESCASH ,cast(round(SUM(SALESCREDIT),2)as  NUMERIC(36,2))  as SALESCREDIT, cast(round(sum(Salestotal),2)as  NUMERIC(36,2)) as Salestotal ,cast(round(Sum(QuickCash),2)as  NUMERIC(36,2)) as QuickCash1,cast(round(sum(SALESRETURNCASH),2)as  NUMERIC(36,2)) as SALESRETURNCASH  ,cast(round(SUM(SALESRETURNCREDIT),2)as  NUMERIC(36,2))  as SALESRETURNCREDIT,cast(round(sum(SALESRETURNtotal),2)as  NUMERIC(36,2)) as SALESRETURNtotal ,cast(round(sum(PURCHASECASH),2)as  NUMERIC(36,2))  as PURCHASECASH  ,cast(round(SUM(PURCHASECREDIT),2)as  NUMERIC(36,2))  as PURCHASECREDIT,cast(round(sum(PURCHASEtotal),2)as  NUMERIC(36,2)) as PURCHASEtotal ,cast(round(sum(PurchaseReturnCASH),2)as  NUMERIC(36,2))  as PurchaseReturnCASH  ,cast(round(SUM(PurchaseReturnCREDIT),2)as  NUMERIC(36,2))  as PurchaseReturnCREDIT,cast(round(sum(PurchaseReturntotal),2)as  NUMERIC(36,2)) as PurchaseReturntotal ,cast(round(sum(ReceiptAmt),2)as  NUMERIC(36,2)) as ReceiptAmt ,cast(round(Sum(PaymentAmt),2)as  NUMERIC(36,2)) as PaymentAmt ,cast(round(((sum (SALESCASH) + Sum(PurchaseReturnCASH)+sum(QuickCash)+sum(ReceiptAmt)) - (Sum(SALESRETURNCASH) + Sum(PURCHASECASH)+sum(PaymentAmt))),2)as  NUMERIC(36,2)) as BalanceAmt  from( select Invdate, sum(Case When  MOP ='CASH' then BillAmt else 0 end)  as SALESCASH  ,SUM(Case When  MOP <>'CASH' then BillAmt else 0 end)  as SALESCREDIT, sum(BillAmt) as Salestotal , Sum(QuickcashReceipt) as QuickCash ,sum(0)  as SALESRETURNCASH  ,SUM(0)  as SALESRETURNCREDIT, sum(0) as SALESRETURNtotal ,sum(0)  as PURCHASECASH  ,SUM(0)  as PURCHASECREDIT, sum(0) as PURCHASEtotal ,sum(0)  as PurchaseReturnCASH  ,SUM(0)  as PurchaseReturnCREDIT, sum(0) as PurchaseReturntotal, 0 as ReceiptAmt,0 as PaymentAmt from tblsales I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where   I.CANCELLED = 0 and  T.parentid in (1)  group by invdate Union all select Invdate, sum(0)  as SALESCASH  ,SUM(0)  as SALESCREDIT, sum(0) as Salestotal , Sum(0) as QuickCash,sum(Case When  MOP ='CASH' then BillAmt else 0 end)  as SALESRETURNCASH  ,SUM(Case When  MOP <>'CASH' then BillAmt else 0 end)  as SALESRETURNCREDIT, sum(BillAmt) as SALESRETURNtotal ,sum(0)  as PURCHASECASH  ,SUM(0)  as PURCHASECREDIT, sum(0) as PURCHASEtotal ,sum(0)  as PurchaseReturnCASH  ,SUM(0)  as PurchaseReturnCREDIT, sum(0) as PurchaseReturntotal, 0 as ReceiptAmt,0 as PaymentAmt from tblsales I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where I.CANCELLED = 0 and  T.parentid in (3)   group by invdate Union all select Invdate, sum(0)  as SALESCASH  ,SUM(0)  as SALESCREDIT, sum(0) as Salestotal , Sum(0) as QuickCash ,sum(0)  as SALESRETURNCASH  ,SUM(0)  as SALESRETURNCREDIT, sum(0) as SALESRETURNtotal, sum(Case When  MOP ='CASH' then BillAmt else 0 end)  as PURCHASECASH  ,SUM(Case When  MOP <>'CASH' then BillAmt else 0 end)  as PURCHASECREDIT, sum(BillAmt) as PURCHASEtotal , sum(0)  as PurchaseReturnCASH  ,SUM(0)  as PurchaseReturnCREDIT, sum(0) as PurchaseReturntotal, 0 as ReceiptAmt,0 as PaymentAmt from tblPurchase I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where  I.CANCELLED = 0 and T.parentid in (2)   group by invdate Union all select Invdate, sum(0)  as SALESCASH  ,SUM(0)  as SALESCREDIT, sum(0) as Salestotal , Sum(0) as QuickCash ,sum(0)  as SALESRETURNCASH  ,SUM(0)  as SALESRETURNCREDIT, sum(0) as SALESRETURNtotal,sum(0)  as PURCHASECASH  ,SUM(0)  as PURCHASECREDIT, sum(0) as PURCHASEtotal, sum(Case When  MOP ='CASH' then BillAmt else 0 end)  as PurchaseReturnCASH  ,SUM(Case When  MOP <>'CASH' then BillAmt else 0 end)  as PurchaseReturnCREDIT, sum(BillAmt) as PurchaseReturntotal, 0 as ReceiptAmt,0 as PaymentAmt  from tblPurchase I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where  I.CANCELLED = 0 and  T.parentid in (4)   group by invdate union all select trdate as Invdate , sum(0)  as SALESCASH  ,SUM(0)  as SALESCREDIT, sum(0) as Salestotal , Sum(0) as QuickCash ,sum(0)  as SALESRETURNCASH  ,SUM(0)  as SALESRETURNCREDIT, sum(0) as SALESRETURNtotal,sum(0)  as PURCHASECASH  ,SUM(0)  as PURCHASECREDIT, sum(0) as PURCHASEtotal, sum(0)  as PurchaseReturnCASH  ,SUM(0)  as PurchaseReturnCREDIT, sum(0) as PurchaseReturntotal , Sum(AmountD) as ReceiptAmt ,0 as PaymentAmt  from tblVoucher I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where  I.Optional=0  and I.DrLID = 3  and  T.parentid in (7,8,9,10)   group by trdate union all select trdate as Invdate, sum(0)  as SALESCASH  ,SUM(0)  as SALESCREDIT, sum(0) as Salestotal , Sum(0) as QuickCash ,sum(0)  as SALESRETURNCASH  ,SUM(0)  as SALESRETURNCREDIT, sum(0) as SALESRETURNtotal,sum(0)  as PURCHASECASH  ,SUM(0)  as PURCHASECREDIT, sum(0) as PURCHASEtotal, sum(0)  as PurchaseReturnCASH  ,SUM(0)  as PurchaseReturnCREDIT, sum(0) as PurchaseReturntotal ,0 as ReceiptAmt ,Sum(AmountC) as PaymentAmt from tblVoucher I inner join tblVchType T on I.VchTypeID = T.vchtypeid    where  I.Optional= 0 and I.dRLID = 3 and  T.parentid in (7,8,9,10)   group by trdate) M  where m.invdate  between '" + fdate + "' and '" + todate + "'", cloud, database);
            }
            return dr;

        }

        /// <summary>
        /// LEFT cuts the voucher type label to 20 characters, but grouping uses the full name. Two
        /// types that share their first 20 characters therefore come back as separate rows with the
        /// same label.
        /// </summary>
        public SqlDataReader selectservicesummary(string cloud, string database, string fdate, string todate, string ccid)
        {
            fdate = sqlsafe(fdate);
            todate = sqlsafe(todate);

            SqlDataReader dr;
            if (ccid != "0")
            {
               dr = read3("SELECT  left(MASTERTABLE.VCHTYPE,20) AS VCHTYPE,CAST(ROUND(SUM(MASTERTABLE.SERVICEAMOUNT),2)AS NUMERIC(36,2)) AS SERVICEAMOUNT,CAST(ROUND(SUM(MASTERTABLE.SALEAMOUNT),2)AS NUMERIC(36,2)) AS SALEAMOUNT,CAST(ROUND(SUM(MASTERTABLE.BILLAMT),2) AS NUMERIC(36,2)) AS BILLAMT from Sales as MasterTable inner join tblCostCentre c on MasterTable.CCName = c.CCName   Where  MasterTable.VchDate between '" + fdate + "' and '" + todate + "' and C.CCID in(" + ccid + ")  GROUP BY MASTERTABLE.VCHTYPE", cloud, database);
            }
            else
            {
                dr = read3("SELECT  left(MASTERTABLE.VCHTYPE,20) AS VCHTYPE,CAST(ROUND(SUM(MASTERTABLE.SERVICEAMOUNT),2)AS NUMERIC(36,2)) AS SERVICEAMOUNT,CAST(ROUND(SUM(MASTERTABLE.SALEAMOUNT),2)AS NUMERIC(36,2)) AS SALEAMOUNT,CAST(ROUND(SUM(MASTERTABLE.BILLAMT),2) AS NUMERIC(36,2)) AS BILLAMT from Sales as MasterTable   Where  MasterTable.VchDate between '" + fdate + "' and '" + todate + "'   GROUP BY MASTERTABLE.VCHTYPE", cloud, database);
            }
            return dr;
        }

        /// <summary>
        /// Returns only the INTIMPLEMENTINGSTATECODE row of tblAppSettings, or nothing if that key
        /// is absent.
        /// </summary>
        public SqlDataReader InsertStatecode(string cloud, string code)
        {
            SqlDataReader dr = read3("SELECT KeyName, ValueName, ID FROM tblAppSettings WHERE(KeyName = 'INTIMPLEMENTINGSTATECODE')", cloud, code);
            return dr;
        }

        public SqlDataReader readsettings(string cloud, string code)
        {
            SqlDataReader dr = read3("SELECT * from tblAndroidSettings where IMEI='" + sqlsafe(mIMEI) + "'", cloud, code);
            return dr;
        }

        /// <summary>
        /// Computes each ledger's balance as the sum of AmountD minus AmountC for entries dated
        /// strictly before todate, in account group 10, excluding LIDs 47 and 48. HAVING tests the
        /// balance rounded to 4 places while the output shows 2 places, so a balance of 0.003 is
        /// kept but displays as 0.00.
        /// </summary>
        public SqlDataReader debits(string todate, string cloud, string database)
        {
            todate = sqlsafe(todate);
            SqlDataReader dr = read3("Select LID,lAliasName as LedgerCode,Lname as LedgerName,Phone,MobileNo,cast(round(Sum(AmountD-Amountc),2)as  NUMERIC(36,2)) as Amount from tblVoucher,tblLedger where  LID not in(47,48) and TrDate < '" + todate + "' and   tblVoucher.drlid= tblLedger.LID  and optional = 0 and AccountgroupID=10  group By lAliasName,Lname,LID,Phone,MobileNo having round(Sum(AmountD-Amountc),4) <>0 order by lAliasName", cloud, database);
            return dr;
        }
        /// <summary>
        /// Returns one row per listed key that exists, so callers must look up values by KeyName; a
        /// missing key simply has no row.
        /// </summary>
        public SqlDataReader viewAppSettings(string cloud,string code)
        {
            SqlDataReader dr = read3("select * from tblAppSettings where Keyname IN('APPTAXMODE','INTIMPLEMENTINGSTATECODE','BLNBATCHCODE','blntaxenabled','BIZAMT')", cloud, code);
            return dr;
        }
        /// <summary>
        /// Chooses the query from mViewMode. Any value not matched here leaves dr null, so callers
        /// must check for null before reading.
        /// </summary>
        public SqlDataReader viewonlinesale(string cloud,string code)
        {
            SqlDataReader dr=null;
            if(mViewMode== "onlinesale")
            {
                dr = read3("select top 100 InvNo,convert(varchar(10),InvDate,103)as Date,BillAmt,LName,LedgerId,s.VchtypeId from tblAndroidSales s left join tblLedger l on s.LedgerId=l.LID inner join tblVchType v on s.VchTypeID=v.VchTypeID where v.vchtypeid=" + mSalesVchTypeIDs + " order by invid desc", cloud, code);
            }
            else if (mViewMode == "onlinesalereturn")
            {
                dr = read3("select top 100 InvNo,convert(varchar(10),InvDate,103)as Date,BillAmt,LName,LedgerId,s.VchtypeId from tblAndroidSales s left join tblLedger l on s.LedgerId=l.LID inner join tblVchType v on s.VchTypeID=v.VchTypeID where v.vchtypeid=" + mSalesReturnVchtypeIDs + " order by invid desc", cloud, code);
            }
            else if (mViewMode == "onlineorder")
            {
                // Orders are grouped per invoice number, date and ledger, with BillAmt as the sum
                // of qty*rate, and limited to 50 rows, while the other lists return up to 100.
                dr = read3("select top 50  invno as InvNo,convert(varchar(10),date,103)as Date,sum(qty*rate) as BillAmt,tblledger.lname as Lname,tblOrderAndtest.LID as LedgerID from tblOrderAndtest left outer join tblledger on tblOrderAndtest.lid=tblledger.lid where vchid="+mOrderVchTypeIDs+"  group by invno,date,Lname,tblOrderAndtest.LID order by date desc", cloud, code);
            }
            else if (mViewMode == "onlinereceipt")
            {
                dr = read3("select top 100 VchNo as InvNo,convert(varchar(10),Vchdate,103)as Date,Amount as BillAmt,tblledger.lname as Lname,tblAndroidNotes.crlid as LedgerID from tblAndroidNotes left outer join tblledger on tblAndroidNotes.crlid=tblledger.lid where vchtypeid=" + mAccountsVchtypeIDs + " order by vchid desc", cloud, code);
            }
            else if (mViewMode == "closingreport")
            {
                // The date is today's local date formatted as day, abbreviated month name in the
                // current culture, and four-digit year. Each of the six UNION branches carries its
                // own Particulars label, so UNION's duplicate removal never merges them. With no
                // ORDER BY, callers should match rows by Particulars rather than by position.
                dr = read3("SELECT  'CashSales' as Particulars,  isnull(SUM(BillAmt),0) AS Expr1 " +
                    "FROM tblAndroidSales WHERE (MOP = 'CASH') and vchtypeid="+mSalesVchTypeIDs+" AND (VchTypeID IN(SELECT VchTypeID FROM tblVchType WHERE (ParentID = 1))) " +
                    "AND (InvDate ='"+ DateTime.Now.ToString("dd-MMM-yyyy")+"')" +
                    "UNION  " +
                    "SELECT  'CreditSales' as Particulars,  isnull(SUM(BillAmt),0) AS Expr1 " +
                    "FROM         tblAndroidSales AS tblAndroidSales_1 WHERE     (MOP <> 'CASH') and vchtypeid=" + mSalesVchTypeIDs + " AND (VchTypeID IN (SELECT     VchTypeID " +
                    "FROM          tblVchType AS tblVchType_1 WHERE      (ParentID = 1))) AND (InvDate  ='" + DateTime.Now.ToString("dd-MMM-yyyy") + "') " +
                    "UNION  " +
                    "SELECT     'CashReturn' as Particulars, isnull(SUM(BillAmt),0) AS Expr1 " +
                    "FROM         tblAndroidSales AS tblAndroidSales_2 WHERE     (MOP = 'CASH') and vchtypeid=" + mSalesReturnVchtypeIDs + " AND (VchTypeID IN (SELECT     VchTypeID " +
                    "FROM   tblVchType AS tblVchType_2 WHERE  (ParentID = 3))) AND (InvDate ='" + DateTime.Now.ToString("dd-MMM-yyyy") + "')" +
                    "UNION  " +
                    "SELECT   'CreditReturn' as Particulars,    isnull(SUM(BillAmt),0) AS Expr1 " +
                    "FROM         tblAndroidSales AS tblAndroidSales_1 WHERE     (MOP <> 'CASH')  and vchtypeid=" + mSalesReturnVchtypeIDs + " AND (VchTypeID IN(SELECT     VchTypeID " +
                    "FROM          tblVchType AS tblVchType_1 WHERE      (ParentID = 3))) AND (InvDate  ='" + DateTime.Now.ToString("dd-MMM-yyyy") + "') " +
                    "UNION  " +
                    "SELECT   'Cashreceipt' as Particulars,  isnull(SUM(amount),0) AS Expr1" +
                    " FROM         tblAndroidNotes WHERE     (transType = 'CASH') and vchtypeid="+ mAccountsVchtypeIDs +" AND (CONVERT(date, VchDate) ='" + DateTime.Now.ToString("dd-MMM-yyyy") + "') " +
                    "UNION  " +
                    "SELECT   'BankReceipt' as Particulars , isnull(SUM(amount),0) AS Expr1 " +
                    "FROM         tblAndroidNotes WHERE     (transType <> 'CASH') and vchtypeid=" + mAccountsVchtypeIDs + " AND (CONVERT(date, VchDate) ='" + DateTime.Now.ToString("dd-MMM-yyyy") + "')", cloud, code);
            }
            return dr;
        }
        /// <summary>
        /// Same six totals as the closing report branch above, over a date range instead of today.
        /// CONVERT with style 102 reads the dates as yyyy.mm.dd, so fromdate and todate must be in
        /// that form. BETWEEN includes both ends.
        /// </summary>
        public SqlDataReader viewclosingreport(string cloud, string code, string fromdate, string todate)
        {
            fromdate = sqlsafe(fromdate);
            todate = sqlsafe(todate);
            SqlDataReader dr = read3("SELECT  'CashSales' as Particulars,  isnull(SUM(BillAmt),0) AS Expr1 " +
                    "FROM tblAndroidSales WHERE (MOP = 'CASH') and vchtypeid=" + mSalesVchTypeIDs + " AND (VchTypeID IN(SELECT VchTypeID FROM tblVchType WHERE (ParentID = 1))) " +
                    "AND (InvDate BETWEEN CONVERT(DATETIME, '"+fromdate+"', 102) AND CONVERT(DATETIME, '"+todate+"', 102))" +
                    "UNION  " +
                    "SELECT  'CreditSales' as Particulars,  isnull(SUM(BillAmt),0) AS Expr1 " +
                    "FROM         tblAndroidSales AS tblAndroidSales_1 WHERE     (MOP <> 'CASH') and vchtypeid=" + mSalesVchTypeIDs + " AND (VchTypeID IN (SELECT     VchTypeID " +
                    "FROM          tblVchType AS tblVchType_1 WHERE      (ParentID = 1))) AND (InvDate BETWEEN CONVERT(DATETIME, '" + fromdate + "', 102) AND CONVERT(DATETIME, '" + todate + "', 102)) " +
                    "UNION  " +
                    "SELECT     'CashReturn' as Particulars, isnull(SUM(BillAmt),0) AS Expr1 " +
                    "FROM         tblAndroidSales AS tblAndroidSales_2 WHERE     (MOP = 'CASH') and vchtypeid=" + mSalesReturnVchtypeIDs + " AND (VchTypeID IN (SELECT     VchTypeID " +
                    "FROM   tblVchType AS tblVchType_2 WHERE  (ParentID = 3))) AND (InvDate BETWEEN CONVERT(DATETIME, '" + fromdate + "', 102) AND CONVERT(DATETIME, '" + todate + "', 102))" +
                    "UNION  " +
                    "SELECT   'CreditReturn' as Particulars,    isnull(SUM(BillAmt),0) AS Expr1 " +
                    "FROM         tblAndroidSales AS tblAndroidSales_1 WHERE     (MOP <> 'CASH')  and vchtypeid=" + mSalesReturnVchtypeIDs + " AND (VchTypeID IN(SELECT     VchTypeID " +
                    "FROM          tblVchType AS tblVchType_1 WHERE      (ParentID = 3))) AND (InvDate BETWEEN CONVERT(DATETIME, '" + fromdate + "', 102) AND CONVERT(DATETIME, '" + todate + "', 102))" +
                    "UNION  " +
                    "SELECT   'Cashreceipt' as Particulars,  isnull(SUM(amount),0) AS Expr1" +
                    " FROM         tblAndroidNotes WHERE     (transType = 'CASH') and vchtypeid=" + mAccountsVchtypeIDs + " AND (CONVERT(date, VchDate) BETWEEN CONVERT(DATETIME, '" + fromdate + "', 102) AND CONVERT(DATETIME, '" + todate + "', 102)) " +
                    "UNION  " +
                    "SELECT   'BankReceipt' as Particulars , isnull(SUM(amount),0) AS Expr1 " +
                    "FROM         tblAndroidNotes WHERE     (transType <> 'CASH') and vchtypeid=" + mAccountsVchtypeIDs + " AND (CONVERT(date, VchDate) BETWEEN CONVERT(DATETIME, '" + fromdate + "', 102) AND CONVERT(DATETIME, '" + todate + "', 102))", cloud, code);
            return dr;
        }
        /// <summary>
        /// Unlike the onlineorder list, this is not grouped. Each order line is a separate row with
        /// BillAmt equal to that line's qty*rate.
        /// </summary>
        public SqlDataReader viewonlineorder(string cloud, string code)
        {
            SqlDataReader dr = read3("select orderno as InvNo,convert(varchar(10),date,103)as Date,qty*rate as BillAmt,tblledger.lname as Lname,tblOrderAndtest.LID as LedgerID from tblOrderAndtest left outer join tblledger on tblOrderAndtest.lid=tblledger.lid order by orderno desc", cloud, code);
            return dr;
        }
        /// <summary>
        /// orderno is compared with InvID and inserted unquoted, so it must be a numeric invoice
        /// ID. CashDiscount and LID come from the invoice header and repeat on every line row.
        /// </summary>
        public SqlDataReader viewonlinesalesItem(string cloud, string code,string orderno)
        {
            SqlDataReader dr = read3("select tblAndroidSales.CashDiscount as CashDiscount,tblAndroidSalesItem.ItemID as ItemId,ItemName,Qty,Rate,TaxPer,TaxAmount,BatchCode,OriginalRate,ItemDiscountPer,tblAndroidSalesItem.Discount as ItemDiscountAmt,RateInclusive,FloodCessPer,FloodCessInclusive,SRate,ITaxableAmount,INetAmount,tblAndroidSalesItem.TaxClassID,CGSTTaxPer,CGSTTaxAmt,SGSTTaxPer,SGSTTaxAmt,IGSTTaxPer,IGSTTaxAmt,tblAndroidSales.LedgerID as LID from tblAndroidSales  INNER JOIN tblAndroidSalesItem  ON tblAndroidSales.InvId = tblAndroidSalesItem.InvID INNER JOIN tblItemMaster  ON tblAndroidSalesItem.ItemId = tblItemMaster.ItemID where tblAndroidSalesItem.InvID=" + orderno, cloud, code);
            return dr;
        }
        /// <summary>
        /// Cancelled invoices are left out. The inner join to tblCategories also drops items whose
        /// CategoryID has no category row. Quantities and net amounts are summed per item code,
        /// returned as Name.
        /// </summary>
        public SqlDataReader viewItemSummary(string cloud, string code, string fromdate, string todate)
        {
            fromdate = sqlsafe(fromdate);
            todate = sqlsafe(todate);
            SqlDataReader dr = read3("SELECT     tblItemMaster.ItemCode as Name, SUM(tblSalesItem.Qty) AS Qty, SUM(tblSalesItem.INetAmount) AS Amount FROM         tblSales INNER JOIN                      tblSalesItem ON tblSales.InvId = tblSalesItem.InvID INNER JOIN tblItemMaster ON tblSalesItem.ItemId = tblItemMaster.ItemID INNER JOIN tblCategories ON tblItemMaster.CategoryID = tblCategories.CategoryID where tblSales.InvDate BETWEEN CONVERT(DATETIME, '" + fromdate + "', 102) AND CONVERT(DATETIME, '" + todate + "', 102) AND (tblSales.Cancelled = 0) group BY tblItemMaster.ItemCode ORDER BY tblItemMaster.ItemCode", cloud, code);
            return dr;
        }
        /// <summary>
        /// Same joins and filters as viewItemSummary, but grouped by category name so that each
        /// category returns one total row.
        /// </summary>
        public SqlDataReader viewCategorySummary(string cloud, string code, string fromdate, string todate)
        {
            fromdate = sqlsafe(fromdate);
            todate = sqlsafe(todate);
            SqlDataReader dr = read3("SELECT     tblCategories.Category as Name, SUM(tblSalesItem.Qty) AS Qty, SUM(tblSalesItem.INetAmount) AS Amount FROM         tblSales INNER JOIN                      tblSalesItem ON tblSales.InvId = tblSalesItem.InvID INNER JOIN                      tblItemMaster ON tblSalesItem.ItemId = tblItemMaster.ItemID INNER JOIN                      tblCategories ON tblItemMaster.CategoryID = tblCategories.CategoryID where tblSales.InvDate BETWEEN CONVERT(DATETIME, '" + fromdate + "', 102) AND CONVERT(DATETIME, '" + todate + "', 102) AND (tblSales.Cancelled = 0) group by tblCategories.Category order by tblCategories.Category", cloud, code);
            return dr;
        }
        /// <summary>
        /// Lists invoices in the date range, newest InvNo first. Unlike the two summaries above, it
        /// does not filter on Cancelled.
        /// </summary>
        public SqlDataReader viewSalesDayBook(string cloud, string code , string fromdate, string todate)
        {
            fromdate = sqlsafe(fromdate);
            todate = sqlsafe(todate);
            SqlDataReader dr = read3("select InvNo,CashDiscount,RoundOff,BillAmt from tblsales where  InvDate BETWEEN CONVERT(DATETIME, '" + fromdate + "', 102) AND CONVERT(DATETIME, '" + todate + "', 102) order by InvNo Desc", cloud, code);
            return dr;
        }
        /// <summary>
        /// Returns every stored picture with no key column, so rows cannot be matched to items from
        /// this result alone.
        /// </summary>
        public SqlDataReader viewImage(string cloud, string code)
        {
            SqlDataReader dr = read3("select Picture from tblImageData", cloud, code);
            return dr;
        }
        

    }
}
