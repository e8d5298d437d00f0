/*
 * Runs an ASP.NET Web Forms page that records an audited reduction against a set of payment lines,
 * and can edit or delete that record. On the first request, Page_PreRender reads a JSON key set
 * from the query string, loads one header view and a list of grid rows through actReceiptAuditDAO,
 * binds them, and stores both in ViewState. Later postbacks work on that stored snapshot:
 * btnModifyDtl_Click changes one row's ReceiptAuditMoney and recomputes the total label.
 * btnSave_Click and btnDel_Click run inside one TransactionScope and write or remove actPay,
 * actPayVisa, actPay1 and actPayVisa1 rows, plus tsbPay and tsbPayDtl rows when the hidden option
 * is "B". Stored amounts are the negated audit amounts.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Handlers;
using MyLibrary;
using ShareFunc;
using ShareTable;
using Core.BaseForm;
using ShareTable.DAO;
using System.Transactions;
using Newtonsoft.Json;
using DBModel;

namespace actReceiptAudit.Web.FrmactReceiptAudit_actPay
{
    public partial class Modify : basePage
    {
        /// <summary>
        /// Binding runs only on the first request, so on postbacks the controls and ViewState keep
        /// what the click handlers left. PreRender fires after button click events, so
        /// SetControlsStatus at the end always sees the final state of the request.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string Keys = "";
                string acmKidNumOption = "";
                QueryString.TryGetValue("Keys", out Keys);
                QueryString.TryGetValue("acmKidNumOption", out acmKidNumOption);
                // The option is copied into a hidden field so it survives postbacks; btnSave_Click
                // and btnDel_Click compare it with "B" to decide whether the tsbPay and tsbPayDtl
                // tables are written or deleted.
                HidacmKidNumOption.Value = acmKidNumOption;

                //解json
                dynamic DManage = JsonConvert.DeserializeObject(Keys);

                // The DAO is disposed at the end of this block. The save and delete handlers
                // create their own DAO instances.
                using (var actReceiptAudit = new actReceiptAuditDAO())
                {
                    // In create mode, acmNoPrv, acpPayYear and acpPayNoPrv are overwritten with 0
                    // before the lookups, so both queries get zeros for these key parts whatever
                    // Keys carried. DManage is dynamic, so these assignments and the member reads
                    // below are resolved at run time.
                    if (FormStatus == PageFormStatus.Create)
                    {
                        DManage.acmNoPrv = 0;
                        DManage.acpPayYear = 0;
                        DManage.acpPayNoPrv = 0;
                    }
                    // The single header view is wrapped in a one-element list because FormView
                    // binds to an enumerable data source.
                    actReceiptAuditDAO.ModifyFVShowView Fdt = actReceiptAudit.get_Modify_actReceiptAudit_FVData(DManage.acmYear, DManage.acmNo, DManage.acmNoPrv, DManage.acpPayYear, DManage.acpPayNoPrv);
                    FormView1.DataSource = new List<actReceiptAuditDAO.ModifyFVShowView>() { Fdt };
                    FormView1.DataBind();

                    // Returns the grid rows. Each row carries acvPrePayFlag, ReceiptAuditMoney,
                    // acvMoney and the colon-separated KeyArray and KeyArrayEdit strings that the
                    // save and delete handlers split to locate database rows.
                    List<actReceiptAuditDAO.ModifyGVShowView> Gdt = actReceiptAudit.get_Modify_actReceiptAudit_GVData(DManage.acmYear, DManage.acmNo, DManage.acmNoPrv, DManage.acpPayYear, DManage.acpPayNoPrv);

                    GridView1.DataSource = Gdt.AsEnumerable();
                    GridView1.DataBind();

                    // Both views are kept in ViewState, so later postbacks read this snapshot
                    // instead of querying again. Objects kept in ViewState must be serializable,
                    // so both view types have to stay serializable.
                    ViewState["FViewData"] = Fdt;
                    ViewState["GViewData"] = Gdt;
                }
            }
            // Runs on every request, postbacks included, so button visibility and read-only state
            // are applied again after any handler has run.
            SetControlsStatus();
        }

        /// <summary>
        /// Maps FormStatus to the UI. Create and Edit hide Delete. Del hides Save and the row-edit
        /// area. Detail hides both buttons and the edit area and also locks the FormView inputs.
        /// Any other status leaves the controls as the markup defines them.
        /// </summary>
        private void SetControlsStatus()
        {
            // Only Detail mode passes the FormView's controls to SetReadOnly and SetEnabled, each
            // called with false.
            if (FormStatus == PageFormStatus.Detail)
            {
                DataFunc.SetReadOnly(FormView1.Controls, false);
                DataFunc.SetEnabled(FormView1.Controls, false);
            }

            if (PageFormStatus.Create == FormStatus)
            {
                btnDelete.Visible = false;
            }
            else if (PageFormStatus.Edit == FormStatus)
            {
                btnDelete.Visible = false;

            }
            else if (PageFormStatus.Del == FormStatus)
            {
                btnSave.Visible = false;
                editDiv.Visible = false;

            }
            else if (PageFormStatus.Detail == FormStatus)
            {
                btnSave.Visible = false;
                btnDelete.Visible = false;
                editDiv.Visible = false;

            }
        }

        /// <summary>
        /// Saves the audit record for the current FormStatus. Create inserts new rows; Edit changes
        /// amounts on existing rows. Every write happens inside the TransactionScope. An early
        /// return, or an exception caught below, leaves the scope without Complete, so when it is
        /// disposed the writes enlisted in it are rolled back, including those already passed to
        /// Save earlier in this method.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            using (var scope = new TransactionScope())
            {
                try
                {
                    // Both values come from the ViewState snapshot taken in Page_PreRender; the
                    // handler does not query the grid rows again.
                    actReceiptAuditDAO.ModifyFVShowView Fdt = ViewState["FViewData"] as actReceiptAuditDAO.ModifyFVShowView;
                    List<actReceiptAuditDAO.ModifyGVShowView> Gdt = ViewState["GViewData"] as List<actReceiptAuditDAO.ModifyGVShowView>;
                    // Rows are split by prepay flag, with null counted as "0". Rows whose flag is
                    // neither "0" nor "1" fall into neither list, yet still count in sums taken
                    // over all of Gdt. Example: flags null, "1", "0", "2" give two rows in g1GVdt
                    // and one in g2GVdt.
                    List<actReceiptAuditDAO.ModifyGVShowView> g1GVdt = Gdt.Where(x => (x.acvPrePayFlag ?? "0") == "0").ToList();
                    List<actReceiptAuditDAO.ModifyGVShowView> g2GVdt = Gdt.Where(x => (x.acvPrePayFlag ?? "0") == "1").ToList();
                    Dictionary<string, string> tmpDIM = new Dictionary<string, string>();


                    // Copies the FormView input values into tmpDIM. Later lines index keys such as
                    // "AcpMarkDate", "PayName" and "acmYear" directly, so a missing key throws
                    // KeyNotFoundException; the catch below reports it as a save error.
                    WebControlExt.GetControlsValue(FormView1, tmpDIM);

                    // The comparison is ordinal and case-sensitive, so only an exact "B" turns on
                    // the tsbPay and tsbPayDtl writes.
                    bool isDetial = HidacmKidNumOption.Value.Equals("B");
                    // Collects the actPayVisa entities that were inserted, so one tsbPayDtl row
                    // can be built for each of them later.
                    List<actPayVisa> updactactPayVisa = new List<actPayVisa>(); //寫tbsPayDtl需要
                    List<actPayVisa1> updactactPayVisa1 = new List<actPayVisa1>(); //寫tbsPayDtl需要
                    // Holds one tsbPayDtl row per inserted line before they are grouped and merged
                    // by key further down.
                    List<tsbPayDtl> tmptsbPaykDtl = new List<tsbPayDtl>(); //給tbsPay寫細目之用
                    // Every stored amount is multiplied by this flag, so it is the negative of the
                    // entered audit amount. Example: ReceiptAuditMoney 1500 is stored as acvMoney
                    // -1500, while acvAdjustMoney keeps the absolute value 1500.
                    int UserSavePNFlag = -1; //存檔需要乘-1,此為flag
                    //參數判斷

                    //要有核銷日期
                    if (!(tmpDIM["AcpMarkDate"].Length > 0))
                    {
                        // These checks run before any database write, so returning here leaves
                        // nothing to roll back. Each one tests only that the field is non-empty.
                        JavaScriptExt.Alert("請點選一筆核銷日期");
                        return;
                    }
                    if (!(tmpDIM["PayName"].Length > 0))
                    {
                        JavaScriptExt.Alert("請登打受款人資料");
                        return;
                    }
                    if (!(tmpDIM["Memo"].Length > 0))
                    {
                        JavaScriptExt.Alert("核銷事由不可空白");
                        return;
                    }
                    if (!(tmpDIM["SubMemo"].Length > 0))
                    {
                        JavaScriptExt.Alert("控帳事由不可空白");
                        return;
                    }
                    // The check reads the total label's displayed text, which btnModifyDtl_Click
                    // recomputes, rather than summing Gdt again.
                    if (DBConvert.ToDecimal((FormView1.FindControl("lblAcpMoneyALL") as Label).Text) < 0)
                    {
                        JavaScriptExt.Alert("審定減列金額不可小於零");
                        return;
                    }
                    //新增修改
                    if (FormStatus == PageFormStatus.Create)
                    {
                        // Create path. The DAO is used for the next pay number and to build entity
                        // objects; the rows are written through the separate DAOs below.
                        actReceiptAuditDAO g1Audit = new actReceiptAuditDAO();
                        //新增actPay
                        short _acpPayNo = DBConvert.ToShort(g1Audit.getMaxactPayNo(DBConvert.ToInt(tmpDIM["acmYear"]), DBConvert.ToInt(tmpDIM["acmNo"]), DBConvert.ToInt(tmpDIM["acpPayYear"])));
                        // The entity is built from the pay key in the form. Its acpPayNo and
                        // acpPayNoPrv are then replaced with the number returned by
                        // getMaxactPayNo.
                        DBModel.actPay tmpactPay = g1Audit.SetActPayData(DBConvert.ToShort(tmpDIM["acmYear"]), DBConvert.ToInt(tmpDIM["acmNo"]), DBConvert.ToShort(tmpDIM["acpPayYear"]), DBConvert.ToShort(tmpDIM["acpPayNo"]));
                        tmpactPay.acpPayName = tmpDIM["PayName"];
                        tmpactPay.acpMemo = tmpDIM["Memo"];
                        tmpactPay.acpSubMemo = tmpDIM["SubMemo"];
                        // The session entries must exist; calling ToString on a missing entry
                        // throws a NullReferenceException, which the outer catch reports as a save
                        // error.
                        tmpactPay.acpMarkUnitNo = Session["default_UnitNo"].ToString();
                        tmpactPay.acpMarkUserNo = Session["default_UserName"].ToString();
                        tmpactPay.acpCreateUser = Session["default_UserName"].ToString();
                        tmpactPay.acpModifyUser = Session["default_UserName"].ToString();
                        tmpactPay.acpCreateDTime = DateTime.Now;
                        tmpactPay.acpModifyDTime = DateTime.Now;
                        tmpactPay.acpPassUser = Session["default_UserName"].ToString();
                        tmpactPay.acpPayName = tmpDIM["PayName"];
                        tmpactPay.acpMarkDate = DBConvert.ToDate(tmpDIM["AcpMarkDate"]);
                        // The pass date is 31 December of DefYear plus 1911. Example: DefYear 113
                        // builds "2024/12/31".
                        tmpactPay.acpPassDate = Convert.ToDateTime((DefYear + 1911).ToString() + "/12/31");
                        // Only non-prepaid rows count here; Sum skips null amounts. Example: rows
                        // of 1000 and 500 give acpMoney -1500.
                        tmpactPay.acpMoney = g1GVdt.Sum(x => x.ReceiptAuditMoney) * UserSavePNFlag;
                        tmpactPay.acpPayNo = _acpPayNo;
                        tmpactPay.acpPayNoPrv = _acpPayNo;
                        // The actPay header is saved before the detail rows that point to its pay
                        // number.
                        using (actPayDAO actpay = new actPayDAO())
                        {
                            actpay.Add(tmpactPay);
                            actpay.Save();
                            actpay.Dispose();
                        }

                        //資料來源
                        List<actPayVisa> lactPayVisa = g1Audit.SetActPayVisaData(DBConvert.ToShort(tmpDIM["acmYear"]), DBConvert.ToInt(tmpDIM["acmNo"]), DBConvert.ToShort(tmpDIM["acpPayYear"]), DBConvert.ToShort(tmpDIM["acpPayNo"]));

                        //細目總筆數用來判斷subNo
                        short _subNo = 1;

                        //1.先寫正常的網內預算動支
                        foreach (var item in g1GVdt)
                        {
                            // The absolute audit amount may not exceed the row's acvMoney. If
                            // acvMoney is null, the lifted comparison is false and the row passes.
                            // This check runs after actPay has been saved, so returning here
                            // relies on the incomplete scope to undo that insert.
                            if (Math.Abs(DBConvert.ToDecimal(item.ReceiptAuditMoney)) > item.acvMoney)
                            {
                                JavaScriptExt.Alert("審定金額不可大於動支金額");
                                return;
                            }
                            //設key
                            string[] tmpKeyArray = item.KeyArray.Split(':');

                            // KeyArray must hold at least 11 colon-separated parts, in the order
                            // acmYear, acmNo, acvNo, acmNo1, acvNo1, acmNo2, acvNo2, acmNoPrv,
                            // acpPayYear, acpPayNo, acvSubNo. The matched entity must exist,
                            // because the next line dereferences it.
                            DBModel.actPayVisa actactPayVisa = lactPayVisa.Where(x => x.acmYear == DBConvert.ToShort(tmpKeyArray[0]) && x.acmNo == DBConvert.ToShort(tmpKeyArray[1]) && x.acvNo == DBConvert.ToShort(tmpKeyArray[2]) && x.acmNo1 == DBConvert.ToShort(tmpKeyArray[3]) && x.acvNo1 == DBConvert.ToShort(tmpKeyArray[4]) && x.acmNo2 == DBConvert.ToShort(tmpKeyArray[5]) && x.acvNo2 == DBConvert.ToShort(tmpKeyArray[6]) && x.acmNoPrv == DBConvert.ToShort(tmpKeyArray[7]) && x.acpPayYear == DBConvert.ToShort(tmpKeyArray[8]) && x.acpPayNo == DBConvert.ToShort(tmpKeyArray[9]) && x.acvSubNo == DBConvert.ToShort(tmpKeyArray[10])).FirstOrDefault(); //抓出
                            // The matched object is an element of lactPayVisa and is changed in
                            // place, so the insert loop below sees these new amounts and keys.
                            actactPayVisa.acvMoney = item.ReceiptAuditMoney * UserSavePNFlag;
                            actactPayVisa.acvAdjustMoney = Math.Abs(DBConvert.ToDecimal(item.ReceiptAuditMoney));
                            // Points the line at the newly numbered pay by taking its pay number,
                            // year and previous pay number.
                            actactPayVisa.acpPayNo = _acpPayNo;
                            actactPayVisa.acpPayYear = tmpactPay.acpPayYear;
                            actactPayVisa.acpPayNoPrv = tmpactPay.acpPayNoPrv;
                            // Final kind and date are cleared, and both FK numbers are reset to 0,
                            // before the row is inserted.
                            actactPayVisa.acvFinalKind = null;
                            actactPayVisa.acvFinalDate = null;
                            actactPayVisa.FK_VisaNo = 0;
                            actactPayVisa.FK_DetailNo = 0;
                            // A sub number is given only to lines that still have 0. The counter
                            // starts at 1 and rises only when it is used. Example: sub numbers 0,
                            // 0, 4 become 1, 2, 4.
                            if (actactPayVisa.acvSubNo == 0)
                            {
                                actactPayVisa.acvSubNo = _subNo++;
                            }
                        }

                        // Inserts every line in lactPayVisa whose flag is null or "0", not only
                        // the lines matched from the grid, and clears the flag to null first. Each
                        // inserted entity is also recorded for building tsbPayDtl.
                        using (var act = new actPayVisaDAO())
                        {
                            foreach (var item in lactPayVisa.Where(x => (x.acvPrePayFlag ?? "0") == "0").ToList())
                            {
                                item.acvPrePayFlag = null;
                                act.Add(item);
                                updactactPayVisa.Add(item);
                            }
                            act.Save();
                            act.Dispose();
                        }

                        //2.將資料寫進 tbsPay tbsPayDtl 設定FK 需要判斷isDetail 是否有選擇預算科目
                        //主檔tbsPay
                        DBModel.tsbPay tmptsbPay = new DBModel.tsbPay();
                        // The tsbPay header and its detail rows are built only for option "B"; in
                        // every other case these tables are left alone.
                        if (isDetial == true)
                        {
                            // The header key is copied from the new actPay, and the decide number
                            // is fixed at 1; the edit and delete paths look tsbPay up with this
                            // same constant.
                            tmptsbPay.tsbYear = tmpactPay.acmYear;
                            tmptsbPay.tsbApplyNo = tmpactPay.acmNo;
                            tmptsbPay.tsbDecideNo = 1;
                            tmptsbPay.tsbPayYear = tmpactPay.acpPayYear;
                            tmptsbPay.tsbPayNo = tmpactPay.acpPayNo;
                            // Month and day are taken from the header's acmDate, which is also
                            // copied as the mark date.
                            tmptsbPay.tspPayMonth = DBConvert.ToShort(Convert.ToDateTime(tmpactPay.acmDate).Month);
                            tmptsbPay.tspPayDay = DBConvert.ToShort(Convert.ToDateTime(tmpactPay.acmDate).Day);
                            tmptsbPay.tsbMarkDate = tmpactPay.acmDate;
                            tmptsbPay.tsbMarkUnitNo = tmpactPay.acpMarkUnitNo;
                            tmptsbPay.tsbMarkUserNo = tmpactPay.acpMarkUserNo;
                            // Unlike acpMoney, this sums all grid rows, prepaid ones included.
                            // Example: normal 1000 plus prepaid 300 gives tsbMoney -1300 and
                            // acpMoney -1000.
                            tmptsbPay.tsbMoney = DBConvert.ToDecimal(Gdt.Sum(x => x.ReceiptAuditMoney)) * UserSavePNFlag;
                            tmptsbPay.tsbMemo = tmpactPay.acpMemo;
                            tmptsbPay.tsbCreateDTime = tmpactPay.acpCreateDTime;
                            tmptsbPay.tsbCreateUser = tmpactPay.acpCreateUser;
                            tmptsbPay.tsbModifyDTime = tmpactPay.acpModifyDTime;
                            tmptsbPay.tsbModifyUser = tmpactPay.acpModifyUser;
                            tmptsbPay.tsbPassFlag = tmpactPay.acpPassFlag;
                            tmptsbPay.tsbPassDTime = tmpactPay.acpPassDTime;
                            tmptsbPay.tsbPassUser = tmpactPay.acpPassUser;
                            tmptsbPay.tsbProdVisaKind = tmpactPay.acpProdVisaKind;
                            tmptsbPay.isEtcPayment = tmpactPay.acpEtcPayment;
                            tmptsbPay.tsbGroupNo = tmpactPay.acpGroupNo;
                            tmptsbPay.tsbEtcPayWordNum = tmpactPay.acpEtcPayWordNum;
                            tmptsbPay.tsbIsAudit = "1";
                            using (var tsb = new tsbPayDAO())
                            {
                                tsb.Add(tmptsbPay);
                                tsb.Save();
                                tsb.Dispose();
                            }

                            //子檔tbsPayDtl
                            foreach (var item in updactactPayVisa)
                            {
                                DBModel.tsbPayDtl tmptsbPaykdtl = new DBModel.tsbPayDtl();
                                tmptsbPaykdtl.tsbYear = item.acmYear;
                                tmptsbPaykdtl.tsbApplyNo = item.acmNo;
                                tmptsbPaykdtl.tsbDecideNo = 1;
                                tmptsbPaykdtl.tsbPayYear = item.acpPayYear;
                                tmptsbPaykdtl.tsbPayNo = item.acpPayNo;
                                tmptsbPaykdtl.tsbApplySeq = item.acvNo;
                                tmptsbPaykdtl.tsbDecideSeq = item.acmNo1;
                                tmptsbPaykdtl.tsbPayeeName = tmpactPay.acpPayName;
                                tmptsbPaykdtl.tsbOutlayYear = item.acvOutlayYear;
                                tmptsbPaykdtl.tsbOutlayCode = item.acvOutlayCode;
                                tmptsbPaykdtl.tsbBgtSourceCode = item.acvBgtSourceCode;
                                tmptsbPaykdtl.tsbAccKind = item.acvAccKind ?? "0";
                                tmptsbPaykdtl.tsbBizCode = item.acvBizCode ?? "";
                                // acvMoney is already negative at this point, so Abs followed by
                                // the flag keeps it negative. Example: acvMoney -1000 gives
                                // tsbMoney -1000.
                                tmptsbPaykdtl.tsbMoney = Math.Abs(DBConvert.ToDecimal(item.acvMoney)) * UserSavePNFlag;
                                tmptsbPaykdtl.tsbEstimateMoney = 0;
                                // The fee is taken from tsbMoney, so it equals tsbMoney. Normal
                                // lines put the same value in cash; prepaid lines below put it in
                                // tsbPreMoney and set cash to 0.
                                tmptsbPaykdtl.tsbFee = Math.Abs(DBConvert.ToDecimal(tmptsbPaykdtl.tsbMoney)) * UserSavePNFlag;
                                tmptsbPaykdtl.tsbPreMoney = 0;
                                tmptsbPaykdtl.tsbCash = Math.Abs(DBConvert.ToDecimal(item.acvMoney)) * UserSavePNFlag;
                                tmptsbPaykdtl.tsbMemo = item.acvMemo;
                                tmptsbPaykdtl.tsbFinalKind = item.acvFinalKind ?? "0";
                                tmptsbPaykdtl.tsbFinalDate = item.acvFinalDate;
                                tmptsbPaykdtl.tsbPlanCode = item.acvPlanCode;
                                tmptsbPaykdtl.tsbExchMakeDate = item.acvExchMakeDate;
                                tmptsbPaykdtl.tsbExchPassDate = item.acvExchPassDate;
                                tmptsbPaykdtl.FK_VisaNo1 = item.FK_VisaNo;
                                tmptsbPaykdtl.FK_DetailNo1 = item.FK_DetailNo;
                                tmptsbPaykdtl.tsbBgtDepCode = item.acvBgtDepCode;
                                tmptsbPaykdtl.tsbPayNoMapping = item.acpPayNo;
                                tmptsbPaykDtl.Add(tmptsbPaykdtl);
                            }
                        }

                        //2-1 如果有選擇預先支付項目
                        if (g2GVdt.Count() > 0)
                        {

                            // Groups prepaid rows by their original pay key, giving one actPay1
                            // per original pay with the negated sum, linked to the new pay through
                            // acpPayNo1 and acpPayYear1. Example: pay 2 rows of 100 and 200 and a
                            // pay 3 row of 50 give two records, -300 and -50.
                            var groupedList = g2GVdt.GroupBy(x => new { x.acmYear, x.acmNo, x.acpPayYear, x.acpPayNo }).Select(g => new actPay1()
                            {
                                acmYear = g.Key.acmYear,
                                acmNo = g.Key.acmNo,
                                acpPayYear = g.Key.acpPayYear,
                                acpPayNo = g.Key.acpPayNo,
                                acpMoney = g.Sum(x => x.ReceiptAuditMoney) * UserSavePNFlag,
                                acpPayNo1 = tmpactPay.acpPayNo,
                                acpPayNoPrv = tmpactPay.acpPayNo,
                                acpPayYear1 = tmpactPay.acpPayYear,
                                acpMarkDate = DBConvert.ToDate(tmpDIM["AcpMarkDate"]),
                                acpPassDate = Convert.ToDateTime((DefYear + 1911).ToString() + "/12/31"),
                                acpIsAudit = "1",
                            }).ToList();
                            using (var actPay1 = new actPay1DAO())
                            {
                                foreach (var item in groupedList)
                                {
                                    actPay1.Add(item);

                                }
                                actPay1.Save();
                                actPay1.Dispose();
                            }


                            #region 先寫預先支付的網內預算動支
                            //資料來源
                            List<actPayVisa1> lactPayVisa1 = g1Audit.SetActPayVisa1Data(DBConvert.ToShort(tmpDIM["acmYear"]), DBConvert.ToInt(tmpDIM["acmNo"]), DBConvert.ToShort(tmpDIM["acpPayYear"]), DBConvert.ToShort(tmpDIM["acpPayNo"]));

                            //細目總筆數用來判斷subNo
                            short _subNo1 = 1;

                            // Mirrors the normal-line loop for prepaid rows, matching against
                            // lactPayVisa1 with the same 11-part key.
                            foreach (var item in g2GVdt)

                            {
                                if (Math.Abs(DBConvert.ToDecimal(item.ReceiptAuditMoney)) > item.acvMoney)
                                {
                                    JavaScriptExt.Alert("審定金額不可大於動支金額");
                                    return;
                                }
                                //設key
                                string[] tmpKeyArray = item.KeyArray.Split(':');

                                DBModel.actPayVisa1 actactPayVisa1 = lactPayVisa1.Where(x => x.acmYear == DBConvert.ToShort(tmpKeyArray[0]) && x.acmNo == DBConvert.ToShort(tmpKeyArray[1]) && x.acvNo == DBConvert.ToShort(tmpKeyArray[2]) && x.acmNo1 == DBConvert.ToShort(tmpKeyArray[3]) && x.acvNo1 == DBConvert.ToShort(tmpKeyArray[4]) && x.acmNo2 == DBConvert.ToShort(tmpKeyArray[5]) && x.acvNo2 == DBConvert.ToShort(tmpKeyArray[6]) && x.acmNoPrv == DBConvert.ToShort(tmpKeyArray[7]) && x.acpPayYear == DBConvert.ToShort(tmpKeyArray[8]) && x.acpPayNo == DBConvert.ToShort(tmpKeyArray[9]) && x.acvSubNo == DBConvert.ToShort(tmpKeyArray[10])).FirstOrDefault(); //抓出
                                // Unlike acvSubNo above, acvSubNo1 is always renumbered from 1, in
                                // grid order, for every matched prepaid row.
                                actactPayVisa1.acvSubNo1 = _subNo1++;
                                actactPayVisa1.acvMoney = item.ReceiptAuditMoney * UserSavePNFlag;
                                actactPayVisa1.acpPayNo1 = tmpactPay.acpPayNo;
                                actactPayVisa1.acpPayYear = tmpactPay.acpPayYear;
                                actactPayVisa1.acpPayNoPrv = tmpactPay.acpPayNoPrv;
                                // Final kind is set to "0" here, while normal lines get null.
                                actactPayVisa1.acvFinalKind = "0";
                            }

                            using (var act1 = new actPayVisa1DAO())
                            {
                                // Only lines with flag "1" and a positive acpPayNo1 are inserted,
                                // which covers the rows matched above because they now carry the
                                // new pay number. The flag is switched to "0" as each one is
                                // inserted.
                                foreach (var item in lactPayVisa1.Where(x => x.acvPrePayFlag == "1" && DBConvert.ToShort(x.acpPayNo1) > 0).ToList())
                                {
                                    item.acvPrePayFlag = "0";
                                    act1.Add(item);
                                    updactactPayVisa1.Add(item);
                                }
                                act1.Save();
                                act1.Dispose();
                            }
                            //2.將資料寫進 tbsPay tbsPayDtl 設定FK 需要判斷isDetail 是否有選擇預算科目
                            //子檔 tbsPayDtl
                            if (isDetial == true)
                            {
                                // Builds a tsbPayDtl row for each inserted prepaid line. tmptsbPay
                                // was filled in the matching isDetial block above, so its pay
                                // number is available for tsbPayNo and the mapping.
                                foreach (var item in updactactPayVisa1)
                                {
                                    DBModel.tsbPayDtl tmptsbPaykdtl = new DBModel.tsbPayDtl();
                                    tmptsbPaykdtl.tsbYear = item.acmYear;
                                    tmptsbPaykdtl.tsbApplyNo = item.acmNo;
                                    tmptsbPaykdtl.tsbDecideNo = 1;
                                    tmptsbPaykdtl.tsbPayYear = item.acpPayYear;
                                    tmptsbPaykdtl.tsbPayNo = tmptsbPay.tsbPayNo;
                                    tmptsbPaykdtl.tsbApplySeq = item.acvNo;
                                    tmptsbPaykdtl.tsbDecideSeq = item.acmNo1;
                                    tmptsbPaykdtl.tsbPayeeName = tmpactPay.acpPayName;
                                    tmptsbPaykdtl.tsbOutlayYear = item.acvOutlayYear;
                                    tmptsbPaykdtl.tsbOutlayCode = item.acvOutlayCode;
                                    tmptsbPaykdtl.tsbBgtSourceCode = item.acvBgtSourceCode;
                                    tmptsbPaykdtl.tsbAccKind = item.acvAccKind ?? "0";
                                    tmptsbPaykdtl.tsbBizCode = item.acvBizCode ?? "";
                                    tmptsbPaykdtl.tsbMoney = Math.Abs(DBConvert.ToDecimal(item.acvMoney)) * UserSavePNFlag;
                                    tmptsbPaykdtl.tsbEstimateMoney = 0;
                                    tmptsbPaykdtl.tsbFee = Math.Abs(DBConvert.ToDecimal(item.acvMoney)) * UserSavePNFlag;
                                    // For prepaid lines the amount goes to tsbPreMoney and cash
                                    // stays 0, so after merging, cash keeps only the non-prepaid
                                    // part.
                                    tmptsbPaykdtl.tsbPreMoney = Math.Abs(DBConvert.ToDecimal(item.acvMoney)) * UserSavePNFlag;
                                    tmptsbPaykdtl.tsbCash = 0;
                                    tmptsbPaykdtl.tsbMemo = item.acvMemo;
                                    tmptsbPaykdtl.tsbFinalKind = item.acvFinalKind ?? "0";
                                    tmptsbPaykdtl.tsbFinalDate = item.acvFinalDate;
                                    tmptsbPaykdtl.tsbPlanCode = item.acvPlanCode;
                                    tmptsbPaykdtl.tsbExchMakeDate = item.acvExchMakeDate;
                                    tmptsbPaykdtl.tsbExchPassDate = item.acvExchPassDate;
                                    tmptsbPaykdtl.FK_VisaNo1 = item.FK_VisaNo;
                                    tmptsbPaykdtl.FK_DetailNo1 = item.FK_DetailNo;
                                    tmptsbPaykdtl.tsbBgtDepCode = item.acvBgtDepCode;
                                    tmptsbPaykdtl.tsbPayNoMapping = tmptsbPay.tsbPayNo;
                                    tmptsbPaykDtl.Add(tmptsbPaykdtl);
                                }
                            }
                        }
                        #endregion
                        // Rows with the same seven-part key are merged, so a normal row and a
                        // prepaid row for the same apply and decide sequence become one record.
                        // Example: normal -1000 (cash -1000) plus prepaid -300 (pre -300) give
                        // money -1300, fee -1300, pre -300, cash -1000.
                        if (isDetial == true)
                        {
                            //將整理好的tbsPaydtl做group by 
                            var listsum = tmptsbPaykDtl.GroupBy(x => new { x.tsbYear, x.tsbApplyNo, x.tsbDecideNo, x.tsbPayYear, x.tsbPayNo, x.tsbApplySeq, x.tsbDecideSeq });
                            var outsum = listsum.Select(g => new DBModel.tsbPayDtl()
                            {
                                tsbYear = g.Key.tsbYear,
                                tsbApplyNo = g.Key.tsbApplyNo,
                                tsbDecideNo = g.Key.tsbDecideNo,
                                tsbPayYear = g.Key.tsbPayYear,
                                tsbPayNo = g.Key.tsbPayNo,
                                tsbApplySeq = g.Key.tsbApplySeq,
                                tsbDecideSeq = g.Key.tsbDecideSeq,
                                tsbMoney = g.Sum(x => x.tsbMoney ?? 0),
                                tsbEstimateMoney = g.Sum(x => x.tsbEstimateMoney ?? 0),
                                tsbFee = g.Sum(x => x.tsbFee ?? 0),
                                tsbPreMoney = g.Sum(x => x.tsbPreMoney ?? 0),
                                tsbCash = g.Sum(x => x.tsbCash ?? 0),
                            }).ToList();


                            //找到其他欄位
                            using (var tsbDtl = new tsbPayDtlDAO())
                            {
                                foreach (var tmpinfo in outsum)
                                {
                                    // Text fields are copied from the first source row in the
                                    // group. Each group came from tmptsbPaykDtl and every row
                                    // there has decide number 1, so this lookup always finds a
                                    // row.
                                    DBModel.tsbPayDtl tmptmpinfo = tmptsbPaykDtl.Where(x => x.tsbYear == tmpinfo.tsbYear && x.tsbApplyNo == tmpinfo.tsbApplyNo && x.tsbDecideNo == 1 && x.tsbPayYear == tmpinfo.tsbPayYear && x.tsbPayNo == tmpinfo.tsbPayNo && x.tsbApplySeq == tmpinfo.tsbApplySeq && x.tsbDecideSeq == tmpinfo.tsbDecideSeq).FirstOrDefault();
                                    tmpinfo.tsbPayeeName = tmptmpinfo.tsbPayeeName;
                                    tmpinfo.tsbOutlayYear = tmptmpinfo.tsbOutlayYear;
                                    tmpinfo.tsbOutlayCode = tmptmpinfo.tsbOutlayCode;
                                    tmpinfo.tsbBgtSourceCode = tmptmpinfo.tsbBgtSourceCode;
                                    tmpinfo.tsbAccKind = tmptmpinfo.tsbAccKind;
                                    tmpinfo.tsbBizCode = tmptmpinfo.tsbBizCode;
                                    tmpinfo.tsbMemo = tmptmpinfo.tsbMemo;
                                    tmpinfo.tsbFinalKind = tmptmpinfo.tsbFinalKind;
                                    tmpinfo.tsbFinalDate = tmptmpinfo.tsbFinalDate;
                                    tmpinfo.tsbPlanCode = tmptmpinfo.tsbPlanCode;
                                    tmpinfo.tsbExchMakeDate = tmptmpinfo.tsbExchMakeDate;
                                    tmpinfo.tsbExchPassDate = tmptmpinfo.tsbExchPassDate;
                                    tmpinfo.tsbBgtDepCode = tmptmpinfo.tsbBgtDepCode;
                                    tmpinfo.tsbPayNoMapping = tmptmpinfo.tsbPayNoMapping;
                                    tsbDtl.Add(tmpinfo);
                                }
                                tsbDtl.Save();
                                tsbDtl.Dispose();
                            }
                        }
                    }
                    else if (FormStatus == PageFormStatus.Edit)
                    {
                        //修改actPay
                        actReceiptAuditDAO g1Audit = new actReceiptAuditDAO();
                        // Edit path. The empty entity is replaced by the stored actPay that
                        // getData returns for the pay key from the form.
                        DBModel.actPay tmpactPay = new DBModel.actPay();
                        using (var actpay = new actPayDAO())
                        {
                            // getData takes the key parts in the order acmNo, acmYear, acpPayNo,
                            // acpPayYear. If nothing is found, the handler alerts and returns
                            // before any write.
                            tmpactPay = actpay.getData(DBConvert.ToInt(tmpDIM["acmNo"]), DBConvert.ToShort(tmpDIM["acmYear"]), DBConvert.ToShort(tmpDIM["acpPayNo"]), DBConvert.ToShort(tmpDIM["acpPayYear"]));
                            if (tmpactPay == null)
                            {
                                JavaScriptExt.Alert("找不到實支主檔");
                                return;
                            }
                            // The fields are set on the fetched entity and written by Save without
                            // a separate update call. acpMoney again sums only the non-prepaid
                            // rows.
                            tmpactPay.acpPayName = tmpDIM["PayName"];
                            tmpactPay.acpMemo = tmpDIM["Memo"];
                            tmpactPay.acpSubMemo = tmpDIM["SubMemo"];
                            tmpactPay.acpModifyUser = Session["default_UserName"].ToString();
                            tmpactPay.acpModifyDTime = DateTime.Now;
                            tmpactPay.acpMoney = g1GVdt.Sum(x => x.ReceiptAuditMoney) * UserSavePNFlag;
                            tmpactPay.acpMarkDate = DBConvert.ToDate(tmpDIM["AcpMarkDate"]);

                            actpay.Save();
                            actpay.Dispose();

                        }

                        // Each normal row is located by KeyArrayEdit and gets only its two amount
                        // fields changed.
                        using (var act = new actPayVisaDAO())
                        {
                            //修改全部，挑選acvMoney欄位用
                            foreach (actReceiptAuditDAO.ModifyGVShowView item in g1GVdt) //先跑GV數值 curGdt
                            {
                                if (Math.Abs(DBConvert.ToDecimal(item.ReceiptAuditMoney)) > item.acvMoney)
                                {
                                    JavaScriptExt.Alert("審定金額不可大於動支金額");
                                    return;
                                }
                                string[] tmpKeyArray = item.KeyArrayEdit.Split(':');
                                //用來抓DB值
                                if (tmpKeyArray.Length != 0)
                                {
                                    // The 11-part key is passed in the order of parts 1, 3, 5, 0,
                                    // 9, 8, 2, 4, 6, 10; btnDel_Click uses the same order.
                                    DBModel.actPayVisa actactPayVisa = act.getData(DBConvert.ToInt(tmpKeyArray[1]), DBConvert.ToShort(tmpKeyArray[3]), DBConvert.ToShort(tmpKeyArray[5]), DBConvert.ToShort(tmpKeyArray[0]), DBConvert.ToShort(tmpKeyArray[9]), DBConvert.ToShort(tmpKeyArray[8]), DBConvert.ToShort(tmpKeyArray[2]), DBConvert.ToShort(tmpKeyArray[4]), DBConvert.ToShort(tmpKeyArray[6]), DBConvert.ToShort(tmpKeyArray[10])); //用key值抓actPayVisa
                                    //只修改金額資料
                                    if (tmpactPay != null)
                                    {
                                        actactPayVisa.acvMoney = item.ReceiptAuditMoney * UserSavePNFlag;
                                        actactPayVisa.acvAdjustMoney = Math.Abs(DBConvert.ToDecimal(item.ReceiptAuditMoney));
                                        updactactPayVisa.Add(actactPayVisa);
                                    }
                                }
                            }

                            act.Save();
                            act.Dispose();
                        }
                        //修改tbPay
                        if (isDetial == true)
                        {
                            // The tsbPay header is looked up by the actPay key with decide number
                            // 1. A missing header returns after actPay and actPayVisa were saved,
                            // so recovery depends on the scope rolling back.
                            using (var tsb = new tsbPayDAO())
                            {
                                DBModel.tsbPay tmptsbPay = tsb.getData(tmpactPay.acmYear, tmpactPay.acmNo, 1, tmpactPay.acpPayYear, tmpactPay.acpPayNo);
                                if (tmptsbPay == null)
                                {
                                    JavaScriptExt.Alert("找不到實支主檔");
                                    return;
                                }
                                // As in create, the header total covers all grid rows, prepaid
                                // included, negated.
                                tmptsbPay.tsbMoney = DBConvert.ToDecimal(Gdt.Sum(x => x.ReceiptAuditMoney)) * UserSavePNFlag;
                                tsb.Save();
                                tsb.Dispose();
                            }
                        }
                        #region  先修改預先支付的網內預算細目
                        if (g2GVdt.Count() > 0)
                        {

                            #region 修改預先支付主檔
                            //資料來源
                            using (var act1 = new actPay1DAO())
                            {
                                // Rebuilds the same per-original-pay grouping used in create. The
                                // loop below copies only each group's acpMoney and the form's mark
                                // date onto the stored record.
                                List<DBModel.actPay1> grouplist = g2GVdt.GroupBy(x => new { x.acmYear, x.acmNo, x.acpPayYear, x.acpPayNo }).Select(g => new actPay1()
                                {
                                    acmYear = g.Key.acmYear,
                                    acmNo = g.Key.acmNo,
                                    acpPayYear = g.Key.acpPayYear,
                                    acpPayNo = g.Key.acpPayNo,
                                    acpMoney = g.Sum(x => x.ReceiptAuditMoney) * UserSavePNFlag,
                                    acpPayNo1 = tmpactPay.acpPayNo,
                                    acpPayNoPrv = tmpactPay.acpPayNo,
                                    acpPayYear1 = tmpactPay.acpPayYear,
                                    acpMarkDate = DBConvert.ToDate(tmpDIM["AcpMarkDate"]),
                                    acpPassDate = Convert.ToDateTime((DefYear + 1911).ToString() + "/12/31"),
                                    acpIsAudit = "1",
                                }).ToList();

                                foreach (var item in grouplist)
                                {
                                    // The lookup combines the form's acmNo, acmYear and acpPayYear
                                    // with each group's acpPayNo and the current pay number.
                                    DBModel.actPay1 _actPay1 = act1.getData(DBConvert.ToInt(tmpDIM["acmNo"]), DBConvert.ToShort(tmpDIM["acmYear"]), item.acpPayNo, item.acpPayNo1, DBConvert.ToShort(tmpDIM["acpPayYear"]));
                                    _actPay1.acpMoney = item.acpMoney;
                                    _actPay1.acpMarkDate = DBConvert.ToDate(tmpDIM["AcpMarkDate"]);

                                }
                                act1.Save();
                                act1.Dispose();
                            }
                            #endregion
                            // Collects the updated actPayVisa1 entities.
                            List<DBModel.actPayVisa1> lactPayVisa1 = new List<actPayVisa1>();


                            using (var act1 = new actPayVisa1DAO())
                            {
                                foreach (var item in g2GVdt)

                                {
                                    if (Math.Abs(DBConvert.ToDecimal(item.ReceiptAuditMoney)) > item.acvMoney)
                                    {
                                        JavaScriptExt.Alert("審定金額不可大於動支金額");
                                        return;
                                    }
                                    string[] tmpKeyArray = item.KeyArrayEdit.Split(':');
                                    //用來抓DB值
                                    if (tmpKeyArray.Length != 0)
                                    {
                                        // Prepaid KeyArrayEdit strings need at least 13 parts,
                                        // because indexes 11 and 12 are read here on top of the 11
                                        // used for normal lines.
                                        DBModel.actPayVisa1 actactPayVisa1 = act1.getData(DBConvert.ToInt(tmpKeyArray[1]), DBConvert.ToShort(tmpKeyArray[3]), DBConvert.ToShort(tmpKeyArray[5]), DBConvert.ToShort(tmpKeyArray[0]), DBConvert.ToShort(tmpKeyArray[9]), DBConvert.ToShort(tmpKeyArray[11]), DBConvert.ToShort(tmpKeyArray[8]), DBConvert.ToShort(tmpKeyArray[2]), DBConvert.ToShort(tmpKeyArray[4]), DBConvert.ToShort(tmpKeyArray[6]), DBConvert.ToShort(tmpKeyArray[10]), DBConvert.ToShort(tmpKeyArray[12])); //用key值抓actPayVisa
                                        //只修改金額資料
                                        if (tmpactPay != null)
                                        {
                                            actactPayVisa1.acvMoney = item.ReceiptAuditMoney * UserSavePNFlag;
                                            actactPayVisa1.acvAdjustMoney = Math.Abs(DBConvert.ToDecimal(item.ReceiptAuditMoney));
                                            lactPayVisa1.Add(actactPayVisa1);
                                        }
                                    }
                                }
                                act1.Save();
                                act1.Dispose();
                            }

                        }
                        #endregion

                        //修改子檔tbsPayDtl ，同樣可能有g2GvDt
                        if (isDetial == true)
                        {
                            // Detail amounts are rebuilt from all grid rows, grouped by apply key,
                            // with pay year and number taken from the form. Null amounts count as
                            // 0. Example: a group with normal 1000 and prepaid 300 gives money
                            // -1300, fee -1300, pre -300, and cash -1300 - (-300) = -1000.
                            List<DBModel.tsbPayDtl> tsbdtl = Gdt.GroupBy(x => new { x.acmYear, x.acmNo, x.acvNo, x.acmNo1, x.acvNo1 }).Select(g => new DBModel.tsbPayDtl()
                            {
                                tsbYear = g.Key.acmYear,
                                tsbApplyNo = g.Key.acmNo,
                                tsbDecideNo = 1,
                                tsbPayYear = DBConvert.ToShort(tmpDIM["acpPayYear"]),
                                tsbPayNo = DBConvert.ToShort(tmpDIM["acpPayNo"]),
                                tsbApplySeq = g.Key.acvNo,
                                tsbDecideSeq = g.Key.acmNo1,
                                tsbMoney = g.Sum(x => x.ReceiptAuditMoney ?? 0) * UserSavePNFlag,
                                tsbEstimateMoney = 0,
                                tsbFee = g.Sum(x => x.ReceiptAuditMoney ?? 0) * UserSavePNFlag,
                                tsbPreMoney = g.Where(y => y.acvPrePayFlag == "1").Sum(x => x.ReceiptAuditMoney ?? 0) * UserSavePNFlag,
                                tsbCash = g.Sum(x => x.ReceiptAuditMoney ?? 0) * UserSavePNFlag - g.Where(y => y.acvPrePayFlag == "1").Sum(x => x.ReceiptAuditMoney ?? 0) * UserSavePNFlag
                            }).ToList();
                            using (var tsbDtl = new tsbPayDtlDAO())
                            {
                                foreach (var tmpinfo in tsbdtl)
                                {

                                    // Each existing detail row is fetched by its seven-part key
                                    // and gets its five amount fields overwritten. No detail rows
                                    // are added or removed in edit mode.
                                    DBModel.tsbPayDtl tmpDtl = tsbDtl.getData(tmpinfo.tsbYear, tmpinfo.tsbApplyNo, tmpinfo.tsbApplySeq, tmpinfo.tsbDecideNo, tmpinfo.tsbDecideSeq, tmpinfo.tsbPayYear, tmpinfo.tsbPayNo);
                                    tmpDtl.tsbMoney = tmpinfo.tsbMoney;
                                    tmpDtl.tsbEstimateMoney = tmpinfo.tsbEstimateMoney;
                                    tmpDtl.tsbFee = tmpinfo.tsbFee;
                                    tmpDtl.tsbPreMoney = tmpinfo.tsbPreMoney;
                                    tmpDtl.tsbCash = tmpinfo.tsbCash;
                                }
                                tsbDtl.Save();
                                tsbDtl.Dispose();
                            }
                        }
                    }
                    // Complete is called before Response.End. Response.End raises
                    // ThreadAbortException, which the catch filter lets through, so the scope is
                    // disposed in a completed state and commits.
                    scope.Complete();
                    // The returned script calls the parent window's closeDlgAndRefresh with a
                    // success message and the name 'btnPage'.
                    var _url = @"
                    <script>
                    parent.closeDlgAndRefresh('儲存成功', 'btnPage');
                    </script>";
                    Response.Write(_url);
                    Response.End();
                }
                catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException))
                {
                    // The scope is disposed here without Complete, so the enlisted writes are
                    // rolled back before the error message is shown.
                    ShowErrorMsg("儲存", ex);
                    return;
                }
            }

        }

        /// <summary>
        /// Deletes in this order: the actPay header, the normal actPayVisa lines, then the prepaid
        /// actPay1 and actPayVisa1 records, then for option "B" the tsbPay header and its tsbPayDtl
        /// rows. The tsbPayDtl lookups depend on the line entities kept in the two lists while
        /// their rows are deleted.
        /// </summary>
        protected void btnDel_Click(object sender, EventArgs e)
        {
            using (var scope = new TransactionScope())
            {
                try
                {
                    actReceiptAuditDAO.ModifyFVShowView Fdt = ViewState["FViewData"] as actReceiptAuditDAO.ModifyFVShowView;
                    List<actReceiptAuditDAO.ModifyGVShowView> Gdt = ViewState["GViewData"] as List<actReceiptAuditDAO.ModifyGVShowView>;
                    // These queries are deferred, so Count, GroupBy and foreach each run them
                    // again over Gdt.
                    IEnumerable<actReceiptAuditDAO.ModifyGVShowView> g1GVdt = Gdt.Where(x => (x.acvPrePayFlag ?? "0") == "0");
                    IEnumerable<actReceiptAuditDAO.ModifyGVShowView> g2GVdt = Gdt.Where(x => (x.acvPrePayFlag ?? "0") == "1");
                    Dictionary<string, string> tmpDIM = new Dictionary<string, string>();


                    WebControlExt.GetControlsValue(FormView1, tmpDIM);

                    bool isDetial = HidacmKidNumOption.Value.Equals("B");
                    List<actPayVisa> updactactPayVisa = new List<actPayVisa>();
                    List<actPayVisa1> updactactPayVisa1 = new List<actPayVisa1>();


                    //刪除
                    DBModel.actPay tmpactPay = new DBModel.actPay();
                    using (var actpay = new actPayDAO())
                    {
                        // Uses the same key order as the edit path's actPay lookup.
                        tmpactPay = actpay.getData(DBConvert.ToInt(tmpDIM["acmNo"]), DBConvert.ToShort(tmpDIM["acmYear"]), DBConvert.ToShort(tmpDIM["acpPayNo"]), DBConvert.ToShort(tmpDIM["acpPayYear"]));
                        actpay.Del(tmpactPay);
                        actpay.Save();
                        actpay.Dispose();
                    }
                    using (var act = new actPayVisaDAO())
                    {
                        foreach (actReceiptAuditDAO.ModifyGVShowView item in g1GVdt) //先跑GV數值 curGdt
                        {
                            //用來抓DB值
                            string[] tmpKeyArray = item.KeyArrayEdit.Split(':');
                            if (tmpKeyArray.Length != 0)
                            {

                                DBModel.actPayVisa actactPayVisa = act.getData(DBConvert.ToInt(tmpKeyArray[1]), DBConvert.ToShort(tmpKeyArray[3]), DBConvert.ToShort(tmpKeyArray[5]), DBConvert.ToShort(tmpKeyArray[0]), DBConvert.ToShort(tmpKeyArray[9]), DBConvert.ToShort(tmpKeyArray[8]), DBConvert.ToShort(tmpKeyArray[2]), DBConvert.ToShort(tmpKeyArray[4]), DBConvert.ToShort(tmpKeyArray[6]), DBConvert.ToShort(tmpKeyArray[10])); //用key值抓actPayVisa
                                // The entity is kept before deletion because its key fields are
                                // needed later to find the matching tsbPayDtl row.
                                updactactPayVisa.Add(actactPayVisa);
                                act.Del(actactPayVisa);

                            }
                        }
                        act.Save();
                        act.Dispose();
                    }
                    //刪除子項目並刪除
                    if (g2GVdt.Count() > 0)
                    {
                        using (var act1 = new actPay1DAO())
                        {
                            // Groups prepaid rows by original pay; each group's key and the
                            // deleted pay's number drive the lookup below.
                            List<DBModel.actPay1> grouplist = g2GVdt.GroupBy(x => new { x.acmYear, x.acmNo, x.acpPayYear, x.acpPayNo }).Select(g => new actPay1()
                            {
                                acmYear = g.Key.acmYear,
                                acmNo = g.Key.acmNo,
                                acpPayYear = g.Key.acpPayYear,
                                acpPayNo = g.Key.acpPayNo,
                                acpMoney = g.Sum(x => x.ReceiptAuditMoney),
                                acpIsAudit = "1",
                                acpPayNo1 = tmpactPay.acpPayNo,
                                acpPayNoPrv = tmpactPay.acpPayNo,
                                acpPayYear1 = tmpactPay.acpPayYear,
                            }).ToList();
                            foreach (var item in grouplist)
                            {
                                // Looks up by the group's acmNo, acmYear and acpPayNo, the deleted
                                // pay's number, and the group's acpPayYear; records that are not
                                // found are skipped.
                                DBModel.actPay1 _actPay1 = act1.getData(item.acmNo, item.acmYear, item.acpPayNo, item.acpPayNo1, item.acpPayYear);
                                if (_actPay1 != null) act1.Del(_actPay1);
                            }

                            act1.Save();
                            act1.Dispose();
                        }
                        #region 再刪除預先支付的網內預算動支
                        using (var act = new actPayVisa1DAO())

                        {
                            foreach (actReceiptAuditDAO.ModifyGVShowView item in g2GVdt) //先跑GV數值 curGdt
                            {

                                //用來抓DB值
                                string[] tmpKeyArray = item.KeyArrayEdit.Split(':');
                                if (tmpKeyArray.Length != 0)
                                {

                                    // Uses the same 13-part key order as the edit path's prepaid
                                    // lookup.
                                    DBModel.actPayVisa1 actactPayVisa1 = act.getData(DBConvert.ToInt(tmpKeyArray[1]), DBConvert.ToShort(tmpKeyArray[3]), DBConvert.ToShort(tmpKeyArray[5]), DBConvert.ToShort(tmpKeyArray[0]), DBConvert.ToShort(tmpKeyArray[9]), DBConvert.ToShort(tmpKeyArray[11]), DBConvert.ToShort(tmpKeyArray[8]), DBConvert.ToShort(tmpKeyArray[2]), DBConvert.ToShort(tmpKeyArray[4]), DBConvert.ToShort(tmpKeyArray[6]), DBConvert.ToShort(tmpKeyArray[10]), DBConvert.ToShort(tmpKeyArray[12])); //用key值抓actPayVisa
                                    updactactPayVisa1.Add(actactPayVisa1);
                                    act.Del(actactPayVisa1);

                                }
                            }
                            act.Save();
                            act.Dispose();
                        }
                        #endregion
                    }
                    //刪除tbsPay主檔
                    if (isDetial == true)
                    {
                        using (var tsb = new tsbPayDAO())
                        {
                            // A missing tsbPay header stops the delete after the earlier deletes
                            // were saved; only the incomplete scope undoes them.
                            DBModel.tsbPay tmptsbPay = tsb.getData(tmpactPay.acmYear, tmpactPay.acmNo, 1, tmpactPay.acpPayYear, tmpactPay.acpPayNo);
                            if (tmptsbPay == null)
                            {
                                JavaScriptExt.Alert("找不到實支主檔");
                                return;
                            }
                            tsb.Del(tmptsbPay);
                            tsb.Save();
                            tsb.Dispose();
                        }
                    }
                    //刪除子項目並刪除
                    if (isDetial == true)
                    {
                        using (var tsb = new tsbPayDtlDAO())
                        {
                            foreach (var item in updactactPayVisa)
                            {
                                // Each detail row is found from a deleted line's key with decide
                                // number 1; normal lines pass acpPayNo, and prepaid lines at 761
                                // pass acpPayNo1. Rows not found are skipped.
                                DBModel.tsbPayDtl tmptsbPaykdtl = tsb.getData(item.acmYear, item.acmNo, item.acvNo, 1, item.acmNo1, item.acpPayYear, item.acpPayNo);
                                if (tmptsbPaykdtl != null) tsb.Del(tmptsbPaykdtl);
                            }
                            foreach (var item in updactactPayVisa1)
                            {
                                DBModel.tsbPayDtl tmptsbPaykdtl = tsb.getData(item.acmYear, item.acmNo, item.acvNo, 1, item.acmNo1, item.acpPayYear, item.acpPayNo1);
                                if (tmptsbPaykdtl != null) tsb.Del(tmptsbPaykdtl);
                            }
                            tsb.Save();
                            tsb.Dispose();
                        }
                    }
                    // Completes before Response.End for the same reason as in btnSave_Click, so
                    // the deletes commit.
                    scope.Complete();
                    var _url = @"
<script>
parent.closeDlgAndRefresh('刪除成功', 'btnPage');
</script>";
                    Response.Write(_url);
                    Response.End();
                }
                catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException))
                {
                    ShowErrorMsg("刪除", ex);
                    return;
                }
            }
        }

        /// <summary>
        /// Reads the grid list from ViewState["GViewData"], writes the same list back, and binds
        /// the grid to it.
        /// </summary>
        protected void btnAddDtl_Click(object sender, EventArgs e) //新增修改
        {
            List<actReceiptAuditDAO.ModifyGVShowView> tmptsbViewList = (List<actReceiptAuditDAO.ModifyGVShowView>)ViewState["GViewData"];

            DBModel.tsbReceipt item = new DBModel.tsbReceipt();

            ViewState["GViewData"] = tmptsbViewList;

            GridView1.DataSource = tmptsbViewList.AsEnumerable();
            GridView1.DataBind();
        }

        /// <summary>
        /// Changes the audit amount of the grid row whose KeyArray exactly matches the trimmed
        /// txtKeyArray text, a case-sensitive comparison. The grid is then rebound and the total
        /// label set to the sum over all rows. Example: rows 1000 and 300, with 300 changed to 200,
        /// give a label sum of 1200.
        /// </summary>
        protected void btnModifyDtl_Click(object sender, EventArgs e)
        {
            actReceiptAuditDAO.ModifyFVShowView Fdt = ViewState["FViewData"] as actReceiptAuditDAO.ModifyFVShowView;
            List<actReceiptAuditDAO.ModifyGVShowView> Gdt = (List<actReceiptAuditDAO.ModifyGVShowView>)ViewState["GViewData"];
            if (Gdt != null && Gdt.Count > 0)
            {
                actReceiptAuditDAO.ModifyGVShowView item = Gdt.Where(x => x.KeyArray == txtKeyArray.Text.Trim()).FirstOrDefault();
                if (item == null)
                {
                    JavaScriptExt.Alert("尚未選擇要修改的項目！");
                }
                else
                {
                    item.ReceiptAuditMoney = DBConvert.ToDecimal(txtReceiptAuditMoney.Text);
                    // The changed list is stored under "tsbViewList". The row object changed above
                    // is the one held in the list read from ViewState["GViewData"].
                    ViewState["tsbViewList"] = Gdt;
                    GridView1.DataSource = Gdt.AsEnumerable().ToList();
                    GridView1.DataBind();
                    (FormView1.FindControl("lblAcpMoneyALL") as Label).Text = Gdt.Sum(x => x.ReceiptAuditMoney).ToString();
                }
            }
            else
                JavaScriptExt.Alert("尚未點選要修改的核定明細！");

        }

        /// <summary>
        /// The handler body is empty, so a click only posts back and lets Page_PreRender apply
        /// SetControlsStatus.
        /// </summary>
        protected void btnDeleteDtl_Click(object sender, EventArgs e)
        {

        }
    }
}
