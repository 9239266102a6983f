/*
 * Defines sqlite-net row classes for memlasttable, LOGINTABLE and imeitable records and for the
 * item, customer, company, category and stock lists; each maps to one table with an
 * auto-incremented _Id key that sqlite-net assigns on insert. Nearly every column is text, rates,
 * tax percentages and balances included, so numeric use needs parsing; itemtable's QOH, a decimal,
 * and its Picture byte array, kept in a blob column, are the exceptions.
 */
using SQLite;
namespace ERP_CONNECT
{
    /// <summary>
    /// Holds company, voucher, StateCode and companyCode as plain text; nothing limits it to one
    /// row, so a reader must decide which row applies when several exist.
    /// </summary>
    class memlasttable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string company { get; set; }
        [MaxLength(15)]
        public string voucher { get; set; }
        [MaxLength(15)]
        public string StateCode { get; set; }
        [MaxLength(15)]
        public string companyCode { get; set; }


    }
    /// <summary>
    /// sqlite-net turns each MaxLength here into a varchar length on the column, but SQLite does
    /// not enforce that length, so longer strings are stored whole.
    /// </summary>
    class LOGINTABLE
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string mobile { get; set; }
        [MaxLength(30)]
        public string cloudname { get; set; }
        [MaxLength(30)]
        public string clientid { get; set; }
        [MaxLength(15)]
        public string email { get; set; }
        [MaxLength(15)]
        public string CompanyCode { get; set; }
        [MaxLength(15)]
        public string position { get; set; }
        [MaxLength(15)]
        public string ApplicationID { get; set; }
    }
    /// <summary>
    /// Srate, Tax, Rateinclusive and MRP are text while QOH is a decimal stored as a number, so
    /// stock checks can compare QOH directly but prices need parsing.
    /// </summary>
    class itemtable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string ItemName { get; set; }
        [MaxLength(30)]
        public string ItemID { get; set; }
        [MaxLength(30)]
        public string ItemCode { get; set; }
        /// <summary>
        /// Held as text like categorytable.cid, so items and categories match by string comparison,
        /// where "01" and "1" count as different values.
        /// </summary>
        [MaxLength(30)]
        public string cid { get; set; }
        [MaxLength(30)]
        public string Srate { get; set; }
        [MaxLength(30)]
        public string TaxClassID { get; set; }
        [MaxLength(30)]
        public string Tax { get; set; }
        [MaxLength(30)]
        public decimal QOH { get; set; }
        [MaxLength(30)]
        public string CCID { get; set; }
        [MaxLength(30)]
        public string Rateinclusive { get; set; }
        [MaxLength(30)]
        public string BatchCode { get; set; }
        [MaxLength(30)]
        public string BatchUnique { get; set; }
        [MaxLength(30)]
        public string MRP { get; set; }
        [MaxLength(1000)]
        public byte[] Picture { get; set; }
        [MaxLength(30)]
        public string FloodCessInclusive { get; set; }
        [MaxLength(30)]
        public string FloodCessPer { get; set; }
       
        [MaxLength(30)]
        public string hsncode { get; set; }

    }
    /// <summary>
    /// Every field is text; date is a string, so ordering rows by it sorts by characters rather
    /// than by time unless the stored format happens to sort that way.
    /// </summary>
    class imeitable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        
       
        [MaxLength(15)]
        public string clientid { get; set; }
        [MaxLength(30)]
        public string imei { get; set; }
        [MaxLength(30)]
        public string date { get; set; }
        [MaxLength(30)]
        public string mobile { get; set; }
        [MaxLength(30)]
        public string email { get; set; }
       
        [MaxLength(30)]
        public string status { get; set; }

    }
    /// <summary>
    /// LID is text here while OrderTable and both sales item tables keep LID as an int, so matching
    /// customers to those rows needs a conversion; currentbalance is also text.
    /// </summary>
    class customertable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string Lname { get; set; }
        [MaxLength(30)]
        public string LID { get; set; }
        [MaxLength(30)]
        public string Address { get; set; }
        [MaxLength(30)]
        public string Phone { get; set; }
        [MaxLength(30)]
        public string StateID { get; set; }
        [MaxLength(30)]
        public string GSTIN { get; set; }
        [MaxLength(30)]
        public string GroupName { get; set; }
        [MaxLength(30)]
        public string blnBank { get; set; }
        [MaxLength(30)]
        public string currentbalance { get; set; }
    }

    /// <summary>
    /// Separate from TABLECOMPANY: lists companies by CompanyName, CompanyCode and CompanyID, all
    /// text.
    /// </summary>
    class companytable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string CompanyName { get; set; }
        [MaxLength(30)]
        public string CompanyCode { get; set; }
        [MaxLength(30)]
        public string CompanyID { get; set; }
       

    }
    class categorytable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string categoryname { get; set; }
        [MaxLength(30)]
        public string cid { get; set; }

    }

    /// <summary>
    /// Every stock field, qoh, srate, prate, mrp and the tax percentages among them, is text,
    /// unlike itemtable's decimal QOH, so figures must be parsed before any comparison or sum.
    /// </summary>
    class TABLEVWSTOCKQTY
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string active { get; set; }
        [MaxLength(30)]
        public string cessper { get; set; }
        [MaxLength(30)]
        public string cgsttaxper { get; set; }
        [MaxLength(15)]
        public string sgsttaxper { get; set; }
        [MaxLength(15)]
        public string igsttaxper { get; set; }
        [MaxLength(15)]
        public string cessper1 { get; set; }

        [MaxLength(15)]
        public string gstcesssale { get; set; }
        [MaxLength(15)]
        public string itemmrp { get; set; }
        [MaxLength(15)]
        public string blnexpiryitem { get; set; }
        [MaxLength(15)]
        public string ccid { get; set; }
        [MaxLength(15)]
        public string itemid { get; set; }
        [MaxLength(15)]
        public string activestatus { get; set; }
        [MaxLength(15)]
        public string batchcode { get; set; }
        [MaxLength(15)]
        public string expiry { get; set; }
        [MaxLength(15)]
        public string srate { get; set; }
        [MaxLength(15)]
        public string prate { get; set; }
        [MaxLength(15)]
        public string mrp { get; set; }
        [MaxLength(15)]
        public string qoh { get; set; }
        [MaxLength(15)]
        public string itemname { get; set; }
        [MaxLength(15)]
        public string itemcode { get; set; }
        [MaxLength(15)]
        public string RateInclusive { get; set; }
        [MaxLength(15)]
        public string gstper { get; set; }
        [MaxLength(15)]
        public string cstper { get; set; }
        [MaxLength(15)]
        public string blncessontax { get; set; }
        [MaxLength(15)]
        public string crate { get; set; }

        [MaxLength(15)]
        public string categoryid { get; set; }
        [MaxLength(15)]
        public string taxclassid { get; set; }
       





    }
}
