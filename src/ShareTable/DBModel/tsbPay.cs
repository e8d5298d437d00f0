/*
 * Payment entity keyed by tsbYear, tsbApplyNo, tsbDecideNo, tsbPayYear and tsbPayNo; the tests
 * expect a saved audit's total, such as -3000.00, in tsbMoney with tsbIsAudit set to "1".
 */
using System;

namespace DBModel
{
    public class tsbPay
    {
        public short tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public short tsbDecideNo { get; set; }
        public short tsbPayYear { get; set; }
        /// <summary>
        /// tsbApplyNo and tsbPayNo are int and the other key parts short, which is why tsbPayDAO
        /// casts only some arguments.
        /// </summary>
        public int tsbPayNo { get; set; }
        public short? tspPayMonth { get; set; }
        public short? tspPayDay { get; set; }
        public DateTime? tsbMarkDate { get; set; }
        public string tsbMarkUnitNo { get; set; }
        public string tsbMarkUserNo { get; set; }
        public decimal? tsbMoney { get; set; }
        public string tsbMemo { get; set; }
        public DateTime? tsbCreateDTime { get; set; }
        public string tsbCreateUser { get; set; }
        public DateTime? tsbModifyDTime { get; set; }
        public string tsbModifyUser { get; set; }
        public string tsbPassFlag { get; set; }
        public DateTime? tsbPassDTime { get; set; }
        public string tsbPassUser { get; set; }
        public string tsbProdVisaKind { get; set; }
        public string isEtcPayment { get; set; }
        public string tsbGroupNo { get; set; }
        public string tsbEtcPayWordNum { get; set; }
        public string tsbIsAudit { get; set; }
    }
}
