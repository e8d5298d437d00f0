/*
 * Payment line entity with a ten-column key; acmNoPrv lies outside the key yet is part of the line
 * key and row key that actReceiptAuditDAO builds.
 */
using System;

namespace DBModel
{
    public class actPayVisa
    {
        public short acmYear { get; set; }
        public int acmNo { get; set; }
        public short acvNo { get; set; }
        public short acmNo1 { get; set; }
        public short acvNo1 { get; set; }
        public short acmNo2 { get; set; }
        public short acvNo2 { get; set; }
        public short acpPayYear { get; set; }
        public short acpPayNo { get; set; }
        /// <summary>
        /// SetActPayVisaData groups lines across pay and sub numbers and resets this to 0 in its
        /// template rows.
        /// </summary>
        public short acvSubNo { get; set; }
        public short acmNoPrv { get; set; }
        public short? acpPayNoPrv { get; set; }
        /// <summary>
        /// Only rows with a positive amount become audit templates, while saved audit rows hold
        /// negative amounts.
        /// </summary>
        public decimal? acvMoney { get; set; }
        public decimal? acvAdjustMoney { get; set; }
        /// <summary>
        /// actReceiptAuditDAO sends exactly "1" down the prepaid path and treats null as "0".
        /// </summary>
        public string acvPrePayFlag { get; set; }
        public string acvFinalKind { get; set; }
        public DateTime? acvFinalDate { get; set; }
        public int? FK_VisaNo { get; set; }
        public int? FK_DetailNo { get; set; }
        public short? acvOutlayYear { get; set; }
        public string acvOutlayCode { get; set; }
        public string acvBgtSourceCode { get; set; }
        public string acvAccKind { get; set; }
        public string acvBizCode { get; set; }
        public string acvMemo { get; set; }
        public string acvPlanCode { get; set; }
        public DateTime? acvExchMakeDate { get; set; }
        public DateTime? acvExchPassDate { get; set; }
        public string acvBgtDepCode { get; set; }
    }
}
