/*
 * Builds the header and grid data for the receipt-audit page from the payment and payment-line
 * tables. When the previous pay number converts to 0 the request is a new audit: non-prepaid lines
 * are summed per line key, prepaid lines are copied one by one as actPayVisa1, and every row shows
 * a zero audit amount. Otherwise getactPay locates the saved audit payment, and each of its saved
 * lines is paired with its template line to show the original amount beside the negated saved
 * amount. getMaxactPayNo gives the next free pay number, and the Set methods return unsaved
 * template rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DBModel;
using Microsoft.EntityFrameworkCore;
using ShareFunc;

namespace ShareTable.DAO
{
    public class actReceiptAuditDAO : IDisposable
    {
        private DBModelContext db = new DBModelContext();

        [Serializable]
        public class ModifyFVShowView
        {
            public short acmYear { get; set; }
            public int acmNo { get; set; }
            public short acpPayYear { get; set; }
            public short acpPayNo { get; set; }
            public string AcpMarkDate { get; set; }
            public string PayName { get; set; }
            public string Memo { get; set; }
            public string SubMemo { get; set; }
            public decimal? AcpMoneyALL { get; set; }
        }

        [Serializable]
        public class ModifyGVShowView
        {
            public short acmYear { get; set; }
            public int acmNo { get; set; }
            public short acvNo { get; set; }
            public short acmNo1 { get; set; }
            public short acvNo1 { get; set; }
            public short acpPayYear { get; set; }
            public short acpPayNo { get; set; }
            public string acvPrePayFlag { get; set; }
            public decimal? acvMoney { get; set; }
            public decimal? ReceiptAuditMoney { get; set; }
            public string KeyArray { get; set; }
            public string KeyArrayEdit { get; set; }
        }

        public ModifyFVShowView get_Modify_actReceiptAudit_FVData(object acmYear, object acmNo, object acmNoPrv, object acpPayYear, object acpPayNoPrv)
        {
            // An acpPayNoPrv of 0, which unparseable input also yields, selects a new audit whose
            // header is blank and whose pay year is taken from acmYear.
            if (DBConvert.ToShort(acpPayNoPrv) == 0)
            {
                return new ModifyFVShowView { acmYear = DBConvert.ToShort(acmYear), acmNo = DBConvert.ToInt(acmNo), acpPayYear = DBConvert.ToShort(acmYear), AcpMoneyALL = 0 };
            }
            // A matching payment must exist, because its fields are read below without a null
            // check.
            actPay tmpactPay = getactPay(acmYear, acmNo, acpPayYear, acpPayNoPrv);
            // The total reruns the grid query and sums its audit amounts, with null amounts
            // skipped by Sum; the mark date is formatted as yyyy/MM/dd or left empty.
            return new ModifyFVShowView
            {
                acmYear = tmpactPay.acmYear,
                acmNo = tmpactPay.acmNo,
                acpPayYear = tmpactPay.acpPayYear,
                acpPayNo = tmpactPay.acpPayNo,
                AcpMarkDate = tmpactPay.acpMarkDate.HasValue ? tmpactPay.acpMarkDate.Value.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) : "",
                PayName = tmpactPay.acpPayName,
                Memo = tmpactPay.acpMemo,
                SubMemo = tmpactPay.acpSubMemo,
                AcpMoneyALL = get_Modify_actReceiptAudit_GVData(acmYear, acmNo, acmNoPrv, acpPayYear, acpPayNoPrv).Sum(x => x.ReceiptAuditMoney)
            };
        }

        public List<ModifyGVShowView> get_Modify_actReceiptAudit_GVData(object acmYear, object acmNo, object acmNoPrv, object acpPayYear, object acpPayNoPrv)
        {
            short tmpYear = DBConvert.ToShort(acmYear);
            int tmpNo = DBConvert.ToInt(acmNo);
            // Templates use acmYear as pay year and pay number 0 and are needed in both modes,
            // since in edit mode they supply each line's original amount.
            List<actPayVisa> lactPayVisa = SetActPayVisaData(tmpYear, tmpNo, tmpYear, 0);
            List<actPayVisa1> lactPayVisa1 = SetActPayVisa1Data(tmpYear, tmpNo, tmpYear, 0);
            if (DBConvert.ToShort(acpPayNoPrv) == 0)
            {
                return lactPayVisa.Select(x => getGVView(x, x.acvMoney, 0)).Concat(lactPayVisa1.Select(x => getGVView(x, x.acvMoney, 0))).ToList();
            }
            actPay tmpactPay = getactPay(acmYear, acmNo, acpPayYear, acpPayNoPrv);
            // Saved ordinary lines belong to the audit payment through acpPayNo, while saved
            // prepaid lines link to it through acpPayNo1 and keep their source line's own
            // acpPayNo.
            List<actPayVisa> gactPayVisa = db.actPayVisa.Where(x => x.acmYear == tmpactPay.acmYear && x.acmNo == tmpactPay.acmNo && x.acpPayYear == tmpactPay.acpPayYear && x.acpPayNo == tmpactPay.acpPayNo).ToList();
            List<actPayVisa1> gactPayVisa1 = db.actPayVisa1.Where(x => x.acmYear == tmpactPay.acmYear && x.acmNo == tmpactPay.acmNo && x.acpPayYear == tmpactPay.acpPayYear && x.acpPayNo1 == tmpactPay.acpPayNo).ToList();
            // Saved amounts are negative, so negating shows a saved -2000 as 2000; First throws
            // when a saved line has no template, and prepaid lines also match on acpPayNo and
            // acvSubNo because their templates are not grouped.
            return gactPayVisa.Select(x => getGVView(x, lactPayVisa.First(y => getLineKey(y) == getLineKey(x)).acvMoney, -x.acvMoney))
                .Concat(gactPayVisa1.Select(x => getGVView(x, lactPayVisa1.First(y => getLineKey(y) == getLineKey(x) && y.acpPayNo == x.acpPayNo && y.acvSubNo == x.acvSubNo).acvMoney, -x.acvMoney))).ToList();
        }

        public int getMaxactPayNo(int acmYear, int acmNo, int acpPayYear)
        {
            // Returns one more than the highest pay number for the application and pay year, or 1
            // when there is none; with pay numbers 1 and 2 it returns 3.
            return (db.actPay.Where(x => x.acmYear == acmYear && x.acmNo == acmNo && x.acpPayYear == acpPayYear).Max(x => (int?)x.acpPayNo) ?? 0) + 1;
        }

        public actPay SetActPayData(short acmYear, int acmNo, short acpPayYear, short acpPayNo)
        {
            // The earliest payment, by pay year then pay number, supplies the copied approval and
            // payment-type fields, and First throws if the application has none; the returned row
            // is new and unattached, with amounts, names and memos left unset.
            actPay firstactPay = db.actPay.AsNoTracking().Where(x => x.acmYear == acmYear && x.acmNo == acmNo).OrderBy(x => x.acpPayYear).ThenBy(x => x.acpPayNo).First();
            return new actPay
            {
                acmYear = acmYear,
                acmNo = acmNo,
                acpPayYear = acpPayYear,
                acpPayNo = acpPayNo,
                acmDate = firstactPay.acmDate,
                acpPassFlag = firstactPay.acpPassFlag,
                acpPassDTime = firstactPay.acpPassDTime,
                acpProdVisaKind = firstactPay.acpProdVisaKind,
                acpEtcPayment = firstactPay.acpEtcPayment,
                acpGroupNo = firstactPay.acpGroupNo,
                acpEtcPayWordNum = firstactPay.acpEtcPayWordNum
            };
        }

        public List<actPayVisa> SetActPayVisaData(short acmYear, int acmNo, short acpPayYear, short acpPayNo)
        {
            // Filtering runs in the database, but grouping happens after ToList because getLineKey
            // cannot be translated to SQL; a null flag counts as not prepaid.
            return db.actPayVisa.AsNoTracking().Where(x => x.acmYear == acmYear && x.acmNo == acmNo && (x.acvPrePayFlag ?? "0") != "1" && x.acvMoney > 0).ToList()
                .GroupBy(x => getLineKey(x)).Select(g =>
                {
                    // Changing the group's first row stays local because the query used
                    // AsNoTracking; two rows of one line at 6000 and 4000 give a template of
                    // 10000.
                    actPayVisa tmpactPayVisa = g.First();
                    tmpactPayVisa.acvMoney = g.Sum(x => x.acvMoney);
                    tmpactPayVisa.acpPayYear = acpPayYear;
                    tmpactPayVisa.acpPayNo = acpPayNo;
                    tmpactPayVisa.acvSubNo = 0;
                    return tmpactPayVisa;
                }).ToList();
        }

        public List<actPayVisa1> SetActPayVisa1Data(short acmYear, int acmNo, short acpPayYear, short acpPayNo)
        {
            // Only a flag of exactly "1" qualifies, and rows are not grouped, so each prepaid row
            // yields one template.
            return db.actPayVisa.AsNoTracking().Where(x => x.acmYear == acmYear && x.acmNo == acmNo && x.acvPrePayFlag == "1" && x.acvMoney > 0).ToList()
                .Select(x =>
                {
                    actPayVisa1 tmpactPayVisa1 = new actPayVisa1 { acpPayNo1 = acpPayNo, acvSubNo1 = 0 };
                    // Copies only the properties declared on actPayVisa, so acpPayNo1 and
                    // acvSubNo1 keep the values set above while acpPayNo and acvSubNo keep the
                    // source row's.
                    foreach (var item in typeof(actPayVisa).GetProperties()) item.SetValue(tmpactPayVisa1, item.GetValue(x));
                    return tmpactPayVisa1;
                }).ToList();
        }

        private actPay getactPay(object acmYear, object acmNo, object acpPayYear, object acpPayNoPrv)
        {
            short tmpYear = DBConvert.ToShort(acmYear);
            int tmpNo = DBConvert.ToInt(acmNo);
            short tmpPayYear = DBConvert.ToShort(acpPayYear);
            short tmpPayNoPrv = DBConvert.ToShort(acpPayNoPrv);
            // Matches on acpPayNoPrv rather than acpPayNo, and returns null when no payment
            // matches.
            return db.actPay.FirstOrDefault(x => x.acmYear == tmpYear && x.acmNo == tmpNo && x.acpPayYear == tmpPayYear && x.acpPayNoPrv == tmpPayNoPrv);
        }

        private static string getLineKey(actPayVisa x)
        {
            // Leaves out year, application number, pay year, pay number and sub number, so a line
            // keeps one key across payments; the sample's first line gives 1:1:1:0:0:1.
            return string.Join(":", x.acvNo, x.acmNo1, x.acvNo1, x.acmNo2, x.acvNo2, x.acmNoPrv);
        }

        private static ModifyGVShowView getGVView(actPayVisa x, decimal? acvMoney, decimal? ReceiptAuditMoney)
        {
            // The grid's eleven-part row key in this order; the sample's first line in a new audit
            // gives 115:1:1:1:1:0:0:1:115:0:0.
            string tmpKeyArray = string.Join(":", x.acmYear, x.acmNo, x.acvNo, x.acmNo1, x.acvNo1, x.acmNo2, x.acvNo2, x.acmNoPrv, x.acpPayYear, x.acpPayNo, x.acvSubNo);
            // The prepaid flag shown comes from the runtime type rather than the stored column,
            // and prepaid rows append acpPayNo1 and acvSubNo1 to the edit key.
            actPayVisa1 tmpactPayVisa1 = x as actPayVisa1;
            return new ModifyGVShowView
            {
                acmYear = x.acmYear,
                acmNo = x.acmNo,
                acvNo = x.acvNo,
                acmNo1 = x.acmNo1,
                acvNo1 = x.acvNo1,
                acpPayYear = x.acpPayYear,
                acpPayNo = x.acpPayNo,
                acvPrePayFlag = tmpactPayVisa1 == null ? "0" : "1",
                acvMoney = acvMoney,
                ReceiptAuditMoney = ReceiptAuditMoney,
                KeyArray = tmpKeyArray,
                KeyArrayEdit = tmpactPayVisa1 == null ? tmpKeyArray : tmpKeyArray + ":" + tmpactPayVisa1.acpPayNo1 + ":" + tmpactPayVisa1.acvSubNo1
            };
        }

        public void Dispose()
        {
            db.Dispose();
        }
    }
}
