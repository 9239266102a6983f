/*
 * Holds one product's fields as received, with the picture as raw bytes that Model6Adapter decodes
 * for display. Every value is set once by the constructor and cannot be changed from outside the
 * class.
 */
using System;

namespace ERP_CONNECT
{
    class Model6Returns
    {
        /// <summary>
        /// Each argument is stored unchanged, with no checks, so null or empty strings are kept as
        /// given.
        /// </summary>
        public Model6Returns(string Name, string code, string rate, string tax, string RateInclusive,
        string taxclassid, string QOH, Byte[] picData, string BatchUnique, string FloodCessPer, string FloodCessInclusive, string mrp, string hsncode)
        {
            this.Name = Name;
            this.code = code;
            this.rate = rate;
            this.tax = tax;
            this.RateInclusive = RateInclusive;
            this.taxclassid = taxclassid;
            this.QOH = QOH;
            this.picData = picData;
            this.BatchUnique = BatchUnique;
            this.FloodCessPer = FloodCessPer;
            this.FloodCessInclusive = FloodCessInclusive;
            this.mrp = mrp;
            this.hsncode = hsncode;
            
        }

        public string Name { get; private set; }
        public string code { get; private set; }
        /// <summary>
        /// Kept as text; the adapter shows it after a prefix without parsing it.
        /// </summary>
        public string rate { get; private set; }
        public string tax { get; private set; }
        public string RateInclusive { get; private set; }
        public string taxclassid { get; private set; }
        public string QOH { get; private set; }
        /// <summary>
        /// Model6Adapter reads its first four bytes, so it must be non-null and at least four bytes
        /// long for its row to display.
        /// </summary>
        public byte[] picData { get; private set; }
        public string BatchUnique { get; private set; }
        public string FloodCessInclusive { get; private set; }
        public string FloodCessPer { get; private set; }
        public string mrp { get; private set; }
        public string hsncode { get; private set; }
    }
}
