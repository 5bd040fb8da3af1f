/*
 * Plain data classes that give one invoice its shape: an Invoice with a single header field, lists
 * of item, payment and key/value extension records, and a flat set of summary values. They only
 * carry values; nothing here computes, checks or links them. Members typed Object accept a value
 * of any type or null. The int members are limited to the 32-bit range, while sstid and pdt hold
 * 64-bit values.
 */
using System;
using System.Collections.Generic;

namespace BusinessRoot.taxCollector
{
    public class Invoice
    {
        #region Header

        /// <summary>
        /// inp is a public field, not a property like every other member here; it starts at 0.
        /// </summary>
        public int inp;
     
        #endregion

        #region Body

        /// <summary>
        /// Items, payments and extension have no initializer, so each list is null until assigned
        /// and must be created before anything is added.
        /// </summary>
        public List<InvoiceItem> Items { get; set; }

        #endregion

        #region Payments

        public List<InvoicePayment> payments { get; set; }

        #endregion

        #region extension

        public List<InvoiceExtension> extension { get; set; }

        #endregion

        #region Summary

        /// <summary>
        /// Every summary value starts at 0 or null and is set independently; none is derived here
        /// from Items or payments.
        /// </summary>
        public string taxid { get; set; }
        public string indatim { get; set; }
        public string indati2m { get; set; }
        public int inty { get; set; }
        public string inno { get; set; }
        public Object irtaxid { get; set; }
        public int ins { get; set; }
        public string tins { get; set; }
        public int tob { get; set; }
        public Object bid { get; set; }
        public Object tinb { get; set; }
        public Object sbc { get; set; }
        public Object bpc { get; set; }
        public Object bbc { get; set; }
        public Object ft { get; set; }
        public Object bpn { get; set; }
        public Object scln { get; set; }
        public Object scc { get; set; }
        public Object crn { get; set; }
        public Object billid { get; set; }
        public int tprdis { get; set; }
        public int tdis { get; set; }
        public int tadis { get; set; }
        /// <summary>
        /// These int totals can hold at most 2,147,483,647; a larger amount cannot be stored in
        /// them.
        /// </summary>
        public int tvam { get; set; }
        public int todam { get; set; }
        public int tbill { get; set; }
        public int setm { get; set; }
        public int cap { get; set; }
        public int insp { get; set; }
        public int tvop { get; set; }
        public Object dpvb { get; set; }
        public Object tax17 { get; set; }

        #endregion
    }

    public class InvoiceItem
    {
        #region Body
        /// <summary>
        /// sstid is Int64, wider than the other numeric item members.
        /// </summary>
        public Int64 sstid { get; set; }
        public string sstt { get; set; }
        public int mu { get; set; }
        public int am { get; set; }
        public int fee { get; set; }
        public Object cfee { get; set; }
        public Object cut { get; set; }
        public Object exr { get; set; }
        public int prdis { get; set; }
        public int dis { get; set; }
        public int adis { get; set; }
        /// <summary>
        /// vra is the only double member; the amounts around it are whole ints.
        /// </summary>
        public double vra { get; set; }
        public int vam { get; set; }
        public Object odt { get; set; }
        public Object odr { get; set; }
        public Object odam { get; set; }
        public Object olt { get; set; }
        public Object olr { get; set; }
        public Object olam { get; set; }
        public Object consfee { get; set; }
        public Object spro { get; set; }
        public Object bros { get; set; }
        public Object tcpbs { get; set; }
        public int cop { get; set; }
        public int vop { get; set; }
        public Object bsrn { get; set; }
        public int tsstam { get; set; }
        #endregion
    }

    public class InvoiceExtension
    {
        #region extension
        /// <summary>
        /// Key and value are both Object, so each entry can carry any type, and nothing stops two
        /// entries from sharing a key.
        /// </summary>
        public Object key { get; set; }
        public Object value { get; set; }
        #endregion
    }

    public class InvoicePayment
    {
        #region Payments
        public int iinn { get; set; }
        public int acn { get; set; }
        public int trmn { get; set; }
        public int trn { get; set; }
        public string pcn { get; set; }
        public Object pid { get; set; }
        /// <summary>
        /// pdt is Int64 while the other numeric payment members are int.
        /// </summary>
        public Int64 pdt { get; set; }
        #endregion

    }
}
