/*
 * Defines the sqlite-net row classes for sales headers and lines, vouchers, users, temporary
 * lines, company details, app settings and receipts; each class becomes one table whose columns
 * are its public properties. Every class except TABLERECEIPT gets an auto-incremented integer key
 * in a column named _Id, which sqlite-net assigns on insert. No class declares references to
 * another, so rows relate only through the ID values callers store in them. Many amounts and IDs
 * are held as text, so any arithmetic or numeric comparison on them needs parsing first.
 */
using SQLite;
namespace ERP_CONNECT
{
    /// <summary>
    /// One sales invoice header: the tax, gross, bill, taxable and CGST, SGST and IGST totals are
    /// decimal properties, which sqlite-net keeps in REAL columns, while InvNo, party details and
    /// MOP are text.
    /// </summary>
    class TABLESALES
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string InvNo { get; set; }
        /// <summary>
        /// InvDate is text, so sorting or range queries on it follow the characters of whatever
        /// format was stored rather than calendar order.
        /// </summary>
        [MaxLength(15)]
        public string InvDate { get; set; }
        [MaxLength(15)]
        public int VchType { get; set; }
        [MaxLength(30)]
        public int LedgerID { get; set; }
        [MaxLength(30)]
        public decimal TaxAmt { get; set; }
        [MaxLength(30)]
        public decimal GrossAmt { get; set; }
        [MaxLength(30)]
        public decimal BillAmt { get; set; }
        [MaxLength(30)]
        public int StateID { get; set; }
        [MaxLength(30)]
        public string PartyGSTIN { get; set; }
        [MaxLength(30)]
        public decimal CGSTTotal { get; set; }
        [MaxLength(30)]
        public decimal SGSTTotal { get; set; }
        [MaxLength(30)]
        public decimal IGSTTotal { get; set; }
        [MaxLength(30)]
        public decimal TaxableAmt { get; set; }
        [MaxLength(30)]
        public decimal CashDiscount { get; set; }
        [MaxLength(30)]
        public string MOP { get; set; }
        [MaxLength(30)]
        public string PrimaryCCIDS { get; set; }
        [MaxLength(30)]
        public int AutoNum { get; set; }
        [MaxLength(30)]
        public string partyPhone { get; set; }
        [MaxLength(30)]
        public string partyName { get; set; }
        [MaxLength(30)]
        public string partyAddress { get; set; }
    }

    /// <summary>
    /// Every column here, including VchID, OrderNo and OrderNo1, is a string, while OrderTable
    /// keeps OrderNo1 and VchID as ints, so values copied between the two tables need converting.
    /// </summary>
    class vouchertable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string VoucherType { get; set; }
        [MaxLength(30)]
        public string VchID { get; set; }
        [MaxLength(30)]
        public string ParentID { get; set; }
        [MaxLength(30)]
        public string PrimaryCCIDS { get; set; }
        [MaxLength(30)]
        public string OrderNo { get; set; }
        [MaxLength(30)]
        public string OrderNo1 { get; set; }
        [MaxLength(30)]
        public string Prefix { get; set; }
        [MaxLength(30)]
        public string ReceiptNo { get; set; }




    }
    /// <summary>
    /// SalesVchTypeIDs, OrderVchTypeIDs, SalesReturnVchtypeIDs and AccountsVchtypeIDs are plain
    /// strings that nothing in this class splits or checks, so the format of their content is set
    /// entirely by the code that writes them.
    /// </summary>
    class usertable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string UserName { get; set; }
        [MaxLength(30)]
        public string UserID { get; set; }
        [MaxLength(30)]
        public string pwd { get; set; }
        [MaxLength(30)]
        public string GroupID { get; set; }
        [MaxLength(30)]
        public string SalesVchTypeIDs { get; set; }
        [MaxLength(30)]
        public string OrderVchTypeIDs { get; set; }
        [MaxLength(30)]
        public string SalesReturnVchtypeIDs { get; set; }
        [MaxLength(30)]
        public string AccountsVchtypeIDs { get; set; }
        [MaxLength(30)]
        public string selectedccid { get; set; }

       
      


    
    }
    /// <summary>
    /// Rate, qty, ItemId, LID and VchID are text here, beside decimal discount and NetAmount
    /// columns, so one row mixes values that must be parsed with values already stored as numbers.
    /// </summary>
    class temptable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string ItemName { get; set; }
        [MaxLength(30)]
        public string Rate { get; set; }
        [MaxLength(30)]
        public string qty { get; set; }
        [MaxLength(15)]
        public string ItemId { get; set; }

        [MaxLength(15)]
        public string LID { get; set; }

        [MaxLength(15)]
        public string Lname { get; set; }

        [MaxLength(15)]
        public string VchID { get; set; }
        /// <summary>
        /// The discount percent is a decimal, so a fractional percentage keeps its fraction.
        /// </summary>
        [MaxLength(15)]
        public decimal ItemDiscountPer { get; set; }
        [MaxLength(15)]
        public decimal ItemDiscountAmt { get; set; }
        /// <summary>
        /// NetAmount is not derived from Rate, qty or the discounts inside this class; it holds
        /// only whatever value the caller assigns before inserting.
        /// </summary>
        [MaxLength(15)]
        public decimal NetAmount { get; set; }


    }
    /// <summary>
    /// Mirrors TABLESALESITEM property for property except that it ties a line to an invoice
    /// through InvID and InvNo instead of VchID, keeps TaxPer as an int rather than a decimal, and
    /// spells its MRP property mrp; code copying rows between the two must handle each of these
    /// differences.
    /// </summary>
    class TABLESALESITEMTOSYNC
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public int InvID { get; set; }
        [MaxLength(15)]
        public int InvNo { get; set; }
        [MaxLength(15)]
        public int ItemId { get; set; }
        [MaxLength(15)]
        public string ItemName { get; set; }
        [MaxLength(15)]
        public decimal Qty { get; set; }
        [MaxLength(15)]
        public decimal Rate { get; set; }
        /// <summary>
        /// Assigning a decimal rate here needs an explicit cast, which drops the fraction:
        /// (int)2.5m gives 2.
        /// </summary>
        [MaxLength(30)]
        public int TaxPer { get; set; }
        [MaxLength(30)]
        public decimal TaxAmount { get; set; }
        [MaxLength(30)]
        public decimal Amount { get; set; }
        [MaxLength(30)]
        public string BatchCode { get; set; }
        [MaxLength(30)]
        public decimal OriginalRate { get; set; }
        [MaxLength(15)]
        public decimal ItemDiscountPer { get; set; }
        [MaxLength(15)]
        public decimal ItemDiscountAmt { get; set; }
        /// <summary>
        /// RateInclusive is an int in both sales item tables but the text property Rateinclusive in
        /// itemtable, so a value taken from an item row has to be parsed first.
        /// </summary>
        [MaxLength(15)]
        public int RateInclusive { get; set; }
        [MaxLength(15)]
        public decimal SRate { get; set; }
        [MaxLength(15)]
        public decimal ITaxableAmount { get; set; }
        [MaxLength(15)]
        public decimal INetAmount { get; set; }
        [MaxLength(15)]
        public int TaxClassID { get; set; }
        [MaxLength(15)]
        public decimal CGSTTaxPer { get; set; }
        [MaxLength(15)]
        public decimal CGSTTaxAmt { get; set; }
        [MaxLength(15)]
        public decimal SGSTTaxPer { get; set; }
        [MaxLength(15)]
        public decimal SGSTTaxAmt { get; set; }
        [MaxLength(15)]
        public decimal IGSTTaxPer { get; set; }
        [MaxLength(15)]
        public decimal IGSTTaxAmt { get; set; }
        [MaxLength(15)]
        public int LID { get; set; }
        [MaxLength(15)]
        public string BatchUnique { get; set; }
        /// <summary>
        /// FloodCessPer, FloodCessInclusive and KFCAmt are text, unlike the decimal GST columns
        /// beside them, so summing them with tax amounts requires parsing first.
        /// </summary>
        [MaxLength(15)]
        public string FloodCessPer { get; set; }
        [MaxLength(15)]
        public string FloodCessInclusive { get; set; }
        [MaxLength(15)]
        public string KFCAmt { get; set; }
        [MaxLength(15)]
        public string mrp { get; set; }
        [MaxLength(15)]
        public string hsncode { get; set; }
    }

    /// <summary>
    /// One saved sales line tied to a voucher by VchID, holding quantity, rates, discount, taxable
    /// and net amounts plus that line's CGST, SGST and IGST percent and amount.
    /// </summary>
    class TABLESALESITEM
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public int VchID { get; set; }
        [MaxLength(15)]
        public int ItemId { get; set; }
        [MaxLength(15)]
        public string ItemName { get; set; }
        [MaxLength(15)]
        public decimal Qty { get; set; }
        [MaxLength(15)]
        public decimal Rate { get; set; }
        [MaxLength(30)]
        public decimal TaxPer { get; set; }
        [MaxLength(30)]
        public decimal TaxAmount { get; set; }
        [MaxLength(30)]
        public decimal Amount { get; set; }
        [MaxLength(30)]
        public string BatchCode { get; set; }
        [MaxLength(30)]
        public decimal OriginalRate { get; set; }
        [MaxLength(15)]
        public decimal ItemDiscountPer { get; set; }
        [MaxLength(15)]
        public decimal ItemDiscountAmt { get; set; }
        [MaxLength(15)]
        public int RateInclusive { get; set; }
        [MaxLength(15)]
        public decimal SRate { get; set; }
        [MaxLength(15)]
        public decimal ITaxableAmount { get; set; }
        [MaxLength(15)]
        public decimal INetAmount { get; set; }
        [MaxLength(15)]
        public int TaxClassID { get; set; }
        [MaxLength(15)]
        public decimal CGSTTaxPer { get; set; }
        [MaxLength(15)]
        public decimal CGSTTaxAmt { get; set; }
        [MaxLength(15)]
        public decimal SGSTTaxPer { get; set; }
        [MaxLength(15)]
        public decimal SGSTTaxAmt { get; set; }
        [MaxLength(15)]
        public decimal IGSTTaxPer { get; set; }
        [MaxLength(15)]
        public decimal IGSTTaxAmt { get; set; }
        [MaxLength(15)]
        public int LID { get; set; }
        [MaxLength(15)]
        public string BatchUnique { get; set; }
        [MaxLength(15)]
        public string FloodCessPer { get; set; }
        [MaxLength(15)]
        public string FloodCessInclusive { get; set; }
        [MaxLength(15)]
        public string KFCAmt { get; set; }
        [MaxLength(15)]
        public string MRP { get; set; }
        [MaxLength(15)]
        public string hsncode { get; set; }
    }
    /// <summary>
    /// StateID is text here but an int in TABLESALES, so comparing the company's state with an
    /// invoice's needs a conversion on one side.
    /// </summary>
    class TABLECOMPANY
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string CompanyName { get; set; }
        [MaxLength(30)]
        public string Address { get; set; }
        [MaxLength(30)]
        public string City { get; set; }
        [MaxLength(30)]
        public string State { get; set; }
        [MaxLength(30)]
        public string PIN { get; set; }
        [MaxLength(30)]
        public string Country { get; set; }
        [MaxLength(30)]
        public string Phone { get; set; }
        [MaxLength(30)]
        public string StateID { get; set; }
        [MaxLength(30)]
        public string KGST { get; set; }
    }
    /// <summary>
    /// KeyName carries no unique constraint, so inserting the same key twice leaves two rows and a
    /// query by KeyName matches both; updating an existing setting means finding its row first.
    /// </summary>
    class TABLEAPPSETTINGS
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string KeyName { get; set; }
        [MaxLength(30)]
        public string ValueName { get; set; }
    }


    /// <summary>
    /// Unlike the other tables, the auto-incremented key is VchID itself, stored in column _VchID,
    /// so sqlite-net assigns the voucher ID on insert; every other field, including Amount and both
    /// dates, is text.
    /// </summary>
    class TABLERECEIPT
    {
        [PrimaryKey, AutoIncrement, Column("_VchID")]
        public int VchID { get; set; }
        [MaxLength(15)]
        public string VchNo { get; set; }
        [MaxLength(30)]
        public string VchDate { get; set; }
        [MaxLength(30)]
        public string CrLID { get; set; }
        [MaxLength(30)]
        public string DrLID { get; set; }
        [MaxLength(30)]
        public string Amount { get; set; }
        [MaxLength(30)]
        public string SalesManID { get; set; }
        [MaxLength(30)]
        public string Narration { get; set; }
        [MaxLength(30)]
        public string VchType { get; set; }
        [MaxLength(30)]
        public string VchTypeID { get; set; }
        [MaxLength(30)]
        public string DrCr { get; set; }
        [MaxLength(30)]
        public string ChequeNo { get; set; }
        [MaxLength(30)]
        public string ChequeDate { get; set; }
        [MaxLength(30)]
        public string BankName { get; set; }
        [MaxLength(30)]
        public string ccid { get; set; }
        [MaxLength(30)]
        public string Transtype { get; set; }
    }
}
