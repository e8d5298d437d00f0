/*
 * Payment detail entity with a seven-column key; the tests expect one row per audit line in
 * tsbApplySeq order, such as -2000.00, 0.00 and -1000.00 for a save covering two ordinary lines
 * and one prepaid line.
 */
using System;

namespace DBModel
{
    public class tsbPayDtl
    {
        public short tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        /// <summary>
        /// tsbApplyNo, tsbApplySeq and tsbPayNo are int and the other key parts short, matching the
        /// casts in tsbPayDtlDAO.
        /// </summary>
        public int tsbApplySeq { get; set; }
        public short tsbDecideNo { get; set; }
        public short tsbDecideSeq { get; set; }
        public short tsbPayYear { get; set; }
        public int tsbPayNo { get; set; }
        public string tsbPayeeName { get; set; }
        public short? tsbOutlayYear { get; set; }
        public string tsbOutlayCode { get; set; }
        public string tsbBgtSourceCode { get; set; }
        public string tsbAccKind { get; set; }
        public string tsbBizCode { get; set; }
        public decimal? tsbMoney { get; set; }
        public decimal? tsbEstimateMoney { get; set; }
        public decimal? tsbFee { get; set; }
        public decimal? tsbPreMoney { get; set; }
        public decimal? tsbCash { get; set; }
        public string tsbMemo { get; set; }
        public string tsbFinalKind { get; set; }
        public DateTime? tsbFinalDate { get; set; }
        public string tsbPlanCode { get; set; }
        public DateTime? tsbExchMakeDate { get; set; }
        public DateTime? tsbExchPassDate { get; set; }
        public int? FK_VisaNo1 { get; set; }
        public int? FK_DetailNo1 { get; set; }
        public string tsbBgtDepCode { get; set; }
        public int? tsbPayNoMapping { get; set; }
    }
}
