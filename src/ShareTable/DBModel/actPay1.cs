/*
 * Companion payment entity keyed like actPay plus acpPayNo1; in the tests a saved audit writes a
 * row for pay number 2 with acpPayNo1 3 and a negative amount.
 */
using System;

namespace DBModel
{
    public class actPay1
    {
        public short acmYear { get; set; }
        public int acmNo { get; set; }
        public short acpPayYear { get; set; }
        public short acpPayNo { get; set; }
        public short acpPayNo1 { get; set; }
        public short? acpPayYear1 { get; set; }
        public short? acpPayNoPrv { get; set; }
        public decimal? acpMoney { get; set; }
        public DateTime? acpMarkDate { get; set; }
        public DateTime? acpPassDate { get; set; }
        public string acpIsAudit { get; set; }
    }
}
