/*
 * Describes two sqlite-net tables: OrderTable rows each carry one ItemID with its Rate and qty
 * held as text, and OrderNoTable rows carry a MaxOrderNo. sqlite-net fills each row's id, stored
 * in column _Id, on insert.
 */
using SQLite;
namespace ERP_CONNECT
{
    class OrderTable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string OrderNo { get; set; }
        [MaxLength(15)]
        public int OrderNo1 { get; set; }
        [MaxLength(15)]
        public int LID { get; set; }
        [MaxLength(15)]
        public string ItemID { get; set; }
        [MaxLength(30)]
        public string Rate { get; set; }
        [MaxLength(30)]
        public string qty { get; set; }
        [MaxLength(30)]
        public int VchID { get; set; }
        public string Date { get; set; }
        [MaxLength(30)]
        public string UserName { get; set; }
        [MaxLength(30)]
        public string CCID { get; set; }
        [MaxLength(15)]
        public int ItemDiscountPer { get; set; }
        [MaxLength(15)]
        public decimal ItemDiscountAmt { get; set; }

    }
    /// <summary>
    /// Nothing here limits this table to one row, so whoever reads MaxOrderNo has to decide which
    /// row applies when several exist.
    /// </summary>
    class OrderNoTable
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public int MaxOrderNo { get; set; }

    }










}
