/*
 * Payment header entity keyed by acmYear, acmNo, acpPayYear and acpPayNo, holding payee, memo,
 * marking, approval and create and modify fields.
 */
using System;

namespace DBModel
{
    public class actPay
    {
        public short acmYear { get; set; }
        public int acmNo { get; set; }
        public short acpPayYear { get; set; }
        public short acpPayNo { get; set; }
        /// <summary>
        /// actReceiptAuditDAO finds an audit payment by this column rather than by acpPayNo; in the
        /// tests a saved audit has pay number 3 and acpPayNoPrv 3.
        /// </summary>
        public short? acpPayNoPrv { get; set; }
        public DateTime? acmDate { get; set; }
        public string acpPayName { get; set; }
        public string acpMemo { get; set; }
        public string acpSubMemo { get; set; }
        public string acpMarkUnitNo { get; set; }
        public string acpMarkUserNo { get; set; }
        public DateTime? acpMarkDate { get; set; }
        /// <summary>
        /// The tests expect a saved audit to store its negated non-prepaid total here, such as
        /// -2000.00.
        /// </summary>
        public decimal? acpMoney { get; set; }
        public string acpPassFlag { get; set; }
        public DateTime? acpPassDate { get; set; }
        public DateTime? acpPassDTime { get; set; }
        public string acpPassUser { get; set; }
        public string acpProdVisaKind { get; set; }
        public string acpEtcPayment { get; set; }
        public string acpGroupNo { get; set; }
        public string acpEtcPayWordNum { get; set; }
        public string acpCreateUser { get; set; }
        public DateTime? acpCreateDTime { get; set; }
        public string acpModifyUser { get; set; }
        public DateTime? acpModifyDTime { get; set; }
    }
}
